/*
 * Moves a retreating enemy for as long as the target stays inside the graph's retreat rect, and
 * hands off to endAIName once it leaves. PRE_MOVE waits for isPreMoveEnd before calling onToMove,
 * and MOVE keeps facing the target.
 */
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI {
    public class AIRetreat : AIWork {
        protected enum MODE {
            PRE_MOVE
            , MOVE
        }
        /// <summary>
        /// onStart always resets this to PRE_MOVE, so the initializer does not decide the first
        /// step.
        /// </summary>
        protected MODE mode = MODE.MOVE;

        public AIRetreat( string _endAIName )
            : base( true ) {
            endAIName = _endAIName;
        }

        public override void findAniBox( GameObject goBase ) {
        }

        /// <summary>
        /// Returning true by default means the switch to MOVE happens on the first tick inside the
        /// retreat rect.
        /// </summary>
        public virtual bool isPreMoveEnd( AIData info ) {
            return true;
        }

        public override void onStart( AIData info ) {
            info.selfObj.bAIControlMove = true;
            mode = MODE.PRE_MOVE;
        }

        public virtual void onToMove( AIData info ) {

        }

        public override void work( AIData info ) {
            info.scoutTarget();
            // The retreat-rect check runs before the mode logic on every tick, so leaving the rect
            // ends the state at any step.
            if ( !info.aiGraph.isTargetInRetreatRect( info ) ) {
                info.aiGraph.start( endAIName, info );
            }
            else {
                if ( mode == MODE.PRE_MOVE ) {
                    if ( isPreMoveEnd( info ) ) {
                        mode = MODE.MOVE;
                        onToMove( info );
                    }

                }
                else if ( this.mode == MODE.MOVE ) {
                    if ( info.targetObj != null ) {
                        info.selfObj.faceTo( info.targetObj );
                    }
                }
            }
        }
    }
}
