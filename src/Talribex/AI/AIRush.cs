/*
 * Runs a rush attack that ends either when the subclass reports the attack finished or when
 * rushClock reaches the maximum rush time. Either way it then rests on restClock before handing
 * off to endAIName. Losing the target hands off at once from any mode.
 */
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI {
    public abstract class AIRush : AIWork {
        public delegate void FN_BEGIN_REST();
        protected enum MODE {
            ATTACK
            , REST
        }

        protected MODE mode;
        /// <summary>
        /// The rest lasts a value from the 1.0 to 1.5 range each time it is restarted.
        /// </summary>
        private RangeClock restClock = new RangeClock( 1.0f, 1.5f );
        protected Clock rushClock;

        protected bool bStopIfNear = false;
        protected float nearDist;
        protected int nearStopActOffset;
        public FN_BEGIN_REST fnBeginRest;

        public abstract bool isAttackEnd( AIData info );
        public abstract void onStopRush( AIData info );

        protected AIRush( float _maxRushTime )
            : base( true ) {
            this.rushClock = new Clock( _maxRushTime );
        }

        /// <summary>
        /// Stores the near-stop distance and act offset and switches bStopIfNear on for subclasses.
        /// </summary>
        public void setStopIfNear( float _nearDist,int _nearStopActOffset ) {
            nearStopActOffset = _nearStopActOffset;
            this.bStopIfNear = true;
            this.nearDist = _nearDist;
        }

        public override void findAniBox( GameObject goBase ) {
        }

        public override void onStart( AIData info ) {
            mode = MODE.ATTACK;
            this.rushClock.restart();
        }

        public override void work( AIData info ) {
            if ( info.targetObj == null ) {
                info.aiGraph.start( endAIName, info );
            }
            else {
                if ( mode == MODE.ATTACK ) {
                    rushClock.work( info.timeInfo.timePass );
                    // On timeout the subclass stops the rush through onStopRush, and the tick
                    // returns before isAttackEnd is checked, so fnBeginRest is not called on this
                    // path.
                    if ( this.rushClock.bEnd ) {
                        this.rushClock.restart();
                        this.onStopRush( info );
                        this.mode = MODE.REST;
                        this.restClock.restart();
                        return;
                    }
                    if ( this.isAttackEnd( info ) ) {
                        this.mode = MODE.REST;
                        this.restClock.restart();
                        // Called only when the attack ends normally.
                        if(this.fnBeginRest!=null) {
                            this.fnBeginRest();
                        }
                    }
                }
                else if ( mode == MODE.REST ) {
                    this.restClock.work( info.timeInfo.timePass );
                    if ( this.restClock.bEnd ) {
                        info.aiGraph.start( this.endAIName, info );
                    }
                }
            }
        }
    }
}
