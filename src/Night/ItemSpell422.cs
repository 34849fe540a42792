/*
 * Casts a spell that damages the monsters in view. When base.restart accepts the cast, it plays
 * the cast effect and takes the level-based MP cost. It then computes one damage value and hits
 * every target that ItemSpell421.GetTargets returns for the camera rectangle. The cooldown is the
 * table value divided by the hero's spell cooldown regen rate.
 */
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;

namespace Night
{
    // 落: 畫面內所有怪物受到落下的傷害
    public class ItemSpell422 : ItemSpell
    {
        /// <summary>
        /// Built once in the constructor with both emit and lifetime set to 3, so each cast reuses
        /// a pre-created effect object.
        /// </summary>
        EffectInfo preloadCastEffectInfo;

        public ItemSpell422()
            : base(422)
        {
            preloadCastEffectInfo = new EffectInfo();
            preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/422A_vfx_use";
            preloadCastEffectInfo.maxEmitTime = 3;
            preloadCastEffectInfo.maxLeftTime = 3;
            preloadCastEffectInfo.preCreateFreeGameObject();
        }

        public override int getCostMP()
        {
            // The MP cost is taken from a per-level table, indexed by the spell's level power.
            return getLevelTableInt(FormulaTable.theOne.vSpell422_LevelPower, FormulaTable.theOne.vSpell422_CostMP);
        }

        public override void updateMaxCooldown()
        {
            // A higher regen rate shortens the cooldown. For example, a table value of 10 with a
            // rate of 1.25 gives a maximum of 8.
            cooldown.setMax(FormulaTable.theOne.spell422_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            // When the base class refuses the cast, no effect plays and no MP is spent.
            if (!base.restart(slot))
                return false;
            showCastEffect(hero, preloadCastEffectInfo);
            hero.unitAttr.MP.add(-getCostMP());
            int dmg = calcDmgPower(FormulaTable.theOne.spell422_BaseDmg);
            // The area is the camera's rect, read at the moment of casting. Targets that scroll
            // into view later are not hit.
            Rect r = Game.theOne.curStage.camera.rect;
            foreach (StageActObj so in ItemSpell421.GetTargets(hero, r))
                ItemSpell421.HitTarget(so, dmg, ItemNight.ELEMENT.NULL);
            return true;
        }
    }
}
