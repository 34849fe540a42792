/*
 * Builds the sting bug's AI graph. Unless _bReadFile is set, it clears the queue and adds an
 * air-shoot work that uses the given callback, followed by an air trace.
 */
using Talribex.SideScroller;
using UnityEngine;
using Talribex.AI;
using Talribex.Geometry;
using Talribex.Effect;

namespace Night
{
    class StingBugAI : AIGraph
    {
        public StingBugAI(AIAirShoot.FN_OnShoot fnOnShoot)
            : base(SID.STING_BUG)
        {
            setTargetInfo(AIGraph.vTargetOfMonster, TARGET.FIRST, 3f);

            if (_bReadFile)
                return;

            // 初始化的Queue
            clearAI();
            addAIWork(new AIAirShoot(fnOnShoot, 3, 0f, 0.3f, 2.5f));
            addAIWork(new AIAirTrace(null));
        }
    }; //StingBugAI end
} // end namespace
