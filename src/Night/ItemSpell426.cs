/*
 * Casts the snake spell item. On restart it spends MP, reads the snake count and damage from
 * FormulaTable by spell level, and poisons the nearest on-camera targets, one snake each.
 */
using System.Collections.Generic;
using Talribex.SideScroller;
using Talribex.Effect;

namespace Night
{
    // 蛇: 放出數條蛇, 各咬畫面內最近的一隻怪物 (毒)
    public class ItemSpell426 : ItemSpell
    {
        EffectInfo preloadCastEffectInfo;

        public ItemSpell426()
            : base(426)
        {
            preloadCastEffectInfo = new EffectInfo();
            preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/426A_vfx_use";
            preloadCastEffectInfo.maxEmitTime = 3;
            preloadCastEffectInfo.maxLeftTime = 3;
            preloadCastEffectInfo.preCreateFreeGameObject();
        }

        public override int getCostMP()
        {
            return FormulaTable.theOne.spell426_CostMP;
        }

        public override void updateMaxCooldown()
        {
            // The base cooldown is divided by the hero's total spell cooldown regen rate, e.g. 10
            // / 1.25 = 8.
            cooldown.setMax(FormulaTable.theOne.spell426_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            // When the base restart refuses, no effect is shown and no MP is spent.
            if (!base.restart(slot))
                return false;
            showCastEffect(hero, preloadCastEffectInfo);
            hero.unitAttr.MP.add(-getCostMP());
            int snakeCount = getLevelTableInt(FormulaTable.theOne.vSpell426_LevelPower, FormulaTable.theOne.vSpell426_SnakeCount);
            int dmg = calcDmgPower(FormulaTable.theOne.spell426_BaseDmg);
            List<StageActObj> vTarget = ItemSpell421.GetTargets(hero, Game.theOne.curStage.camera.rect);
            // Nearness is horizontal only: with the hero at x=5, a target at x=2 (distance 3)
            // comes before one at x=9 (distance 4).
            vTarget.Sort((a, b) => System.Math.Abs(a.pos.x - hero.pos.x).CompareTo(System.Math.Abs(b.pos.x - hero.pos.x)));
            // If there are fewer targets than snakes, the extra snakes hit nothing, and no target
            // is hit twice.
            for (int i = 0; i < snakeCount && i < vTarget.Count; i++)
                ItemSpell421.HitTarget(vTarget[i], dmg, ItemNight.ELEMENT.POISON);
            return true;
        }
    }
}
