/*
 * Base for an object that slides horizontally along the ground from a start point, speeding up
 * toward a top speed for a limited time. Each work call moves it, ticks its lifetime, snaps it
 * onto the ground, then tests its effect's BoxCollider2D against the target IDs. Subclasses decide
 * through onHitTarget what a hit does. The object ends when its time runs out, when no ground is
 * found, or when beginFade is called.
 */
using UnityEngine;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Time;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    public abstract class GroundMoveObj : ExtObj
    {
        /// <summary>
        /// The 3 s default is overridden by setLifeTime.
        /// </summary>
        Clock moveClock = new Clock(3.0f);
        protected EffectInfo effectInfoMove;
        Rect rootRect;
        BoxCollider2D box2D;
        Point curPos;
        bool bToRight;
        float curMoveSpeedX;
        float speedInc;
        float maxSpeedX;
        Point initPos;
        bool bEnd = false;
        int[] vTargetID;

        public GroundMoveObj(int[] _vTargetID, Point _initPos, bool _bToRight, float initSpeed, float _maxSpeedX, float _speedInc, EffectInfo _effectInfoMove)
        {
            vTargetID = _vTargetID;
            bToRight = _bToRight;
            initPos = _initPos;
            curPos = initPos;
            speedInc = _speedInc;
            curMoveSpeedX = initSpeed;
            maxSpeedX = _maxSpeedX;
            ExtObjMan.theOne.add(this);

            // Direction is baked into the effect template before spawning; left-moving effects are
            // rotated 180° about Y.
            if (_bToRight == true)
            {
                _effectInfoMove.flip = EffectInfo.FLIP.NULL;
            }
            else
            {
                _effectInfoMove.flip = EffectInfo.FLIP.ROTATE_Y_180;
            }
            _effectInfoMove.setPosition(initPos);
            effectInfoMove = EffectMan.AddEffectInternal(_effectInfoMove);
            box2D = effectInfoMove.goEffect.GetComponent<BoxCollider2D>();
        }
        public void setLifeTime(float maxTime)
        {
            moveClock.set(maxTime);
        }
        public override bool isEnd()
        {
            return bEnd;
        }
        public abstract void onHitTarget(StageObj so);
        /// <summary>
        /// Disabled, dodging or dead objects are skipped, so a dodge lets a target pass through.
        /// </summary>
        public bool fnObjFilter(Talribex.SideScroller.StageObj so)
        {
            if (so.bEnable == false)
            {
                return false;
            }
            StageActObj sao = so as StageActObj;
            if (sao == null)
            {
                return false;
            }
            if (sao.actSys.isDodge() == true)
            {
                return false;
            }
            if (sao.unitAttr.bDead)
            {
                return false;
            }

            return true;
        }
        public void beginFade()
        {
            effectInfoMove.beginFade();
            bEnd = true;
        }
        public override void work(float timePass)
        {
            if (bEnd)
                return;

            // speedInc is per second: with speedInc 10 and a 0.1 s frame, the step passed is 1.
            curMoveSpeedX = Talribex.Math.stepNear(maxSpeedX, curMoveSpeedX, timePass * speedInc);
            
            // curMoveSpeedX is a magnitude; only bToRight sets the direction.
            if (bToRight)
            {
                curPos.x += curMoveSpeedX * timePass;
            }
            else
            {
                curPos.x -= curMoveSpeedX * timePass;
            }

            // Expiry returns before the ground and hit checks, so no hit happens on that frame.
            moveClock.work(timePass);
            if (moveClock.bEnd)
            {
                effectInfoMove.beginFade();
                bEnd = true;
                return;
            }

            Point onGroundPos = new Point();
            Point pos2 = curPos;
            // The probe starts 1 unit up, so ground slightly above curPos can still be found.
            pos2.y += 1.0f;
            if (Game.theOne.curStage.physicMan.getGroundPlatform(pos2, -2.0f, ref onGroundPos) != null)
            {
                curPos.y = onGroundPos.y + 0.001f;

                effectInfoMove.setPosition(curPos);

                // rootRect is rebuilt after setPosition so it matches the moved collider.
                rootRect = new Rect(box2D);
                StageObj so = Game.theOne.curStage.getObjInRect(vTargetID, rootRect, fnObjFilter) as StageObj;
                if (so != null)
                {
                    // A hit fades the effect but does not set bEnd, so the object keeps moving and
                    // can hit again unless something calls beginFade.
                    effectInfoMove.beginFade();
                    
                    onHitTarget(so);
                }
            }
            else
            {
                // With no ground below, the object ends.
                effectInfoMove.beginFade();
                bEnd = true;
            }
        }
        public override void release()
        {
            if (effectInfoMove != null)
            {
                effectInfoMove.beginFade();
            }
        }
    }
}
