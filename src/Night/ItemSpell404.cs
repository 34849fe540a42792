/*
 * Sets a shared flag for a period after a delay. restart charges MP, plays an effect 6 units above
 * the hero's position and restarts a 1 s delay clock. preWork keeps the effect at that point until
 * it ends. On the frame the delay finishes, it starts watchClock with spell404_WatchTime. The
 * static bOn is rewritten every frame: true while watchClock runs, false otherwise. Because it is
 * static, every instance writes the same flag.
 */
using UnityEngine;
using Talribex.Time;

namespace Night
{
    public class ItemSpell404 : ItemSpell
    {
        public static Talribex.Effect.EffectInfo preloadEffectInfo;

        public static bool bOn;

        Talribex.Effect.EffectInfo curEffectInfo;

        Clock delayClock = new Clock(1);
        Clock watchClock = new Clock(1);

        public ItemSpell404() : base(404)
        {
            if (preloadEffectInfo == null)
            {
                preloadEffectInfo = new Talribex.Effect.EffectInfo();
                preloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_404_A";
                preloadEffectInfo.maxEmitTime = 3;
                preloadEffectInfo.maxLeftTime = 3;
                preloadEffectInfo.localZ = -2;
                preloadEffectInfo.flip = Talribex.Effect.EffectInfo.FLIP.NULL;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            // Both clocks start ended, so bOn stays false until the first cast.
            watchClock.setEnd();
            delayClock.setEnd();
		}

        public override int getCostMP()
        {
            return getLevelMP(FormulaTable.theOne.vSpell404_LevelPower, FormulaTable.theOne.vSpell404_CostMP);
        }

        public override void updateMaxCooldown()
        {
            cooldown.setMax(FormulaTable.theOne.spell404_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }

        Talribex.Geometry.Point getEyePos(Hero hero)
        {
            Talribex.Geometry.Point p = hero.pos;
            p.y += 6;
            return p;
        }

        override public bool restart(Talribex.Item.ItemSlot slot)
        {
            if (base.restart(slot) == false)
            {
                return false;
            }

            hero.unitAttr.MP.add(-getCostMP());
            delayClock.restart();

            preloadEffectInfo.setPosition(getEyePos(hero));
            curEffectInfo = Talribex.Effect.EffectMan.AddEffectInternal(preloadEffectInfo);

            return true;
        }

        override public void preWork()
        {
            if (curEffectInfo != null)
            {
                if (curEffectInfo.bEnd == false)
                {
                    // The effect follows the hero while it lasts; the reference is dropped once
                    // the effect reports it has ended.
                    curEffectInfo.setPosition(getEyePos(hero));
                }
                else
                {
                    curEffectInfo = null;
                }
            }

            delayClock.work(Time.deltaTime);
            // bEndNow holds only on the finishing frame, so the watch period starts once per cast.
            // For example, with a WatchTime of 5, bOn is true from about 1 s to 6 s after the
            // cast.
            if (delayClock.bEndNow)
            {
                watchClock.setMax(FormulaTable.theOne.spell404_WatchTime);
                watchClock.restart();
            }

            watchClock.work(Time.deltaTime); 

            if (watchClock.bEnd == false)
            {
                bOn = true;
            }
            else
            {
                bOn = false;
            }
        }

        override public void afterWork()
        {
        }

        override public void onChangeStage()
        {
        }
    }
}
