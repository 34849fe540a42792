/*
 * Keeps an airborne enemy hidden until a target is found by the "box detect fall" collider. It
 * then switches to FALL and calls the toFall hook once. FALL and GROUND do nothing per tick here,
 * and toGround is only a hook.
 */
using Talribex.SideScroller;
using Night;
using UnityEngine;

namespace Talribex.AI {
    public class AIHideAir : AIWork {
        protected enum MODE {
            HIDE
            , FALL
            , GROUND
        }
        protected MODE mode;
        private BoxCollider2D boxDetectFall;
        public AIHideAir()
            : base( false ) {

        }

        public override void findAniBox( GameObject goBase ) {
            boxDetectFall = UnityUtility.findComponentR<BoxCollider2D>( goBase, "box detect fall" );
        }

        public override void onStart( AIData info ) {
            info.selfObj.bAIControlMove = true;
            mode = MODE.HIDE;
        }

        public virtual void toFall( AIData info ) {

        }
        public virtual void toGround( AIData info ) {

        }

        public override void work( AIData info ) {
            // Searches again every tick; the result is read through info.targetObj.
            info._findTargetBox( boxDetectFall );
            if ( mode == MODE.HIDE ) {
                if ( info.targetObj != null ) {
                    mode = MODE.FALL;
                    toFall( info );
                }
            }
            else if ( mode == MODE.FALL ) {

            }
        }
    }

}
