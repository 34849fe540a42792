/*
 * Inventory add results that share their numeric values with ItemBag.ADD_RESULT, so a cast between
 * the two enums keeps the meaning.
 */
namespace Night
{
    // 主角的背包: 放入道具的結果, 與 ItemBag.ADD_RESULT 同值
    public class Inventory
    {
        public enum ERROR
        {
            NONE = (int)Talribex.Item.ItemBag.ADD_RESULT.TO_BAG,
            TO_WAREHOUSE = (int)Talribex.Item.ItemBag.ADD_RESULT.TO_WAREHOUSE,
            LEVEL_NOT_ENOUGH = (int)Talribex.Item.ItemBag.ADD_RESULT.FAIL
        }
    }
}
