/*
 * AI graph for SID.MICE that only sets its targeting from vTargetOfMonster with TARGET.FIRST and
 * 3.
 */
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    

    class MiceAI : AIGraph
    {
        public MiceAI() : base(SID.MICE)
        {
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
        }
    }
}
