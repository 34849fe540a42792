/*
 * Launches a GroundEater and keeps no state of its own afterwards; its frame hooks are empty.
 * restart charges MP from the level table and places the spawn point 1 unit up and 2.8 units ahead
 * of the hero's center. It sets a horizontal speed of 3 toward the facing side, scaled by the
 * hero's magic power rate, and computes two damage values. All of these, with the keep time and
 * three preloaded effects, are passed to GroundEater.
 */
using Talribex.Time;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.SideScroller;
using UnityEngine;

namespace Night
{
    public class ItemSpell406 : ItemSpell
    {
        public Talribex.Effect.EffectInfo preloadEffectInfoFall;
        public Talribex.Effect.EffectInfo preloadEffectInfoHide;
        public Talribex.Effect.EffectInfo preloadEffectInfoRoot;
        private float moveXSpeed;

        private Clock timeClock = new Clock(10);

        public ItemSpell406() : base(406)
        {
            // Fall and Hide load the same effect path with identical settings, as two separate
            // preloads.
            preloadEffectInfoFall = new Talribex.Effect.EffectInfo();
            preloadEffectInfoFall.effectPathName = "Effect/Hero/Spells/ITEM_406_A";
            preloadEffectInfoFall.maxEmitTime = 99999;
            preloadEffectInfoFall.maxLeftTime = 0.1f;
            preloadEffectInfoFall.preCreateFreeGameObject();

            preloadEffectInfoHide = new Talribex.Effect.EffectInfo();
            preloadEffectInfoHide.effectPathName = "Effect/Hero/Spells/ITEM_406_A";
            preloadEffectInfoHide.maxEmitTime = 99999;
            preloadEffectInfoHide.maxLeftTime = 0.1f;
            preloadEffectInfoHide.preCreateFreeGameObject();

            preloadEffectInfoRoot = new Talribex.Effect.EffectInfo();
            preloadEffectInfoRoot.effectPathName = "Effect/Hero/Spells/ITEM_406_B";
            preloadEffectInfoRoot.maxEmitTime = 1;
            preloadEffectInfoRoot.maxLeftTime = 0.1f;
            preloadEffectInfoRoot.preCreateFreeGameObject();
        }

        public override int getCostMP()
        {
            return getLevelTableInt(FormulaTable.theOne.vSpell406_LevelPower, FormulaTable.theOne.vSpell406_CostMP);
        }

        public override void updateMaxCooldown()
        {
            cooldown.setMax(FormulaTable.theOne.spell406_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }

        override public bool restart(Talribex.Item.ItemSlot slot)
        {
            if (base.restart(slot) == false)
            {
                return false;
            }

            hero.unitAttr.MP.add(-getCostMP());

            Point initPos = hero.centerPos;
            initPos.y++;

            if (hero.bFaceRight)
            {
                initPos.x += 2.8f;
            }
            else
            {
                initPos.x -= 2.8f;
            }

            moveXSpeed = hero.bFaceRight ? 3 : -3;
            // For example, facing left with a magic power rate of 1.5 gives a speed of -4.5.
            moveXSpeed *= hero.getTotalMagicPowerRate();

            int dmg3 = calcDmgPower((int)FormulaTable.theOne.spell406_BaseDmg);
            // Below level 2 the second damage is half the first, using integer division. For
            // example, 121 gives 60; at level 2 and above both are 121.
            int dmg4 = (dmg3 / 2);

            if (getLevel(FormulaTable.theOne.vSpell406_LevelPower) >= 2)
            {
			    dmg4 = dmg3;
            }

            // The new GroundEater is not kept by the spell.
            new GroundEater(moveXSpeed, hero, dmg4, dmg3, initPos, FormulaTable.theOne.spell406_KeepTime, preloadEffectInfoFall, preloadEffectInfoHide, preloadEffectInfoRoot);

            return true;
        }

        override public void preWork()
        {
        }

        override public void afterWork()
        {
        }

        override public void onChangeStage()
        {
        }
    }
}
