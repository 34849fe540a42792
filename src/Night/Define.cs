/*
 * Holds shared definitions. ITEM_POS anchors the weapon, armor and ring groups to equip positions,
 * and each member after an anchor counts up by one.
 */
namespace Night
{
    // 共用的定義
    public class Define
    {
        // 裝備欄位, 與 UnitAttrib.EQUIP_POS 同序
        public enum ITEM_POS
        {
            WEAPON_0 = (int)Talribex.UnitAttrib.EQUIP_POS.WEAPON_1,
            WEAPON_1,
            WEAPON_2,
            ARMOR_0 = (int)Talribex.UnitAttrib.EQUIP_POS.HELMET,
            ARMOR_1,
            ARMOR_2,
            ARMOR_3,
            ARMOR_4,
            RING_0 = (int)Talribex.UnitAttrib.EQUIP_POS.RING_0,
            RING_1,
            RING_2,
            RING_3
        }
    }
}
