/*
 * Holds a shock wave at a fixed point for 0.8 seconds, then spawns its effect and uses the
 * effect's BoxCollider2D as the hit area. Every monster type from Hero.vMonsterID that
 * _fnObjInRect accepts is then damaged. The object registers itself with ExtObjMan on
 * construction. isEnd reports the same clock that triggers the blast, so the blast timing and the
 * end are tied together. All instances share one static preload effect.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.AI;
using Talribex.ActSystem;
using Talribex.Time;
using Talribex.Input;
using Talribex.Item;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    public class AxeShockWave : ExtObj
    {
        /// <summary>
        /// Built once by _init on the first construction and reused by every shock wave; its
        /// position is overwritten on each blast.
        /// </summary>
        static EffectInfo preLoadExplodeInfo;
        EffectInfo shockWaveInfo;

        Clock waitClock = new Clock(0.8f);
        /// <summary>
        /// Multiplier handed to the overlap damage as AE_Overlap.atkRate.
        /// </summary>
        float atkRate = 1f;
        Rect atkRect;

        Point initPos;
        Hero hero;

        public AxeShockWave( Point _initPos, float _atkRate )
        {
            atkRate = _atkRate;
            ExtObjMan.theOne.add(this);

            _init();

            this.initPos = _initPos;

            hero = (Hero)Game.theOne.curStage.getMainObj();
        }

        void _init()
        {
            if( preLoadExplodeInfo == null )
            {
                preLoadExplodeInfo = new EffectInfo();
                preLoadExplodeInfo.effectPathName = "Obj/Explosive/AxeShockWave";
                preLoadExplodeInfo.maxEmitTime = 1.6f;
                preLoadExplodeInfo.maxLeftTime = 1.8f;
                preLoadExplodeInfo.localZ = -2f;
                preLoadExplodeInfo.preCreateFreeGameObject();
            }
        }

        public override bool isEnd()
        {
            return waitClock.bEnd;
        }

        /// <summary>
        /// Filter for getObjInType. It rejects targets that CheckCanHitTarget refuses and dead
        /// actors. An actor counts if its passive overlap box, refreshed first, meets atkRect. Any
        /// object counts if its own rect overlaps atkRect.
        /// </summary>
        public bool _fnObjInRect( StageObj so )
        {
            if (ItemSpell.CheckCanHitTarget(Game.theOne.curStage.getMainObj(), so) == false) return false;

            if (so is StageActObj)
            {
                StageActObj soAct = (StageActObj)so;
                if (soAct.unitAttr.bDead) return false;
                soAct.passiveOverlapObj.updateBoxRect();
                if (soAct.passiveOverlapObj.checkRectForBreakable(atkRect))
                {
                    return true;
                }
            }

            if (so.rect.isOverlap(atkRect))
            {
                return true;
            }
            return false;
        }

        public override void work( float timePass )
        {
            waitClock.work( timePass );
            if( waitClock.bEnd )
            {
                preLoadExplodeInfo.setPosition( initPos );
                // atkRect is read from the spawned effect's collider, so the filter call below
                // must come after this line.
                BoxCollider2D box2D = EffectMan.AddEffectInternal( preLoadExplodeInfo ).goEffect.GetComponent<BoxCollider2D>();
                atkRect = new Rect(box2D);
                int[] vObjTypeAry = Hero.vMonsterID;
                List<StageObj> vList = Game.theOne.curStage.getObjInType(vObjTypeAry, _fnObjInRect);

                for (int i = 0; i < vList.Count; i++)
                {
                    StageObj so = vList[i] as StageObj;
                    if (so is StageActObj)
                    {
                        Hero hero = (Hero)Game.theOne.curStage.getMainObj();

                        bool bExtraEnergy = false;
                        StageActObj targetAct = (StageActObj)so;
                        AE_Overlap info = new AE_Overlap();
                        info.bEnableHitBack = false;
                        info.atkRate = atkRate;

                        // Damage is dealt with hit-back disabled; a separate hit-fall-back call
                        // with force (-15, 20) then knocks the target.
                        targetAct.onOverlapDamageAI(hero, info, so,
                                        AE_Overlap.HURT.NORMAL_BACK, 1f, ref bExtraEnergy);

                        Point hurtForce = new Point(-15, 20);
                        targetAct._beHitAI(hero, AE_Overlap.HURT.HIT_FALL_BACK,
                            hurtForce, 99.99f, 30, true);
                    }

                }
            }
        }
        public override void release()
        {
            if (shockWaveInfo != null)
                shockWaveInfo.beginFade();
        }
    }
}
