/*
 * Base class for projectiles. One of four init methods loads the prefab, sets position, forces and
 * mode, and restarts the life clock. preWork then pushes the object by initForce each frame, and
 * afterWork does the rest. In order, afterWork counts down an optional stay, deletes non-bouncing
 * objects on ground, wall or ceiling contact, and spins or aims the model. It calls onTimeUp when
 * the life clock ends, then tests the segment moved this frame against destructible terrain, ice
 * cubes, fall blocks and targets. Last, it spawns the explosion effect when the object is marked
 * for deletion. Subclasses supply onHitTarget and onTimeUp.
 */
using System.Collections.Generic;

using UnityEngine;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Time;
using Talribex.Effect;
using Talribex.ActSystem;
using Talribex.Sound;

namespace Night
{
    public abstract class FlyObj : StageObj
    {
        /// <summary>
        /// Target types default to the hero. Subclasses change this for projectiles that hit
        /// monsters.
        /// </summary>
        protected int[] vTargetTypeID = new int[] { SID.HERO };
        public enum MODE
        {
            FREE_FALL, BOUNCE, SHIFT, TRACK
        }
        protected MODE mode;
        GameObject goRotate;
        /// <summary>
        /// Accumulated spin angle in degrees, used when head direction is not enabled.
        /// </summary>
        float rotateZ;
        float rotateSpeed;

        /// <summary>
        /// Per-axis multipliers applied to initForce on each ground bounce.
        /// </summary>
        Point decayRate;
        /// <summary>
        /// Frames during which ground contact is ignored after a bounce, so one landing counts as
        /// only one bounce.
        /// </summary>
        int skipFrameCount;
        protected Point initForce = new Point();
        protected bool bStopXIfHitWallObj;
        Object explodePrefab;

        bool bEnableHeadDir;
        /// <summary>
        /// Null means the projectile is not penetrating. When set, it lists targets already hit so
        /// they are left out of later target searches.
        /// </summary>
        List<StageObj> vHitSo;
        protected Clock lifeClock = new Clock(2);

        public FlyObj()
        {
            defZ = -4;
            mRecordMode = RecordMode.BLUE;
            targetCollideBit = 9;

            queryPassiveOverlap(4);
            bNoWriteEditor = true;
            bFaceRight = true;
        }

        /// <summary>
        /// Penetration is on exactly when the hit list exists.
        /// </summary>
        public bool  isPenetrate()
        {
            return vHitSo != null;
        }

        public void enablePenetrate()
        {
            vHitSo = new List<StageObj>();
        }

        protected void enableHeadDir(string childName)
        {
            goRotate = aniObj.getGO(childName);
            if(goRotate != null)
            {
                goRotate.SetActive(true);
            }
            // Head direction takes priority over spin in afterWork, even when rotateSpeed is also
            // set.
            bEnableHeadDir = true;
        }

        protected void enableRotate(string childName, float _rotateSpeed)
        {
            goRotate = aniObj.getGO(childName);
            if (goRotate != null)
            {
                goRotate.SetActive(true);
            }
            // The rate is in degrees per second. Facing right subtracts it from rotateZ and facing
            // left adds it.
            rotateSpeed = _rotateSpeed;
        }

        protected void setShiftDir(Point dir)
        {
            this.initForce = dir;
        }

        private void _loadAniObj(string prafabPathName)
        {
            Object asset = AssetPrefabMan.loadPrefab(prafabPathName);
            // The instance is queried at the origin under AniObjRec.goMainGroup and then attached
            // with its asset.
            GameObject go = PrefabGOMan.Query(asset, new Vector3(),
                AniObjRec.goMainGroup);
            aniObj.attach(asset, go);
            aniObj.show(true);
        }

        protected void initShift(
            Talribex.SideScroller.StageObj _attackerSO,
            string prafabPathName,
            string _explodePrefabPathName,
            Point _initPos,
            Point _initForce,
            float _gravityScale)
        {
            attackerSO = _attackerSO;
            initPos = _initPos;
            setPos(initPos);
            explodePrefab = AssetPrefabMan.loadPrefab(_explodePrefabPathName);
            gravityScale = _gravityScale;
            initForce = _initForce;
            // Only the vertical speed is set directly. The horizontal part of initForce is applied
            // as a shift in each preWork.
            setSpeedY(initForce.y);
            mode = MODE.SHIFT;
            // Shift and track turn gravity off, so initForce alone moves them. The two methods
            // differ only in the mode they set.
            bNoGravity = true;
            lifeClock.restart();

            _loadAniObj(prafabPathName);
        }

        protected void initTrack(
            Talribex.SideScroller.StageObj _attackerSO,
            string prafabPathName,
            string _explodePrefabPathName,
            Point _initPos,
            Point _initForce,
            float _gravityScale)
        {
            attackerSO = _attackerSO;
            initPos = _initPos;
            setPos(initPos);
            explodePrefab = AssetPrefabMan.loadPrefab(_explodePrefabPathName);
            gravityScale = _gravityScale;
            initForce = _initForce;
            setSpeedY(initForce.y);
            mode = MODE.TRACK;
            bNoGravity = true;
            lifeClock.restart();

            _loadAniObj(prafabPathName);
        }

        protected void initFreeFall(
            Talribex.SideScroller.StageObj _attackerSO,
            string prafabPathName,
            string _explodePrefabPathName,
            Point _initPos,
            Point _initForce,
            float _gravityScale = 1)
        {
            attackerSO = _attackerSO;
            initPos = _initPos;
            setPos(initPos);
            explodePrefab = AssetPrefabMan.loadPrefab(_explodePrefabPathName);
            // Free fall keeps gravity on, with a scale that defaults to 1.
            gravityScale = _gravityScale;
            initForce = _initForce;
            setSpeedY(initForce.y);
            mode = MODE.FREE_FALL;
            lifeClock.restart();
            _loadAniObj(prafabPathName);
        }

        protected void initBounce(
            Talribex.SideScroller.StageObj _attackerSO,
            float lifeTime,
            string prafabPathName,
            Point _initPos,
            Point _initForce,
            Point _decayRate)
        {
            attackerSO = _attackerSO;
            initPos = _initPos;
            // The lifetime is set before the restart, so the new length takes effect. Bounce loads
            // no explosion prefab.
            lifeClock.set(lifeTime);
            setPos(initPos);
            initForce = _initForce;
            setSpeedY(initForce.y);
            decayRate = _decayRate;
            mode = MODE.BOUNCE;
            lifeClock.restart();
            _loadAniObj(prafabPathName);
        }

        public override void onPassiveOverlap(Talribex.ActSystem.AE_Overlap attackAeop,
            object activeObj, object passiveObj)
        {
            // Any passive overlap marks the projectile for deletion.
            bNeedDelete = true;
        }

        private Point initPos;
        protected Talribex.SideScroller.StageObj attackerSO;

        public override void preWork(Talribex.SideScroller.StageInfo info)
        {
            base.preWork(info);
            // A staying projectile gets no push. afterWork then only counts down the stay.
            if (stayClock != null)
                return;

            if (mode == MODE.FREE_FALL)
            {
                // Free fall and bounce are pushed only horizontally. Their vertical motion comes
                // from the initial speed and gravity.
                addExtShift(initForce.x, 0);
            }
            else if (mode == MODE.BOUNCE)
            {
                addExtShift(initForce.x, 0);
            }
            else if (mode == MODE.SHIFT || mode == MODE.TRACK)
            {
                // Shift and track are pushed on both axes every frame.
                addExtShift(initForce.x, initForce.y);
            }
        }

        public virtual void onBounceWallGroundObj()
        {

        }

        public void beginExplode()
        {
            // The clock is forced to its end, so the next afterWork calls onTimeUp.
            lifeClock.setEnd();
        }

        public bool getHitLine(ref Line line)
        {
            // A previous position at exactly the origin counts as no previous position, and no
            // line is produced.
            if (prePos.x == 0 && prePos.y == 0)
            {
                return false;
            }
            line = new Line(prePos, pos);
            float dis = line.getLength();
            // The segment is lengthened by one unit beyond its length from prePos to pos, so it
            // reaches slightly past the current position.
            line.setLength(dis + 1);
            return true;
        }

        protected bool _fnFilterSO_NotDeadExtLine(
            Talribex.SideScroller.StageObj so)
        {
            if (!ItemSpell.CheckCanHitTarget(attackerSO, so))
                return false;

            if (prePos.x == 0 && prePos.y == 0)
            {
                return false;
            }
            // The frame's movement segment is used instead of the current rect, so fast
            // projectiles do not skip past thin targets.
            Line tLine = new Line(pos, prePos);
            if (so is StageActObj)
            {
                StageActObj _so = (StageActObj)so;
                if (_so.unitAttr.bDead)
                    return false;
                // Dead or dodging act objects never pass the filter.
                if (_so.actSys.isDodge())
                    return false;
                // The passive box is refreshed before the line test, so the test uses the target's
                // current position.
                _so.passiveOverlapObj.updateBoxRect();
                if (_so.passiveOverlapObj.checkLine(tLine))
                {
                    return true;
                }
            }
            else
            {
                if (so.rect.isOverlap(tLine))
                {
                    return true;
                }
            }
            return false;
        }

        protected Clock stayClock;
        public void beginStay(float time)
        {
            // The clock is created only on the first call, so later calls restart it with the
            // first duration, not the one passed.
            if (stayClock == null)
                stayClock = new Clock(time);
            stayClock.restart();
            // Gravity is turned off while staying, so the projectile stays in place.
            bNoGravity = true;
        }

        float preRAD;

        public override void release()
        {
            base.release();
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            if (stayClock != null)
            {
                stayClock.work(info.timeInfo.timePass);
                if (stayClock.bEnd)
                {
                    bNeedDelete = true;
                }
                // While a stay is active, none of the checks below run, including lifetime, hits
                // and the explosion.
                return;
            }
            if (mode != MODE.BOUNCE)
            {
                // Only bouncing projectiles survive contact with ground, wall or ceiling.
                if (bOnGroundOrObj || bWall || bCeiling)
                {
                    bNeedDelete = true;
                }
            }

            if (goRotate != null)
            {
                if (bEnableHeadDir)
                {
                    Point v = new Point(prePos, pos);
                    if(v.getDistance() > 0)
                    {
                        // The model is aimed along the frame's movement, with 180 degrees
                        // subtracted. It is updated only when the object actually moved, so it
                        // keeps its last angle while at rest.
                        preRAD = Talribex.Math.getDegree(v.x, v.y);
                        preRAD -= 180;
                        bFaceRight = true;
                        goRotate.transform.localRotation = 
                            Quaternion.Euler(0, 0, preRAD);
                    }
                }
                else
                {


                    if (bFaceRight)
                    {
                        rotateZ -= rotateSpeed * info.timeInfo.timePass;
                    }
                    else
                    {
                        rotateZ += rotateSpeed * info.timeInfo.timePass;
                    }
                    goRotate.transform.localRotation = Quaternion.Euler(
                        0,
                        0,
                        rotateZ);
                }
            }
            {

                // When the lifetime is over, onTimeUp runs on every afterWork, not just the first.
                lifeClock.work(info.timeInfo.timePass);
                if (lifeClock.bEnd)
                {
                    onTimeUp(info);
                }
            }
            Line hitLine = new Line();
            // Without a valid movement segment, nothing below this point runs this frame.
            if (!getHitLine(ref hitLine))
                return;
            // Breaking destructible terrain consumes the projectile.
            if (Game.theOne.curStage.layerMan.breakDestructive(hitLine))
            {
                bNeedDelete = true;
            }

            List<StageObj> vObj =
                info.stage.getObjList(SID.ICE_CUBE);
            // Every ice cube on the stage is tested against the same segment.
            for(int i=0; i< vObj.Count; i++)
            {
                (vObj[i] as IceCube).checkHitByArrow(
                    hitLine);
            }
            if (FallBlock.CheckArrow(hitLine))
            {
                bNeedDelete = true;
            }

            if (mode == MODE.BOUNCE)
            {
                // During the skip frames, ground contact does not cause another bounce.
                if (skipFrameCount > 0)
                {
                    skipFrameCount--;
                }
                else if (bOnGroundOrObj)
                {
                    // Each bounce scales both force axes by the decay and applies the new vertical
                    // force. For example, y 10 with decay 0.6 gives 6, then 3.6.
                    skipFrameCount = 3;
                    initForce.x *= decayRate.x;
                    initForce.y *= decayRate.y;
                    addForceY(initForce.y);
                    onBounceWallGroundObj();
                }
                if (bWall)
                {
                    // A wall reverses facing. The horizontal force is not negated here.
                    bFaceRight = !bFaceRight;
                    onBounceWallGroundObj();
                }
            }
            GameObject unityGO = aniObj.getUnityGO();
            if (unityGO != null)
            {
                if (bFaceRight)
                {
                    unityGO.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    // Left-facing models are mirrored by negating the z scale.
                    unityGO.transform.localScale = new Vector3(1, 1, -1);
                }
            }
            if (!bNeedDelete)
            {
                // Target objects that pass the movement-segment filter are collected. For
                // penetrating projectiles, the objects hit earlier are then removed.
                List<StageObj> vSo = info.stage.getObjInType(
                    vTargetTypeID,
                    _fnFilterSO_NotDeadExtLine);
                if (vHitSo != null)
                {
                    for (int i = 0; i < vHitSo.Count; i++)
                    {
                        vSo.Remove(vHitSo[i]);
                    }
                }
                if (vSo.Count > 0)
                {
                    // Only the first remaining object is handled per frame.
                    StageObj so = vSo[0] as StageObj;

                    if (so is StageActObj)
                    {
                        StageActObj soA = so as StageActObj;

                        // A dodging target, or one with passive overlap off, ends this afterWork
                        // early. The explosion check below is skipped too, though nothing has
                        // marked the object for deletion at that point.
                        if (soA.actSys.isDodge())
                            return;
                        if (!soA.isEnablePassiveOverlap())
                            return;
                    }
                    // The bounce hook runs on every target contact, before onHitTarget decides the
                    // result.
                    onBounceWallGroundObj();
                    if (onHitTarget(so))
                    {
                        // After an accepted hit, the cases are checked in order. Stop-x
                        // projectiles lose their horizontal push. Otherwise penetrating ones
                        // record the target, and otherwise the projectile is deleted unless a stay
                        // is active.
                        if (bStopXIfHitWallObj)
                        {
                            initForce.x = 0;
                        }
                        else if (vHitSo != null)
                        {
                            vHitSo.Add(so);
                        }
                        else if(stayClock == null)
                        {
                            bNeedDelete = true;
                        }
                    }
                }
            } // !bNeedDelete


            // The explosion spawns on the frame the object is marked for deletion, whatever set
            // the flag this frame.
            if (bNeedDelete)
            {
                if (explodePrefab != null)
                {
                    // The effect is flipped horizontally for projectiles that started facing
                    // right.
                    EffectInfo.FLIP hurtDir =
                        bInitFaceRight ?
                        EffectInfo.FLIP.H :
                        EffectInfo.FLIP.NULL;
                    EffectMan.AddEffectInternal(
                            explodePrefab, 2, 2, centerPos, 0, hurtDir);
                }
            }
        }

        public abstract bool onHitTarget(StageObj so);

        public abstract void onTimeUp(StageInfo info);
    }
}
