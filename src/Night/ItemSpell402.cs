/*
 * Charms one monster in front of the hero. restart charges a flat MP cost and builds a 5-unit
 * strip beside the facing edge. It takes one monster-id object from that strip. If the object can
 * be hit, has an AI graph, is not a boss and is not charm-immune, the spell starts a charm whose
 * length is reduced by the target's curse resistance. A follow effect is spawned on a charmed
 * target; preWork keeps it there each frame, then fades it and forgets the target once the AI
 * leaves charm. The cast effect at the strip's center plays on every successful restart, even when
 * nothing was charmed.
 */
using UnityEngine;

namespace Night
{
    public class ItemSpell402 : ItemSpell
    {
        private StageObj targetSO;
        private Talribex.Geometry.Rect frontRect;

        private Talribex.Effect.EffectInfo castPreloadEffectInfoA;
        private Talribex.Effect.EffectInfo castPreloadEffectInfoB;
        private Talribex.Effect.EffectInfo targetEffectInfo;

        public ItemSpell402() : base(402)
        {
            castPreloadEffectInfoA = new Talribex.Effect.EffectInfo();
            castPreloadEffectInfoA.effectPathName = "Effect/Hero/Spells/ITEM_402_A";
            castPreloadEffectInfoA.preCreateFreeGameObject();

            castPreloadEffectInfoB = new Talribex.Effect.EffectInfo();
            castPreloadEffectInfoB.effectPathName = "Effect/Hero/Spells/ITEM_402_B";
            castPreloadEffectInfoB.preCreateFreeGameObject();
        }

        public override int getCostMP()
        {
            // Flat cost from the formula table, not scaled by level.
            return FormulaTable.theOne.spell402_CostMP;
        }

        public override void updateMaxCooldown()
        {
            cooldown.setMax(getLevelCooldown(FormulaTable.theOne.vSpell402_LevelPower, FormulaTable.theOne.vSpell402_CoolDown) / hero._getTotalSpellCooldownRegenRate());
        }

        override public bool restart(Talribex.Item.ItemSlot slot)
        {
            if (base.restart(slot) == false)
            {
                return false;
            }

            hero.unitAttr.MP.add(-getCostMP());

            frontRect = hero.rect;

            // Same strip construction as a facing-side box. For example, a hero rect of x 10..12
            // facing right gives 12..17.
            if (hero.bFaceRight)
            {
                frontRect.left = frontRect.right;
                frontRect.right += 5;
            }
            else
            {
                frontRect.right = frontRect.left;
                frontRect.left -= 5;
            }

            targetSO = Game.theOne.curStage.getObjInRect(Hero.vMonsterID, frontRect);

            if (CheckCanHitTarget(ItemSpell.hero, targetSO) && targetSO.aiGraph != null && !(targetSO.bBoss) && !targetSO.unitAttr.bNoCharm)
            {
                // If resistance brings the time to zero or below, no charm starts. The target
                // stays stored, and preWork drops it the next frame because it is not in charm.
                float charmTime = calcElementResistFloat((StageActObj)targetSO, FormulaTable.theOne.spell402_CharmTime, ItemNight.ELEMENT.CURSE);

                if (charmTime > 0)
                {
                    targetSO.aiGraph.beginBeCharm(targetSO, Hero.vMonsterID, charmTime, targetSO.aiData);

                    castPreloadEffectInfoB.setPosition(targetSO.centerPos);
                    // The large emit time keeps the effect alive until preWork fades it when the
                    // charm ends.
                    castPreloadEffectInfoB.maxEmitTime = 9999;
                    castPreloadEffectInfoB.maxLeftTime = 0.5f;
                    targetEffectInfo = Talribex.Effect.EffectMan.AddEffectInternal(castPreloadEffectInfoB);
                }
            }
            else
            {
                // Cleared so preWork has nothing to track.
                targetSO = null;
            }

            castPreloadEffectInfoA.setPosition(frontRect.center);
            Talribex.Effect.EffectMan.AddEffectInternal(castPreloadEffectInfoA);

            return true;
        }

        public override void preWork()
        {
            if (targetSO != null)
            {
                // The effect is moved to the target's center each frame while charmed, since the
                // target keeps moving.
                if (targetSO.aiGraph.isInCharm())
                {
                    if (targetEffectInfo != null)
                    {
                        targetEffectInfo.setPosition(targetSO.centerPos);
                    }
                }
                else
                {
                    if (targetEffectInfo != null)
                    {
                        targetEffectInfo.beginFade(0.5f);
                        targetEffectInfo = null;
                    }

                    targetSO = null;
                }
            }
        }

        override public void afterWork()
        {
        }

        override public void onChangeStage()
        {
            targetSO = null;

            if (targetEffectInfo != null)
            {
                // A near-zero fade removes the follow effect almost at once on a stage change.
                targetEffectInfo.beginFade(0.001f);
                targetEffectInfo = null;
            }
        }
    }
}
