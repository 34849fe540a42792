/*
 * Keeps an enemy hidden up high until a target on the allowed side enters "box detect fall", then
 * calls toFall, which switches to FALL. The search and side filter run only while no target is
 * held, so a target, once accepted, is kept. FALL has no per-tick logic here, and toGround is only
 * a hook.
 */
using Talribex.SideScroller;
using Night;
using UnityEngine;

namespace Talribex.AI {
    public class AIHideHigh : AIWork {
        public enum DETECT {
            ALL,
            LEFT,
            RIGHT,
        }
        protected enum MODE {
            HIDE
            , FALL
            , GROUND
        }
        protected MODE mode;
        public DETECT detect;
        private BoxCollider2D boxDetectFall;
        public AIHideHigh()
            : base( false ) {

        }

        public override void findAniBox( GameObject goBase ) {
            boxDetectFall = UnityUtility.findComponentR<BoxCollider2D>( goBase, "box detect fall" );
        }

        public override void onStart( AIData info ) {
            info.selfObj.bAIControlMove = true;
            mode = MODE.HIDE;
        }

        /// <summary>
        /// Overrides must set FALL or call base; otherwise the mode stays HIDE and toFall is called
        /// again on each tick while a target is held.
        /// </summary>
        public virtual void toFall( AIData info ) {
            this.mode = MODE.FALL;
        }
        public virtual void toGround( AIData info ) {
        }

        public override void work( AIData info ) {
            if(info.targetObj == null ) {
                info._findTargetBox( boxDetectFall );
                if ( info.targetObj != null ) {
                    // Same side rule as the ground hider: with LEFT, a target whose left edge is
                    // right of the body's left edge is discarded.
                    if ( detect == DETECT.LEFT ) {
                        if ( info.targetObj.rect.left > info.selfObj.rect.left ) {
                            info.targetObj = null;
                        }
                    }
                    else if ( detect == DETECT.RIGHT ) {
                        if ( info.targetObj.rect.right < info.selfObj.rect.right ) {
                            info.targetObj = null;
                        }
                    }
                }
            }
          
            if ( mode == MODE.HIDE ) {
                if ( info.targetObj != null ) {
                    toFall( info );
                }
            }
            else if ( mode == MODE.FALL ) {

            }
        }
    }

}
