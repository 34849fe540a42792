/*
 * Names the nine attribute bonus kinds; their declared order fixes each one's numeric value, from
 * 0 up to 8.
 */
namespace Night
{
    public class ActItem
    {
        // 屬性加成 (FormulaTable.vAttribPlusRate 的索引)
        public enum ATTRIB_PLUS
        {
            ATK,
            SPEED,
            EXREGEN_SPHP,
            EXREGEN_MPHP,
            MAX_MP,
            MAX_SP,
            MAX_HP,
            REGEN_SPHP,
            REGEN_MPHP,
        }
    }
}
