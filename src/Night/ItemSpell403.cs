/*
 * Holds two types. SlowArea is an ExtObj that, until its clock ends, applies a speed scale and an
 * AI cooldown rate each tick to live objects of the given ids whose rects overlap its effect's
 * collider. ItemSpell403 is a toggle that slows global game time. Its first use charges MP, spawns
 * a long effect, sets Time.timeScale to spell403_SlowRate and starts a timer from the level table.
 * A second use, or the timer ending in afterWork through reset, fades the effect and restores
 * timeScale to 1. Its cooldown is held at its end while slowed and restarted only when the slow
 * stops.
 */
using UnityEngine;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
    public class SlowArea : ExtObj
    {
        private Talribex.Effect.EffectInfo effectInfo;
        private Talribex.Geometry.Rect slowRect;

        /// <summary>
        /// Object type ids scanned by doObjList on each tick.
        /// </summary>
        private int[] vObjID;

        /// <summary>
        /// The 10 s default is replaced by maxTime in the constructor.
        /// </summary>
        private Clock timeClock = new Clock(10);
        private Clock hurtClock = new Clock(0.3f);

        private float xSpeedScale = 1;
        private float cooldownRate = 1;

        public SlowArea(int[] _vObjID, Talribex.Geometry.Point initPos, float maxTime, float _xSpeedScale, float _cooldownRate, Talribex.Effect.EffectInfo preloadEffectInfo)
        {
            vObjID = _vObjID;
            xSpeedScale = _xSpeedScale;
            cooldownRate = _cooldownRate;
            timeClock.setMax(maxTime);

            ExtObjMan.theOne.add(this);

            effectInfo = Talribex.Effect.EffectMan.AddEffectInternal(preloadEffectInfo);
            effectInfo.setPosition(initPos);

            // The slow region is read once from the collider on the spawned effect, so it does not
            // follow the effect afterwards.
            BoxCollider2D col2d = effectInfo.goEffect.GetComponent<BoxCollider2D>();
            slowRect = new Talribex.Geometry.Rect(col2d);
        }

        public override bool isEnd()
        {
            return timeClock.bEnd;
        }

        /// <summary>
        /// Used as the doObjList callback; it applies the slow as a side effect and returns true
        /// for each object it affected. Disabled objects, objects without unitAttr and dead units
        /// are skipped.
        /// </summary>
        public bool fnObjFilter(StageObj so)
        {
            if (so.bEnable == false)
            {
                return false;
            }

            StageActObj monsterSM = so as StageActObj;

            if (monsterSM.unitAttr == null)
            {
                return false;
            }

            if (monsterSM.unitAttr.bDead == true)
            {
                return false;
            }

            if (slowRect.isOverlap(so.rect))
            {
                so.xSpeedScale = xSpeedScale;

                if (so.aiData != null)
                {
                    so.aiData.cooldownRate = cooldownRate;
                }

                return true;
            }

            return false;
        }
        
        public override void work(float timePass)
        {
            timeClock.work(timePass);

            // On expiry the effect starts fading, and isEnd tells the manager the object has
            // finished.
            if (timeClock.bEnd)
            {
                release();
                return;
            }

            Game.theOne.curStage.doObjList(vObjID, fnObjFilter);
        }

        public override void release()
        {
            effectInfo.beginFade();
        }
    }

    public class ItemSpell403 : ItemSpell
    {
        /// <summary>
        /// Static and shared, so only the first ItemSpell403 instance creates the preload.
        /// </summary>
        public static Talribex.Effect.EffectInfo slowPreloadEffectInfo;

        public Talribex.Effect.EffectInfo effectInfo;
        enum MODE
        {
            NORMAL,
            SLOW,
        }
        private MODE mode;

        private Clock timeClock = new Clock(10);

        public ItemSpell403() : base(403)
        {
            if (slowPreloadEffectInfo == null)
            {
                slowPreloadEffectInfo = new Talribex.Effect.EffectInfo();
                slowPreloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_403_A";
                slowPreloadEffectInfo.maxEmitTime = 99999;
                slowPreloadEffectInfo.maxLeftTime = 0.1f;
                slowPreloadEffectInfo.preCreateFreeGameObject();
            }
        }

        /// <summary>
        /// Also reached from afterWork when the slow timer ends. It fades any live effect, returns
        /// to NORMAL and restores full game speed.
        /// </summary>
        public override void reset()
        {
            base.reset();

            if (effectInfo != null)
            {
                effectInfo.beginFade(0.1f);
            }

            effectInfo = null;
            mode = MODE.NORMAL;
            Time.timeScale = 1;

            if (cooldown != null)
            {
                cooldown.restart();
            }
        }

        public override int getCostMP()
        {
            return FormulaTable.theOne.spell403_CostMP;
        }

        public override void updateMaxCooldown()
        {
            cooldown.setMax(FormulaTable.theOne.spell403_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }

        override public bool restart(Talribex.Item.ItemSlot slot)
        {
            if (base.restart(slot) == false)
            {
                return false;
            }

            if (mode == MODE.NORMAL)
            {
                hero.unitAttr.MP.add(-getCostMP());

                float maxTime = getLevelTableFloat(FormulaTable.theOne.vSpell403_LevelPower, FormulaTable.theOne.vSpell403_SlowTime);
                // The emit time is set to this cast's duration before spawning, because the static
                // preload is reused.
                slowPreloadEffectInfo.maxEmitTime = maxTime;
                effectInfo = Talribex.Effect.EffectMan.AddEffectInternal(slowPreloadEffectInfo);
                // The particle rate is the inverse of the slow rate, so the effect still plays at
                // normal speed. For example, a slow rate of 0.5 gives a particle rate of 2.
                effectInfo.setParticleTimeRate(1.0f / FormulaTable.theOne.spell403_SlowRate);
                Time.timeScale = FormulaTable.theOne.spell403_SlowRate;
                timeClock.setMax(maxTime);
                timeClock.restart();

			    mode = MODE.SLOW;
                // Held at its end while slowed, so the cooldown only counts from the moment the
                // slow stops.
                cooldown.setEnd();
            }
            else if (mode == MODE.SLOW)
            {
                // Second use while slowed turns the effect off early.
                effectInfo.beginFade();
                mode = MODE.NORMAL;
                Time.timeScale = 1;
                cooldown.restart();
            }

            return true;
        }

        override public void preWork()
        {
        }

        override public void afterWork()
        {
            if (mode == MODE.NORMAL)
            {
            }
            else if (mode == MODE.SLOW)
            {
                effectInfo.setPosition(hero.pos);
                // Time.deltaTime is scaled by Time.timeScale, so the timer runs in slowed time.
                // For example, a 5 s duration at a rate of 0.5 lasts about 10 real seconds.
                timeClock.work(Time.deltaTime);

                if (timeClock.bEnd)
                {
                    reset();
                }
            }
        }

        override public void onChangeStage()
        {
        }
    }
}
