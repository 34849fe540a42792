/*
 * Two-step recall item whose state is whether goShadow exists. The first use charges MP, saves the
 * hero's position raised by 0.1 and leaves a copy of the hero's animation object as a marker. It
 * also starts recallClock from vSpell401_RecallTime. While the marker exists, another use costs
 * nothing, plays an effect, hides the hero and starts a 0.05 s delay. When that delay ends,
 * preWork moves the hero back, resets him to standing off any ladder, shows him again and plays a
 * second effect. The marker is destroyed when recallClock ends or on a stage change, after which
 * the next use is a fresh cast.
 */
using UnityEngine;

namespace Night
{
    public class ItemSpell401 : ItemSpell
    {
        private GameObject goShadow;
        private Talribex.Geometry.Point recallPos;

        private Talribex.Effect.EffectInfo castPreloadEffectInfoA;
        private Talribex.Effect.EffectInfo castPreloadEffectInfoB;

        private Talribex.Time.Clock recallClock = new Talribex.Time.Clock(7);
        private Talribex.Time.Clock delayRacallClock = new Talribex.Time.Clock(0.05f);

        public ItemSpell401() : base(401)
        {
            // Both clocks start ended so preWork does nothing until the first cast.
            recallClock.setEnd();
            delayRacallClock.setEnd();

            castPreloadEffectInfoA = new Talribex.Effect.EffectInfo();
            castPreloadEffectInfoA.effectPathName = "Effect/Hero/Spells/ITEM_401_A";
            castPreloadEffectInfoA.preCreateFreeGameObject();

            castPreloadEffectInfoB = new Talribex.Effect.EffectInfo();
            castPreloadEffectInfoB.effectPathName = "Effect/Hero/Spells/ITEM_401_B";
            castPreloadEffectInfoB.preCreateFreeGameObject();
        }

        public override int getCostMP()
        {
            // Using the item while the marker exists triggers the recall, which is free.
            if (goShadow != null)
            {
                return 0;
            }

            return getLevelMP(FormulaTable.theOne.vSpell401_LevelPower, FormulaTable.theOne.vSpell401_CostMP);
        }


        public override void updateMaxCooldown()
        {
            cooldown.setMax(FormulaTable.theOne.spell401_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }

        public override void onChangeStage()
        {
            base.onChangeStage();

            if (goShadow != null)
            {
                UnityEngine.Object.Destroy(goShadow);
                goShadow = null;
            }

            recallClock.setEnd();
            delayRacallClock.setEnd();
        }

        void recall(Hero hero)
        {
            hero.setPos(recallPos);
            hero.actSys.startAct("站立", false);
            hero.setNotOnLadderClilmb();
            GameObject.Destroy(goShadow);
            goShadow = null;
        }

        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            // The result is kept rather than returned early because the recall branch runs even
            // when base.restart refuses.
            bool bNew = base.restart(slot);

            itemSlot = slot;
            ItemExt itemExt = (ItemExt)itemSlot.itemExt;

            if (goShadow != null)
            {
                castPreloadEffectInfoA.setPosition(hero.centerPos);
                Talribex.Effect.EffectMan.AddEffectInternal(castPreloadEffectInfoA);

                delayRacallClock.restart();
                // The hero stays hidden until preWork finishes the delay and moves him.
                hero.aniObj.show(false);
            }
            else
            {
                if (bNew == false)
                {
                    return false;
                }

                hero.unitAttr.MP.add(-getCostMP());
                // The marker's lifetime comes from the formula table, replacing the 7 s
                // constructor value.
                recallClock.set(FormulaTable.theOne.vSpell401_RecallTime);
                recallClock.restart();
                goShadow = GameObject.Instantiate(hero.aniObj.getUnityGO());
                recallPos = hero.pos;
                recallPos.y += 0.1f;

                castPreloadEffectInfoA.setPosition(hero.centerPos);
                Talribex.Effect.EffectMan.AddEffectInternal(castPreloadEffectInfoA);
            }

            return true;
        }

        override public void preWork()
        {
            if (goShadow != null)
            {
                recallClock.work(Time.deltaTime);

                // When the marker expires, recall is no longer possible and the saved position is
                // simply left unused.
                if (recallClock.bEnd)
                {
                    GameObject.Destroy(goShadow);
                    goShadow = null;
                }
            }

            // This clock is only running after a recall use; otherwise it stays ended.
            if (!delayRacallClock.bEnd)
            {
                delayRacallClock.work(Time.deltaTime);

                if (delayRacallClock.bEnd)
                {
                    // The position is moved before the hero is shown, so he reappears at the saved
                    // spot, where effect B is also placed.
                    recall(hero);
                    hero.aniObj.show(true);

                    castPreloadEffectInfoB.setPosition(hero.centerPos);
                    Talribex.Effect.EffectMan.AddEffectInternal(castPreloadEffectInfoB);
                }
            }
        }

        override public void afterWork()
        {
        }
    }
}
