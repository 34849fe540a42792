/*
 * A thrown dagger. init points it from a start position toward a target and starts straight-line
 * movement. preWork lazily finds the prefab's DamageCom, which may change the target types, hurt
 * gate and hurt force. afterWork ends the dagger when its two-second life runs out or it touches
 * terrain. Otherwise it looks for one overlapping target of the allowed types and applies damage
 * by the hero or monster rules. The hero can deflect a dagger once by overlapping it. The
 * deflected dagger reverses, hits four times harder and now targets monsters. After it ends, the
 * object stays for deleteTime seconds before it is marked for deletion.
 */
using UnityEngine;

using Talribex.Geometry;
using Talribex.Time;
using Talribex.SideScroller;
using Talribex.Effect;

namespace Night
{
    public class Dagger : StageObj
    {
        private Clock lifeClock = new Clock(2);
        /// <summary>
        /// Seconds between ending (bEnd) and being marked for deletion. This lets faded particles
        /// and the explosion play out.
        /// </summary>
        private float deleteTime = 2;
        private bool bEnd;

        private string hideGOName = "";
        private string explodePrefabName;

        /// <summary>
        /// -1 means no damage was given. preWork then takes the damage value returned by
        /// DamageCom.doInit.
        /// </summary>
        private int damage = -1;
        private float moveSpeed = 20;
        private int atkDamageGate = -1;
        private int[] vTargetType;
        private float dmgRate = 1.0f;
        private Point hurtForce = new Point(1, 0);
        private DamageCom damageCom;
        /// <summary>
        /// Optional callback, run with the struck target just before damage is applied.
        /// </summary>
        public delegate void FN_HIT_TARGET(StageObj so);
        public FN_HIT_TARGET fnHitTarget;

        public Dagger()
        {
            bCheckPlatform = false;
            bFarDelete = true;
            gravityScale = 0;
            defZ = -4;
            enableMoveControl(true);
            moveControl.setFromToRelativeDefPos(new Point(), new Point(1, 2));

            mRecordMode = StageObj.RecordMode.BLUE;

            targetCollideBit = 1;


            bNoWriteEditor = true;
            loadAniFile("Obj/Dagger");
            bFaceRight = true;
            queryPassiveOverlap(4);
            aniObj.show(true);
            bNoWalkGround = true;
        }

        private Talribex.SideScroller.StageObj attackerSO;
        public void init(Talribex.SideScroller.StageObj _attackerSO,
            int _itemDmg,
            float _speed,
            int _atkHurtGate,
            float _dmgRate,
            Point fromPos,
            Point targetPos,
            string prefabName,
            string _hideGOName,
            string _explodePrefabName,
            int[] _vTargetType)
        {
            attackerSO = _attackerSO;
            atkDamageGate = _atkHurtGate;
            damage = _itemDmg;
            moveSpeed = _speed;

            explodePrefabName = _explodePrefabName;
            dmgRate = _dmgRate;
            vTargetType = _vTargetType;
            hideGOName = _hideGOName;

            setPos(fromPos);
            loadAniFile(prefabName);
            // Facing comes from the horizontal direction of travel. bInitFaceRight keeps that
            // value for the hero's block calculation, even after a deflection flips bFaceRight.
            if (fromPos.x < targetPos.x)
            {
                bFaceRight = true;
            }
            else
            {
                bFaceRight = false;
            }
            bInitFaceRight = bFaceRight;
            startMove(fromPos, targetPos);
            lifeClock.restart();

            // If the model has an "obj" child, that child is rotated in the plane toward the
            // target. For a left-facing dagger the y difference is negated before the angle is
            // taken. Without the child, the whole Unity object gets a fixed orientation for each
            // facing.
            GameObject goMod = aniObj.getGO("obj");
            if (goMod != null)
            {
                float rad;
                if (bFaceRight)
                {
                    rad = Talribex.Math.getDegree(fromPos, targetPos);
                    goMod.transform.localRotation = Quaternion.Euler(
                        0, 0, rad);
                }
                else
                {
                    float dx = targetPos.x - fromPos.x;
                    float dy = -(targetPos.y - fromPos.y);
                    rad = Talribex.Math.getDegree(dx, dy);

                    goMod.transform.localRotation = Quaternion.Euler(
                        0, 0, rad);
                }
            }
            else
            {
                if (bFaceRight)
                {
                    aniObj.getUnityGO().transform.localRotation =
                        Quaternion.Euler(0, -90, 90);
                }
                else
                {
                    aniObj.getUnityGO().transform.localRotation =
                        Quaternion.Euler(0, 90, 90);
                }
            }
        }

        private void startMove(Point fromPos, Point targetPos)
        {
            enableMoveControl(true);
            setPos(fromPos);
            moveControl.setFromToAbsPos(fromPos, targetPos);
            moveControl.mode = Talribex.Physic.MoveControl.MODE.FORWARD;
            moveControl.speed = moveSpeed;

            aniObj.show(true);
        }

        /// <summary>
        /// Shared ending. It sets bEnd so afterWork only runs the deleteTime countdown, stops
        /// movement, fades particles and hides the named child. It can also play a sound and spawn
        /// the explosion prefab at the dagger's center.
        /// </summary>
        private void _EndExplode(bool bPlaySound, bool bShowExplode)
        {
            bEnd = true;
            enableMoveControl(false);
            aniObj.fadeParticle();
            aniObj.hideChild(hideGOName);
            if (bPlaySound)
            {
                DamageSound.theOne.play(8, 1);
            }
            if (explodePrefabName != null & bShowExplode)
            {
                EffectMan.AddEffectInternal(
                    explodePrefabName,
                    2,
                    2,
                    centerPos,
                    0,
                    EffectInfo.FLIP.NULL);
            }
        }

        void doHitByHero()
        {
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            // Deflection needs the hero's permission (canHitArrow). It is also refused once the
            // dagger already targets monsters, which is what a first deflection sets. So a dagger
            // is deflected at most once.
            if (!hero.canHitArrow())
                return;
            if (vTargetType == Hero.vMonsterID)
                return;

            // The life clock restarts, so a deflected dagger gets a fresh two seconds. It then
            // flies 100 units horizontally in the new direction.
            lifeClock.restart();
            bFaceRight = !bFaceRight;
            Point dstPos = pos;
            if (bFaceRight)
            {
                aniObj.getUnityGO().transform.localRotation =
                    Quaternion.Euler(0, -90, 90);
                dstPos.x += 100;
            }
            else
            {
                aniObj.getUnityGO().transform.localRotation =
                    Quaternion.Euler(0, 90, 90);
                dstPos.x -= 100;
            }
            startMove(pos, dstPos);
            // Deflected hits are four times stronger. For example, dmgRate 1 becomes 4, and this
            // stacks with the +0.25 back-hit bonus applied to monsters.
            dmgRate *= 4;
            hero.showHitByHeroEffect(pos);
            vTargetType = Hero.vMonsterID;
        }

        public override void onPassiveOverlap(Talribex.ActSystem.AE_Overlap attackAeop,
            object activeObj, object passiveObj)
        {
            // Only an overlap by the hero does anything. Overlaps by other objects are ignored.
            if (activeObj is Hero)
            {
                doHitByHero();
            }
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
            // A dagger without movement control is marked for deletion at once.
            if (moveControl == null)
            {
                bNeedDelete = true;
                return;
            }
            moveControl.mode = Talribex.Physic.MoveControl.MODE.FORWARD;
            // DamageCom is searched for on each preWork until it is found. doInit can overwrite
            // vTargetType, atkDamageGate and hurtForce through ref, and returns the prefab's
            // damage.
            if (null == damageCom)
            {
                damageCom = aniObj.getUnityGO().GetComponent<DamageCom>();
                if (null != damageCom)
                {
                    int tDamage = damageCom.doInit(
                        attackerSO,
                        ref vTargetType,
                        dmgRate,
                        ref atkDamageGate,
                        ref hurtForce);
                    if (damage == -1)
                    {
                        damage = tDamage;
                    }
                }
            }
        }

        private IF_DO_EXECUTION ifde;
        public override void afterWork(StageInfo info)
        {
            // Until DamageCom has been found, afterWork does nothing, base.afterWork included. The
            // dagger cannot time out, end or hit anything during that time.
            if (damageCom == null)
                return;
            base.afterWork(info);

            // After ending, only the delete countdown runs. For example, with deleteTime 2 and
            // 0.5-second frames, the dagger is marked for deletion on the fourth frame.
            if (bEnd)
            {
                deleteTime -= info.timeInfo.timePass;
                if (deleteTime <= 0)
                {
                    bNeedDelete = true;
                }
                return;
            }

            lifeClock.work(info.timeInfo.timePass);
            if (lifeClock.bEnd)
            {
                // A timeout explodes without the hit sound.
                _EndExplode(false, true);
                return;
            }

            // Touching ground, an object, a wall, a ceiling or a head hit ends the dagger with
            // sound and explosion.
            if (bOnGroundOrObj || bWall || hitHeadInfo.bHit || bCeiling)
            {
                _EndExplode(true, true);
                return;
            }

            // The filter pairs the attacker (for CheckCanHitTarget) with this dagger (for its
            // rect). The stage returns one matching object of the target types, or null.
            ifde = new IF_DO_EXECUTION(attackerSO, this);
            Talribex.SideScroller.StageObj so = info.stage.getOneObjInType(
                vTargetType,
                ifde);
            if (so != null)
            {
                StageActObj _so = so as StageActObj;
                // A dead target is skipped this frame and the dagger keeps flying.
                if (_so.unitAttr.bDead)
                    return;
                // The dagger is hidden once a living target is found, even if the next check stops
                // the hit.
                aniObj.show(false);
                if (!_so.isEnablePassiveOverlap())
                    return;
                // A hit marks the dagger for deletion right away, instead of waiting out the
                // deleteTime countdown that follows a miss.
                bNeedDelete = true;
                bEnd = true;
                enableMoveControl(false);
                aniObj.fadeParticle();
                aniObj.hideChild(hideGOName);

                if (fnHitTarget != null)
                {
                    fnHitTarget(_so);
                }

                // tbClean is true when the dagger and target face opposite ways (head-on) and
                // false when they face the same way.
                bool tbClean = bFaceRight == _so.bFaceRight ? false : true;
                if (so is Hero)
                {
                    Hero hero = so as Hero;
                    // Hero damage is first reduced by total defense. For example, damage 20 with a
                    // DEF rate of 0.25 gives (int)(20 × 0.75) = 15. calcBlockDamage then writes
                    // the final amount into _hurtDmg, which replaces it.
                    int _damage = (int)(damage *
                        (1 - (so as Hero).getTotalDEFRate(true)));
                    int _hurtDmg;
                    int defDir = 1;
                    {
                        hero.calcBlockDamage(_damage,
                            out _hurtDmg,
                            1.0f,
                            bInitFaceRight);
                        _damage = _hurtDmg;
                    }
                    _so.dmgHP_Hero(_damage,
                        StageObj.LOST_HP.HIT,
                        atkDamageGate,
                        false);
                    hero.showDamageInfo(_damage);
                    (so as Hero)._beHitHero(this,
                        0,
                        damageCom.hurtType,
                        hurtForce,
                        defDir,
                        atkDamageGate,
                        tbClean);
                }
                else
                {
                    float tDmgRate = dmgRate;

                    // Hitting a monster from behind (same facing) adds 0.25 to the rate. For
                    // example, damage 10 at rate 1.25 gives 12.5, which the int cast truncates to
                    // 12.
                    if (bFaceRight == _so.bFaceRight)
                        tDmgRate += 0.25f;
                    int _damge = (int)(damage * tDmgRate);
                    _so.dmgHP_Monster(_damge,
                        StageObj.LOST_HP.HIT,
                        atkDamageGate);
                    // The hit on the monster is credited to the main object, not to the original
                    // attacker.
                    _so._beHitAI(info.stage.getMainObj() as Hero,
                        damageCom.hurtType,
                        hurtForce,
                        99.99f,
                        atkDamageGate,
                        tbClean);
                    _so.showDamageInfo(_damge);
                }
                _so.showBloodDefault(pos, bFaceRight);
                _EndExplode(true, true);
            }
        }

        /// <summary>
        /// Stage filter that accepts objects the attacker may hit and whose passive overlap box
        /// overlaps the dagger's rect.
        /// </summary>
        struct IF_DO_EXECUTION : Talribex.SideScroller.Stage.IF_OBJ_FILTER
        {
            private Dagger dagger;
            private Talribex.SideScroller.StageObj attackerSO;

            public IF_DO_EXECUTION
                (Talribex.SideScroller.StageObj _attackerSO, Dagger _dagger)
            {
                attackerSO = _attackerSO;
                dagger = _dagger;
            }

            public bool func(Talribex.SideScroller.StageObj so)
            {
                if (!ItemSpell.CheckCanHitTarget(attackerSO, so))
                    return false;
                Talribex.Geometry.Rect rc = dagger.rect;
                if (so is StageActObj)
                {
                    StageActObj _so = (StageActObj)so;
                    // The act object's passive box is refreshed before the test, so the check uses
                    // its current position.
                    _so.passiveOverlapObj.updateBoxRect();
                }

                if (so.passiveOverlapObj.checkOverlap(rc))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
