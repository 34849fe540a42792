/*
 * Spawns a row of ground tentacles, each one creating the next xOffset further along x, that
 * damage the hero while in their starting act. Every 0.2 seconds afterWork decrements leftCount
 * and, while the count stays positive, asks the stage for a new tentacle next frame and passes it
 * the reduced count. A tentacle deletes itself once its current act is named 消失.
 */
using UnityEngine;

using System.Collections.Generic;
using Talribex;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Time;

namespace Night
{
    public class GroundTentacle :StageActObj
    {

        /// <summary>
        /// Spawn interval, restarted after each tick.
        /// </summary>
        Clock nextClock = new Clock(0.2f);
        int leftCount = 1;
        float xOffset = 4;

        public GroundTentacle()
        {

            gravityScale = 0;

            defZ = 0;

            this.mRecordMode = RecordMode.BLUE;

            this.targetCollideBit = ActCollideSystem.H_BIT | ActCollideSystem.H_PLATFORM_BIT;

            this.bNoWriteEditor = true;

            this.filePathName = "Character/GroundTentacle";

            this.bFaceRight = true;

            queryPassiveOverlap(ActCollideSystem.I_TAG_PEXIST);

            aniObj.show(true);
        }

        public void init(float _xOffset, int _leftCount, Point fromPos)
        {
            xOffset = _xOffset;
            leftCount = _leftCount;

            setPos(fromPos);

            aniObj.show(true);
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            if (actSys.curAct != null && actSys.curAct.name == "消失")
            {
                bNeedDelete = true;
                return;
            }

            nextClock.work(info.timeInfo.timePass);
            if (nextClock.bEnd)
            {
                nextClock.restart();

                // Example: a tentacle inited with leftCount 2 drops to 1 on its first tick and
                // spawns one with 1. That one drops to 0 on its own first tick and spawns none.
                leftCount--;
                if (leftCount > 0)
                {
                    Point createPt = pos;
                    createPt.x += xOffset;
                    // The object returned by createObjNextFrame is initialized right away with the
                    // same offset and the reduced count, at the position it was created at.
                    GroundTentacle other = (GroundTentacle)(info.stage.createObjNextFrame(SID.GROUND_TENTACLE, createPt, false, true));
                    other.init(xOffset, leftCount, createPt);
                }
            }

            int[] vIndex = { SID.HERO };
            // Damage is applied only during the act named 起始. It happens on each afterWork of that
            // act and hits the first non-dead hero the stage returns.
            if (actSys.curAct != null && actSys.curAct.name == "起始")
            {

                List<StageObj> vHitSo = info.stage.getObjInType(vIndex, fnFilterSO_NotDead);
                if (vHitSo.Count > 0)
                {
                    StageActObj _targetSO = (StageActObj)vHitSo[0];
                    aniObj.fadeParticle();

                    if (!_targetSO.actSys.isDodge())
                    {
                        // Damage is 40 reduced by the hero's total defence rate and truncated.
                        // Example: a rate of 0.25 gives (int)(40 * 0.75) = 30. A dodging hero
                        // takes neither the damage nor the knockback.
                        int dmg = (int)(40 * (1 - ((Hero)_targetSO).getTotalDEFRate(true)));
                        _targetSO.unitAttr.HP.add(-dmg);
                    
                        _targetSO._beHitHero(this, 0, AE_Overlap.HURT.HIT_FALL_BACK, new Point(10, 14), 99.99f);
                    }

                }
            }
        }
    }
}
