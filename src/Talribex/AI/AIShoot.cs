/*
 * Runs a shooting attack: it waits for isAttackEnd, rests on a 0 to 0.3 clock, and then hands off
 * to endAIName. On every tick with a target, it first moves to the retreat node if one is set and
 * the target is in the graph's retreat rect. Losing the target hands off to endAIName at once.
 */
using Talribex.Geometry;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI {
    public abstract class AIShoot : AIWork {
        private enum MODE {
            SHOOT
            , REST
        }

        private MODE mode;
        private RangeClock restClock = new RangeClock( 0, 0.3f );
        /// <summary>
        /// bCheckMissStop and aiNameHurtAtEnd are set by the constructor for subclasses.
        /// </summary>
        public bool bCheckMissStop;
        protected string aiNameHurtAtEnd;
        private string aiRetreatName;

        public abstract bool isAttackEnd(AIData info);
        
        protected AIShoot( bool _bMissStop, string _aiNameHurtAtEnd )
            : base( true ) {
            this.bCheckMissStop = _bMissStop;
            this.aiNameHurtAtEnd = _aiNameHurtAtEnd;
        }

        public void setRetreatInfo(string _aiRetreatName) {
            this.aiRetreatName = _aiRetreatName;
        }

        public override void findAniBox( GameObject goBase ) {
        }

        public override void onStart( AIData info ) {
            mode = MODE.SHOOT;
        }

        /// <summary>
        /// Without a retreat name set by setRetreatInfo, retreat is never chosen.
        /// </summary>
        bool isNeedRetreat(AIData info) {
            if ( this.aiRetreatName == null ) return false;
            return info.aiGraph.isTargetInRetreatRect( info );
        }

        public override void work( AIData info ) {
            if ( info.targetObj == null ) {
                info.aiGraph.start( endAIName, info );
            }
            else {
                // Checked before the mode logic, so a retreat can cut off a shot or a rest.
                if(isNeedRetreat(info)) {
                    info.aiGraph.start(this.aiRetreatName,info);
                    return;
                }

                if ( mode == MODE.SHOOT ) {
                    if ( isAttackEnd( info ) ) {
                        mode = MODE.REST;
                        restClock.restart();
                    }
                }
                else if ( mode == MODE.REST ) {
                    // The clock is only restarted on entering REST, so each rest starts fresh.
                    restClock.work( info.timeInfo.timePass );
                    if ( restClock.bEnd ) {
                        info.aiGraph.start( endAIName, info );
                    }
                }
            }
        }
    }
}
