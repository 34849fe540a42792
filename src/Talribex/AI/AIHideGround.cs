/*
 * Keeps a ground enemy hidden until the detection box finds a target on the allowed side, then
 * wakes it through the subclass's toWake. Once isWakeEnd reports true, control passes to
 * endAIName. The target is searched and side-filtered on every tick.
 */
using Talribex.SideScroller;
using Night;
using UnityEngine;
using AnimationObj = Talribex.Ani.AniObj;

namespace Talribex.AI {
    public abstract class AIHideGround : AIWork {
        public enum DETECT {
            ALL,
            LEFT,
            RIGHT,
        }
        protected enum MODE {
            HIDE
            , WAKE
        }
        protected MODE mode;
        public DETECT detect;
        private BoxCollider2D boxDetectFall;
        public AIHideGround()
            : base( false ) {

        }

        /// <summary>
        /// Prefers "box detect ground" and falls back to "box detect"; when neither exists the
        /// enemy wakes on its first tick.
        /// </summary>
        public override void findAniBox( GameObject goBase ) {
            this.boxDetectFall = UnityUtility.findComponentR<BoxCollider2D>( goBase, "box detect ground" );
            if ( this.boxDetectFall == null ) {
                this.boxDetectFall = UnityUtility.findComponentR<BoxCollider2D>( goBase, "box detect" );
            }
        }

        public override void onStart( AIData info ) {
            info.selfObj.bAIControlMove = true;
            mode = MODE.HIDE;
        }

        public abstract void toWake( AIData info );
        public abstract bool isWakeEnd( AIData info );

        public override void work( AIData info ) {
            info._findTargetBox( this.boxDetectFall );
            if ( info.targetObj != null ) {
                // LEFT keeps only targets whose left edge is not right of the body's left edge.
                // For example, with the body's left at 10, a target whose left is at 12 is
                // dropped. RIGHT mirrors this with the right edges.
                if(detect == DETECT.LEFT ) {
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
            if ( mode == MODE.HIDE ) {
                AnimationObj aniObj = ( info.selfObj as StageActObj ).aniObj;
                if ( info.targetObj != null
                    || this.boxDetectFall == null ) {
                    mode = MODE.WAKE;
                    toWake( info );
                }
            }
            else if ( mode == MODE.WAKE ) {
                if ( isWakeEnd( info ) ) {
                    info.aiGraph.start( endAIName, info );
                }
            }
        }
    }

}
