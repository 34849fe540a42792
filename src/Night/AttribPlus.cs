/*
 * Renames the attribute-point slots a level-up can raise. Each value is taken from ATTR_PLUS, so
 * the two enums can be cast either way.
 */
using ATTR_PLUS = Talribex.UnitAttrib.UnitAttrib.ATTR_PLUS;

namespace Night
{
    // 升級時可加點的屬性, 即 UnitAttrib.vAttribPlus 的各格
    public enum AttribPlus
    {
        MAX_HP = (int)ATTR_PLUS.MAX_HP,
        ATTACK = (int)ATTR_PLUS.ATK,
        STAMINA_COST = (int)ATTR_PLUS.SP_COST,
        BLOCK_COST = (int)ATTR_PLUS.BLOCK_DMG,
        BACKSTAB = (int)ATTR_PLUS.BACKSTAB,
        DMG_MAXHP = (int)ATTR_PLUS.DMG_MAX_HP,
        ITEM_POWER = (int)ATTR_PLUS.ITEM_POWER,
        MAGIC_POWER = (int)ATTR_PLUS.MAGIC_POWER,
        MAGIC_COOL = (int)ATTR_PLUS.MAGIC_COOLDOWN,
        COUNT = (int)ATTR_PLUS.COUNT
    }
}
