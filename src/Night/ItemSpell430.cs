/*
 * Implements spell 430: on cast it charges a level-based MP cost and throws a newly created
 * LightStick from the hero's throw position. The cooldown also comes from the level table, divided
 * by the hero's cooldown regen rate. The constructor preloads a cast effect and a static end
 * effect. The static field is replaced each time an instance is built.
 */
using UnityEngine;
using Spine.Unity;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.AI;

namespace Night
{
    public class ItemSpell430 : ItemSpell
    {
        public EffectInfo       preloadCastEffectInfo;
        public static EffectInfo       preloadEndEffectInfo;
        public ItemSpell430() :
            base(430)
        {
            preloadCastEffectInfo = new EffectInfo();
            preloadCastEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/430A_vfx_use_2";
            preloadCastEffectInfo.maxEmitTime = 3.0f;
            preloadCastEffectInfo.maxLeftTime = 3.0f;
            preloadCastEffectInfo.preCreateFreeGameObject();

            preloadEndEffectInfo = new EffectInfo();
            preloadEndEffectInfo.effectPathName = "Character/Hero/role_vfx/Item_vfx/430A_vfx_break";
            preloadEndEffectInfo.maxEmitTime = 3.0f;
            preloadEndEffectInfo.maxLeftTime = 3.0f;
            preloadEndEffectInfo.preCreateFreeGameObject();
        }
        public override int getCostMP()
        {
            return getLevelTableInt(FormulaTable.theOne.vSpell430_LevelPower, FormulaTable.theOne.vSpell430_CostMP);
        }
        public override void updateMaxCooldown()
        {
            // For example, a table cooldown of 12 with a regen rate of 1.5 gives a maximum of 8.
            cooldown.setMax(getLevelTableInt(FormulaTable.theOne.vSpell430_LevelPower, FormulaTable.theOne.vSpell430_CoolDown) / hero._getTotalSpellCooldownRegenRate());
        }
        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if (base.restart(slot) == false) return false;

            hero.unitAttr.MP.add(-getCostMP());

            LightStick obj = Game.theOne.curStage.createObj(SID.LIGHT_STICK) as LightStick;
            Point startPos = hero.getThrowBombPos();
            // The stick is thrown at 20 units in the facing direction and 14 up; its walk time
            // comes from the formula table.
            Point force = new Point(hero.bFaceRight ? 20 : -20, 14);
            obj.init(FormulaTable.theOne.spell430_WalkTime, startPos, force);

            return true;
        }
        public override void preWork()
        {
        }
        public override void afterWork()
        {
        }
        public override void onChangeStage()
        {
        }
    }
}
