/*
 * Totals the hero's stats from his gear and level-up points. The core sums walk one weapon slot,
 * chosen by offset, and then every armor and ring position. The other getters add points from
 * unitAttr.vAttribPlus, scaled by FormulaTable.vAttribPlusRate. They cap item and magic power at
 * MAX_POWER before using it to index formula tables. addExp and addLevel both end in onLevelUp,
 * which rebuilds the maxima while keeping each bar's fill ratio.
 */
using Talribex.Item;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.UnitAttrib;

namespace Night
{
    // 主角的裝備屬性與加點: 把裝備上的屬性效果與升級加的點數加總
    public partial class Hero : StageActObj
    {
        // 道具/施法力量的上限
        public const int MAX_POWER = 99;

        /// <summary>
        /// Weapon offsets are the positions below HELMET. The sums then walk HELMET up to COUNT -
        /// 1, where ITEM_POS puts the armor and rings.
        /// </summary>
        const int FIRST_ARMOR_POS = (int)EQUIP_POS.HELMET;
        const int EQUIP_POS_COUNT = (int)EQUIP_POS.COUNT;

        // weaponOffset < 0: 不算武器
        ItemSlot weaponOf(int weaponOffset, Equipments equipments)
        {
            // A negative offset, or one at or past HELMET, gives no weapon. The armor loop
            // therefore never counts a slot twice.
            if (weaponOffset < 0 || weaponOffset >= FIRST_ARMOR_POS)
                return null;
            return getWeapon(weaponOffset, equipments);
        }

        float attribPlusRate(AttribPlus attrib)
        {
            // This is the per-point rate times the points spent. For example, a rate of 5 with 3
            // points gives 15.
            return FormulaTable.theOne.vAttribPlusRate[(int)attrib] * unitAttr.vAttribPlus[(int)attrib];
        }

        // 武器欄 weaponOffset 的武器, 加上防具與戒指, 此屬性數值的總和
        public float getTotalEqupmentAttrValue(int weaponOffset, Equipments equipments, AttrEffect.SUB sub)
        {
            float value = 0f;
            ItemSlot slot = weaponOf(weaponOffset, equipments);
            // The weapon counts only when its base item is an ItemNight.
            if (slot != null && slot.baseItem is ItemNight)
                value += slot.getLevelAttribValue(sub);
            for (int pos = FIRST_ARMOR_POS; pos < EQUIP_POS_COUNT; pos++)
            {
                slot = equipments.get((EQUIP_POS)pos, true);
                if (slot != null)
                    value += slot.getLevelAttribValue(sub);
            }
            return value;
        }

        // 同上, 但是比例 (1 = 100%)
        public float getTotalEqupmentAttrRate(int weaponOffset, Equipments equipments, AttrEffect.SUB sub)
        {
            float rate = 0f;
            ItemSlot slot = weaponOf(weaponOffset, equipments);
            if (slot != null && slot.baseItem is ItemNight)
                rate += slot.getLevelAttribRate(sub);
            for (int pos = FIRST_ARMOR_POS; pos < EQUIP_POS_COUNT; pos++)
            {
                slot = equipments.get((EQUIP_POS)pos, true);
                if (slot != null)
                    rate += slot.getLevelAttribRate(sub);
            }
            // Slot rates are summed in percent and returned as a fraction. For example, 10 and 15
            // give 25, returned as 0.25.
            return rate / 100f;
        }

        // bWithWeapon: 算不算目前的武器
        public int getTotalEqupmentAttr(bool bWithWeapon, AttrEffect.SUB sub)
        {
            // The sum is truncated to an int, so 12.7 becomes 12.
            return (int)getTotalEqupmentAttrValue(bWithWeapon ? curWeaponOffset : -1, equipments, sub);
        }

        // 主角的攻擊力: 目前的武器與裝備上 ATK 屬性的總和 (怪物的是 unitAttr 的 STR)
        public override float getCurTotalATK()
        {
            return getTotalEqupmentAttr(true, AttrEffect.SUB.ATK);
        }

        public float _getTotalEqupmentAttrRate(bool bWithWeapon, AttrEffect.SUB sub)
        {
            return getTotalEqupmentAttrRate(bWithWeapon ? curWeaponOffset : -1, equipments, sub);
        }

        public float getTotalItemATKPower(bool bWithEquip)
        {
            // Starts from the points spent on ITEM_POWER. The gear's ITEM_ATK_POWER is added only
            // when bWithEquip is set.
            float power = unitAttr.vAttribPlus[(int)AttribPlus.ITEM_POWER];
            if (bWithEquip)
                power += getTotalEqupmentAttrValue(curWeaponOffset, equipments, AttrEffect.SUB.ITEM_ATK_POWER);
            return power;
        }

        public float getTotalItemATKPowerLimit(bool bWithEquip)
        {
            // The cap matters because calcItemDamage uses this value, truncated, as an index into
            // vItemDmgExtRate.
            return System.Math.Min(getTotalItemATKPower(bWithEquip), MAX_POWER);
        }

        public float getTotalMagicPower()
        {
            return unitAttr.vAttribPlus[(int)AttribPlus.MAGIC_POWER]
                + getTotalEqupmentAttrValue(curWeaponOffset, equipments, AttrEffect.SUB.MAGIC_POWER);
        }

        public float getTotalMagicPowerLimit()
        {
            return System.Math.Min(getTotalMagicPower(), MAX_POWER);
        }

        // 投擲道具的傷害, 依道具力量加成
        public int calcItemDamage(int baseDmg)
        {
            // Power 12.5 truncates to level 12. If that table entry is 0.3, a base of 100 deals
            // 130.
            int level = (int)getTotalItemATKPowerLimit(true);
            return (int)(baseDmg * (1f + FormulaTable.theOne.vItemDmgExtRate[level]));
        }

        public int getArmorDEF()
        {
            return getTotalEqupmentAttr(false, AttrEffect.SUB.DEF);
        }

        // 防禦值即減傷的百分比: 受到的傷害乘上 (1 - 此值)
        public float getTotalDEFRate(bool bWithWeapon = true)
        {
            // Total DEF is divided by 100 and clamped to 0..1. DEF 35 gives 0.35, and 150 gives 1.
            float rate = getTotalEqupmentAttr(bWithWeapon, AttrEffect.SUB.DEF) / 100f;
            return System.Math.Clamp(rate, 0f, 1f);
        }

        // 格擋時減少的傷害比例
        public float getTotalItemBlockDamageRate(bool bWithWeapon)
        {
            float rate = 0f;
            // The weapon's own block rate comes from its item data. Armor and rings are added with
            // offset -1 so the weapon is not counted a second time. The total is capped at 1.
            ItemSlot slot = bWithWeapon ? weaponOf(curWeaponOffset, equipments) : null;
            if (slot != null && slot.baseItem is ItemNight)
                rate += ((ItemNight)slot.baseItem).getBlockDamageRate();
            rate += getTotalEqupmentAttrRate(-1, equipments, AttrEffect.SUB.BLOCK_DMG_RATE);
            return System.Math.Min(rate, 1f);
        }

        public float getTotalHurtGate(int weaponOffset, Equipments equipments, bool bUseSkill)
        {
            float hurtGate = getTotalEqupmentAttrValue(weaponOffset, equipments, AttrEffect.SUB.HURT_GATE);
            // The misc skill's hurt gate is added only when bUseSkill is true.
            if (bUseSkill)
                hurtGate += getMiscSkill4HurtGate();
            return hurtGate;
        }

        public float getTotalResist(int weaponOffset, Equipments equipments, ItemNight.ELEMENT element)
        {
            float r = 0f;
            ItemSlot slot = weaponOf(weaponOffset, equipments);
            if (slot != null && slot.baseItem is ItemNight)
                r += slot.getTotalResistValue((ItemNight)slot.baseItem, element);
            for (int pos = FIRST_ARMOR_POS; pos < EQUIP_POS_COUNT; pos++)
            {
                slot = equipments.get((EQUIP_POS)pos, true);
                if (slot != null)
                    r += slot.getTotalResistValue((ItemNight)slot.baseItem, element);
            }
            return r;
        }

        // 招式消耗的體力, 加點 SP_COST 減少
        public int getTotalCostSP(int cost)
        {
            // With bFullMPSP set, every move is free.
            if (bFullMPSP)
                return 0;
            // For example, a rate of 5 with 4 points gives 20, so the factor is 0.8 and a cost of
            // 50 becomes 40. Enough points to pass 100 clamp the factor to 0.
            float rate = 1f - attribPlusRate(AttribPlus.STAMINA_COST) / 100f;
            if (rate < 0f)
                rate = 0f;
            return (int)(cost * rate);
        }

        public int getTotalDEX()
        {
            return unitAttr.DEX.point;
        }

        public int getTotalLUCK()
        {
            return unitAttr.LUCK.point;
        }

        public void calcCriticalRate()
        {
            // criticalRate is in percent. checkCritical divides it by 100 before rolling.
            criticalRate = UnitAttrib.BASIC_CRITICAL_HIT_RATE + getTotalDEX() * UnitAttrib.DEX_2_CRITICAL_HIT_RATE;
        }

        // 依爆擊率擲骰 (如 HeroSpine)
        public bool checkCritical()
        {
            calcCriticalRate();
            hitRate.setRate(criticalRate / 100f);
            return hitRate.check();
        }

        // 武器在道具表上的攻擊屬性 (燃燒, 冰凍, 雷擊, 猛毒, 出血, 詛咒), 沒有附魔時用
        ItemNight.ELEMENT getWeaponAtkElement(ItemNight weapon)
        {
            // Checks BURN through CURSE in order, and the first match wins. ATK_ICE maps to
            // element 2, the same numbering the resist kinds use.
            for (AttrEffect.SUB sub = AttrEffect.SUB.ATK_BURN; sub <= AttrEffect.SUB.ATK_CURSE; sub++)
            {
                if (weapon.hasAttrib(sub))
                    return (ItemNight.ELEMENT)(sub - AttrEffect.SUB.ATK_BURN + 1);
            }
            return ItemNight.ELEMENT.NULL;
        }

        // 還沒分配的屬性點: 每升一級一點 (新遊戲從 0 級開始)
        public int getRemainSkillPoint()
        {
            // Spent points can exceed the level, so the result is clamped at 0.
            int remain = levelExp.curLevel - unitAttr.totalAttribPlus;
            return remain < 0 ? 0 : remain;
        }

        // 表格的基礎值, 再加上加點與裝備的生命比例
        public void buildMaxHP_SP_MP()
        {
            // The fill ratios are saved first because updateAttribTable rebuilds the maxima.
            // Restoring them afterwards keeps a half-full bar half full.
            float hpRate = unitAttr.HP.rate;
            float mpRate = unitAttr.MP.rate;
            float spRate = unitAttr.SP.rate;
            updateAttribTable(false);
            // Only HP gets the bonus. For example, a table max of 200 with 0.1 from points and
            // 0.05 from gear becomes 230.
            float hpExt = attribPlusRate(AttribPlus.MAX_HP) / 100f
                + getTotalEqupmentAttrRate(curWeaponOffset, equipments, AttrEffect.SUB.HP_RATE);
            unitAttr.HP.setMax((int)(unitAttr.HP.max * (1f + hpExt)), false);
            unitAttr.HP.setRate(hpRate);
            unitAttr.MP.setRate(mpRate);
            unitAttr.SP.setRate(spRate);
        }

        // 升級道具: 補足下一級的經驗值直接升一級
        void addLevel()
        {
            // Does nothing at the top level.
            if (levelExp.curLevel >= LevelExp.expTable.maxLevel)
                return;
            // Experience is raised to the next threshold but never lowered, so any extra
            // experience is kept.
            levelExp.curExp = System.Math.Max(levelExp.curExp, levelExp.getNextLevelExp());
            if (levelExp.doLevelUp())
                onLevelUp();
        }

        // 吸收靈魂的經驗值, 夠了就升級
        public void addExp(long exp)
        {
            if (levelExp.addExp(exp))
                onLevelUp();
        }

        void onLevelUp()
        {
            buildMaxHP_SP_MP();
            bShowLevelUp = true;
            // The level-up effect spawns only when its preload info exists.
            if (peloadLevelUpInfo != null)
            {
                peloadLevelUpInfo.setPosition(getLevelUpEffectPos());
                effectlevelUp = EffectMan.AddEffectInternal(peloadLevelUpInfo);
            }
        }

        // 升級特效在頭上
        Point getLevelUpEffectPos()
        {
            Point p = topPos;
            p.y += 1f;
            return p;
        }

        // 施法力量給的法術效果倍率
        public float getTotalMagicPowerRate()
        {
            // The capped magic power is truncated and used as the table index, so power 12.9 reads
            // entry 12.
            return 1f + FormulaTable.theOne.vMagicDmgExtRate[(int)getTotalMagicPowerLimit()];
        }

        // 附魔的數值表重讀後, 背包裡每件道具改用新的效果
        public void remapItemExtEnchant()
        {
            for (int i = 0; i < itemBag.getItemSlotCount(); i++)
            {
                ItemSlot slot = itemBag.getItemSlotByOffset(i);
                // Only slots that hold both an ItemExt and an ItemNight base item are remapped.
                // Other slots are skipped.
                if (slot != null && slot.itemExt is ItemExt && slot.baseItem is ItemNight)
                    ((ItemExt)slot.itemExt).reApplyEnchant((ItemNight)slot.baseItem);
            }
        }
    }
}
