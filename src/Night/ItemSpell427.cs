/*
 * Fires a stream of MiniCrow projectiles from the hero's hand. restart spends the MP, records the
 * spawn point and facing, and sets how many crows are left to fire. preWork then runs every frame:
 * each time spawnClock ends, it launches one crow with randomized speeds and freshly computed
 * damage, until the count reaches zero. Both effect templates are built once in the constructor
 * and handed to every crow.
 */
using UnityEngine;
using System;
using Talribex.SideScroller;
using Talribex.Geometry;
using Talribex.Item;
using Talribex.Time;
using Talribex.Effect;

namespace Night {
    public class ItemSpell427 : ItemSpell {
        /// <summary>
        /// The cast effect info built here is the same object each MiniCrow later changes (emit
        /// time and flip) before adding its own effect from it.
        /// </summary>
        public ItemSpell427() : base(427) { this.castPreloadEffectInfo = new EffectInfo(); this.castPreloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_427_A"; this.castPreloadEffectInfo.maxEmitTime = 99999f; this.castPreloadEffectInfo.maxLeftTime = 0.1f; this.castPreloadEffectInfo.preCreateFreeGameObject(); this.hitPreloadEffectInfo = new EffectInfo(); this.hitPreloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_427_B"; this.hitPreloadEffectInfo.maxEmitTime = 1f; this.hitPreloadEffectInfo.maxLeftTime = 2f; this.hitPreloadEffectInfo.preCreateFreeGameObject(); } 

        public override int getCostMP()
        {
            return FormulaTable.theOne.spell427_CostMP;
        }

        public override void updateMaxCooldown()
        {
            // The max is the base cooldown divided by the hero's total regen rate, e.g. a base of
            // 10 at rate 2 gives 5.
            this.cooldown.setMax(FormulaTable.theOne.spell427_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
        }

        public override bool restart(ItemSlot slot)
        {
            // When the base check fails, no MP is spent and the crow count from any earlier cast
            // is left as it was.
            if (!base.restart(slot))
            {
                return false;
            }
            ItemSpell.hero.unitAttr.MP.add(-this.getCostMP());
            Talribex.Geometry.Rect rect = ItemSpell.hero.rect;
            // Spawn point and facing are captured at cast time, so crows launched on later frames
            // still start here and fly this way even if the hero moves or turns.
            this.spawnPos = ItemSpell.hero.getSpellHandPos();
            this.bToRight = ItemSpell.hero.bFaceRight;
            if (ItemSpell.hero.bFaceRight)
            {
                rect.left = ItemSpell.hero.rect.right;
                rect.right = ItemSpell.hero.rect.right + 20f;
            }
            else
            {
                rect.right = ItemSpell.hero.rect.left;
                rect.left = ItemSpell.hero.rect.left - 20f;
            }
            rect.top = ItemSpell.hero.rect.top + 4f;
            rect.bottom = ItemSpell.hero.rect.bottom - 4f;
            // Assigning rather than adding means a recast replaces whatever count was still left.
            this.leftCrowCount = ItemSpell.getLevelTableInt(FormulaTable.theOne.vSpell427_LevelPower, FormulaTable.theOne.vSpell427_CrowCount);
            return true;
        }

        public override void preWork()
        {
            if (this.leftCrowCount <= 0)
            {
                return;
            }
            // The clock is advanced with Unity's frame delta directly.
            this.spawnClock.work(Time.deltaTime);
            if (this.spawnClock.bEnd)
            {
                // Integer arguments select Unity's int overload, whose upper bound is excluded:
                // this gives 2 to 4, and the Y picks below give -1 or 0 and -2 to 1.
                float speedXMin = UnityEngine.Random.Range(2, 5);
                float speedXMax = UnityEngine.Random.Range(20, 30);
                float speedXInc = UnityEngine.Random.Range(20, 30);
                float speedYMin = UnityEngine.Random.Range(-1, 1);
                float speedYMax = UnityEngine.Random.Range(-2, 2);
                float speedYInc = UnityEngine.Random.Range(10, 20);
                // Damage is computed for each crow as it launches.
                int dmg = this.calcDmgPower(FormulaTable.theOne.spell427_BaseDmg);
                new MiniCrow(this.spawnPos, Hero.vMonsterID, this.bToRight, speedXMin, speedXMax, speedXInc, speedYMin, speedYMax, speedYInc, dmg, this.castPreloadEffectInfo, this.hitPreloadEffectInfo);
                this.spawnClock.restart();
                // Once this reaches zero the early return above stops all spawning until the next
                // restart.
                this.leftCrowCount--;
            }
        }

        public override void afterWork()
        {
        }

        public override void onChangeStage()
        {
        }

        public EffectInfo castPreloadEffectInfo;

        public EffectInfo hitPreloadEffectInfo;

        private int leftCrowCount;

        public EffectInfo effectInfo;

        private Point spawnPos;

        private bool bToRight;

        private RangeClock spawnClock = new RangeClock(0.001f, 0.15f);
    }
}
