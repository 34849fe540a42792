/*
 * Holds the body still after a parry, with AI movement control off, until a rest clock in the 0.5
 * to 1.0 range ends, then hands off to endAIName.
 */
using Talribex.Geometry;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI {
    public class AIParry : AIWork {
        /// <summary>
        /// Restarted on every onStart, so each parry gets a fresh rest.
        /// </summary>
        private RangeClock restTimer = new RangeClock( 0.5f, 1.0f );
        public AIParry( string _endAIName )
            : base( true ) {
            endAIName = _endAIName;
        }

        public override void findAniBox( GameObject goBase ) {
        }

        public override void onStart( AIData info ) {
            restTimer.restart();
            info.selfObj.bAIControlMove = false;
        }

        public override void work( AIData info ) {

            restTimer.work( info.timeInfo.timePass );
            if ( restTimer.bEnd ) {
                info.aiGraph.start( endAIName, info );
            }
        }
    }
}
