/*
 * Drives a jump-down state that only starts in FALL, with an empty per-tick body and a toGround
 * hook. Its checkNeedJumpDown test decides when a monster standing on a platform should drop
 * toward a hero below, using the "jump down" collider.
 */
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using UnityEngine;

namespace Talribex.AI {
    public class AIJumpDown : AIWork {
        protected enum MODE {
            FALL
            , GROUND
        }

        protected MODE mode;
        private BoxCollider2D boxDetectJump;
        public AIJumpDown()
            : base( true ) {

        }

        public override void findAniBox( GameObject goBase ) {
            boxDetectJump = UnityUtility.findComponentR<BoxCollider2D>( goBase, "jump down" );
        }

        public override void onStart( AIData info ) {
            info.selfObj.bAIControlMove = true;
            mode = MODE.FALL;
        }

        /// <summary>
        /// True only if the monster stands on ground, the hero is grounded and overlaps the
        /// jump-down box, and the floor under the monster is a PLATFORM whose line extends past
        /// both edges of the monster. For example, a platform from x 0 to 10 with the monster at
        /// 3..5 passes, but a monster at 9..11 fails.
        /// </summary>
        public bool checkNeedJumpDown( StageObj monster, StageObj hero ) {
            //check down
            if ( monster.hitGroundInfo.bHit ) {
                if ( hero.bOnGroundOrObj ) {
                    if ( hero.rect.isOverlap( new Talribex.Geometry.Rect( boxDetectJump ) ) ) {
                        if ( monster.hitGroundInfo.highFloor.type == Floor.TYPE.PLATFORM ) {
                            if ( monster.hitGroundInfo.highFloor.line.p1.x < monster.rect.left && monster.hitGroundInfo.highFloor.line.p2.x > monster.rect.right ) {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public virtual void toGround( AIData info ) {

        }
        public override void work( AIData info ) {
            if ( mode == MODE.FALL ) {

            }
        }
    }
}
