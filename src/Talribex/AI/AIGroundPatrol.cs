/*
 * Patrols a ground enemy back and forth around an anchor point. It alternates between WAIT, which
 * runs a wait clock, and MOVE, which walks until half of a random range is covered. The facing
 * flips at every WAIT-to-MOVE switch and whenever the ground ahead ends. The target is searched
 * each tick, and a target found in MOVE or WAIT triggers onToAlert and a hand-off to endAIName.
 * toWait and toDelay let other code reset the anchor and mode, and a DELAY ignores targets until
 * it ends. The virtual onTo* methods are hooks that do nothing here.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using Night;
using UnityEngine;

namespace Talribex.AI {
    public class AIGroundPatrol : AIWork {
        public const int RANDOM_INIT_FACE = 1;
        public const int INIT_FACE_RIGHT = 2;
        /// <summary>
        /// A position of exactly (-100, -100) counts as unset, so the anchor is taken from defPos
        /// on the first tick.
        /// </summary>
        private const float INVALID_X = -100;
        private const float INVALID_Y = -100;
        protected enum MODE {
            MOVE,
            WAIT,
            ALERT,
            DELAY
        }
        private MODE mode;
        private float curRangeX;
        private BIT bit;
        /// <summary>
        /// Both start-facing options live as bits of one BIT value.
        /// </summary>
        private bool bRandomInitFace {
            get { return bit.check( RANDOM_INIT_FACE ); }
            set { bit.copy( RANDOM_INIT_FACE, value ); }
        }
        private bool bInitFaceRight {
            get { return bit.check( INIT_FACE_RIGHT ); }
            set { bit.copy( INIT_FACE_RIGHT, value ); }
        }
        public override void findAniBox( GameObject goBase ) {
        }

        #region params
        private float rangeXMin = 5;
        private float rangeXMax = 5;
        private RangeClock waitClock = new RangeClock( 1.0f, 2.0f );
        private RangeClock delayClock = new RangeClock( 1.0f, 2.0f );
        /// <summary>
        /// The patrol centre; MOVE measures the distance walked from its x.
        /// </summary>
        public Point curInitPos = new Point( INVALID_X, INVALID_Y );
        #endregion

        public AIGroundPatrol()
            : base( false ) {
            // The wait clock starts at its end, and onStart sets it there again.
            waitClock.setEnd();
        }

        public void setRange( float minX, float maxX ) {
            this.rangeXMin = minX;
            this.rangeXMax = maxX;
        }

        public void setWaitTime( float min, float max ) {
            this.waitClock.init( min, max );
            this.waitClock.setEnd();
        }

        public override void onStart( AIData info ) {
            info.selfObj.bAIControlMove = true;
            this.curRangeX = UnityEngine.Random.Range( this.rangeXMin, this.rangeXMax );
            if ( this.bRandomInitFace ) {
                // Random.Range(0, 2) gives 0 or 1, so each facing is equally likely. The facing
                // flips again when WAIT first ends, so the first walk goes the opposite way.
                info.selfObj.bFaceRight = UnityEngine.Random.Range( 0, 2 ) == 0;
            }
            else {
                info.selfObj.bFaceRight = this.bInitFaceRight;
            }
            this.mode = MODE.WAIT;
            this.waitClock.setEnd();
            this.onToWait( info );
        }

        public virtual void onToMove( AIData info ) {

        }
        public virtual void onToWait( AIData info ) {

        }
        public virtual void onToTurn( AIData info ) {

        }
        public virtual void onToAlert( AIData info ) {

        }

        public void toWait( Point pos ) {
            this.mode = MODE.WAIT;
            this.waitClock.restart();
            this.curInitPos = pos;
        }

        public void toDelay( Point pos, float min, float max ) {
            this.mode = MODE.DELAY;
            this.delayClock.init( min, max );
            this.delayClock.restart();
            this.curInitPos = pos;
        }

        public override void work( AIData info ) {
            info.scoutTarget();
            if ( info.targetObj != null ) {
                // During a boss fight on a retreating graph the target is dropped, so no hand-off
                // happens.
                if ( info.aiGraph.bRetreatIfBossFight ) {
                    if ( Night.Game.theOne.gameUI.bossWnd.bSelfShow ) {
                        info.targetObj = null;
                    }
                }
            }

            if ( this.curInitPos.x == INVALID_X && this.curInitPos.y == INVALID_Y ) {
                this.curInitPos = info.selfObj.defPos;
            }

            // A grounded body with no platform ahead turns around in every mode, including DELAY.
            if ( info.selfObj.bOnGroundOrObj && !info.selfObj.checkFrontGroundPlatform( info.selfObj.bFaceRight, Talribex.SideScroller.Game.theOne.curStage.physicMan ) ) {
                info.selfObj.bFaceRight = !info.selfObj.bFaceRight;
            }
            if ( this.mode == MODE.DELAY ) {
                delayClock.work( info.timeInfo.timePass );
                if ( delayClock.bEnd ) {
                    this.delayClock.restart();
                    info.selfObj.bFaceRight = !info.selfObj.bFaceRight;
                    this.mode = MODE.MOVE;
                    this.onToTurn( info );
                    this.onToMove( info );
                    // The target is cleared when the delay ends, so a target seen during DELAY
                    // does not cause a hand-off.
                    info.targetObj = null;
                }
            }
            else if ( this.mode == MODE.MOVE ) {
                // subX is the distance walked ahead of the anchor in the facing direction.
                float subX = 0;
                if ( info.selfObj.bFaceRight ) {
                    subX = info.selfObj.pos.x - this.curInitPos.x;
                }
                else {
                    subX = this.curInitPos.x - info.selfObj.pos.x;
                }
                // With a range of 5 and an anchor at x 10, a body facing right at x 12.6 has subX
                // 2.6 > 2.5, so it stops and picks a new range. Blocks and walls stop it early.
                if ( subX > curRangeX / 2 || info.selfObj.bOnSoftBlockX || info.selfObj.bWall ) {
                    this.curRangeX = UnityEngine.Random.Range( this.rangeXMin, this.rangeXMax );
                    this.waitClock.restart();
                    this.mode = MODE.WAIT;
                    this.onToWait( info );
                }
                // This check also runs on the same tick that MOVE just switched to WAIT.
                if ( info.targetObj != null ) {
                    this.onToAlert( info );
                    if ( endAIName != null ) {
                        info.aiGraph.start( endAIName, info );
                    }
                }
            }
            else if ( this.mode == MODE.WAIT ) {
                this.waitClock.work( info.timeInfo.timePass );
                if ( this.waitClock.bEnd ) {
                    this.waitClock.restart();
                    info.selfObj.bFaceRight = !info.selfObj.bFaceRight;
                    this.mode = MODE.MOVE;
                    this.onToTurn( info );
                    this.onToMove( info );
                }
                if ( info.targetObj != null ) {
                    this.onToAlert( info );
                    if ( endAIName != null ) {
                        info.aiGraph.start( endAIName, info );
                    }
                }
            }
            else if ( this.mode == MODE.ALERT ) {

            }
        }
    }

}
