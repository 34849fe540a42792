/*
 * Sets the fishman's AI graph to target the first monster target, with base behaviour only.
 */
using Talribex;
using Talribex.SideScroller;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.AI;

namespace Night
{
    class FreshwaterFishmanAI: AIGraph
    {
        public FreshwaterFishmanAI(): base(SID.FRESH_WATER_FISHMAN)
        {
            setTargetInfo(vTargetOfMonster, TARGET.FIRST);
        }
    }
}
