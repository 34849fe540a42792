/*
 * Waits for the subclass's act to report its end, rests for a time from the 1.0 to 1.5 range, and
 * then hands off to endAIName. Losing the target hands off at once in either mode.
 */
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI {
    public abstract class AISerialAct : AIWork {
        protected enum MODE {
            WORK
            , REST
        }

        protected MODE mode;
        private RangeClock restClock = new RangeClock( 1.0f, 1.5f );

        public abstract bool isActEnd( AIData info );

        protected AISerialAct()
            : base( true ) {
        }

        public override void findAniBox( GameObject goBase ) {
        }

        public override void onStart( AIData info ) {
            mode = MODE.WORK;
            // The rest clock is also restarted on entering REST, so the rest always counts from
            // the end of the act.
            this.restClock.restart();
        }

        public override void work( AIData info ) {
            if ( info.targetObj == null ) {
                info.aiGraph.start( this.endAIName, info );
            }
            else {
                if ( mode == MODE.WORK ) {
                    if ( this.isActEnd( info ) ) {
                        this.mode = MODE.REST;
                        this.restClock.restart();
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
