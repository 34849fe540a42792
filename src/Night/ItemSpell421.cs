/*
 * Casts a curse spell in front of the hero. restart first defers to the base spell. It then shows
 * the preloaded cast effect and subtracts the MP cost. Finally it computes one damage amount and
 * hits every valid monster in a strip 6 units wide ahead of the hero. Each target's own curse
 * resistance adjusts the damage it takes.
 */
using System.Collections.Generic;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.ActSystem;

namespace Night
{
    // 暗: 對主角前方的怪物造成詛咒傷害
    public class ItemSpell421 : ItemSpell
    {
        EffectInfo preloadCastEffectInfo;

        public ItemSpell421()
            : base(421)
        {
            preloadCastEffectInfo = new EffectInfo();
            preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/421A_vfx_use";
            preloadCastEffectInfo.maxEmitTime = 3;
            preloadCastEffectInfo.maxLeftTime = 3;
            // The effect's objects are created in the constructor, so they already exist before
            // the first cast.
            preloadCastEffectInfo.preCreateFreeGameObject();
        }

        public override int getCostMP()
        {
            return getLevelTableInt(FormulaTable.theOne.vSpell421_LevelPower, FormulaTable.theOne.vSpell421_CostMP);
        }

        public override void updateMaxCooldown()
        {
            // The table cooldown is divided by the hero's regen rate. A rate of 1.25 turns 10 into
            // 8.
            cooldown.setMax(FormulaTable.theOne.spell421_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }

        // 主角面前 width 寬的範圍
        public static Rect FrontRect(Hero hero, float width)
        {
            Rect r = hero.rect;
            if (hero.bFaceRight)
            {
                // The strip keeps the hero's height and starts at the edge he faces. A hero
                // spanning 0..1 who faces left with width 6 gets -6..0.
                r.left = r.right;
                r.right += width;
            }
            else
            {
                r.right = r.left;
                r.left -= width;
            }
            return r;
        }

        // 範圍內可以打的怪物
        public static List<StageActObj> GetTargets(Hero hero, Rect r)
        {
            List<StageActObj> vTarget = new List<StageActObj>();
            foreach (var obj in Game.theOne.curStage.getObjListInRect(Hero.vMonsterID, r, null))
            {
                StageActObj so = obj as StageActObj;
                // Objects that are not StageActObj, and those that CheckCanHitTarget rejects, are
                // left out.
                if (so != null && CheckCanHitTarget(hero, so))
                    vTarget.Add(so);
            }
            return vTarget;
        }

        // 依元素抗性扣血並打退
        public static int HitTarget(StageActObj target, int dmg, ItemNight.ELEMENT element)
        {
            int finalDmg = calcElementResistInt(target, dmg, element);
            target.dmgHP_Monster(finalDmg, StageObj.LOST_HP.HIT, finalDmg);
            target._beHitAI(hero, AE_Overlap.HURT.NORMAL_BACK, new Point(), 0.5f, finalDmg, true);
            return finalDmg;
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            // If the base restart refuses, no effect plays, no MP is spent and nobody is hit.
            if (!base.restart(slot))
                return false;
            showCastEffect(hero, preloadCastEffectInfo);
            hero.unitAttr.MP.add(-getCostMP());
            // Damage is computed once before the loop, so every target starts from the same amount
            // before its resistance applies.
            int dmg = calcDmgPower(FormulaTable.theOne.spell421_Dmg);
            foreach (StageActObj so in GetTargets(hero, FrontRect(hero, 6f)))
                HitTarget(so, dmg, ItemNight.ELEMENT.CURSE);
            return true;
        }
    }
}
