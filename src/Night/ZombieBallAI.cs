/*
 * Zombie ball AI: sets targeting, then keeps works read from file, or starts with every work
 * cleared.
 */
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.Geometry;

namespace Night
{
    class ZombieBallAI : AIGraph
    {
        public ZombieBallAI()
			: base(SID.ZOMBIE_BALL)
        {
			setTargetInfo(vTargetOfMonster, Talribex.AI.AIGraph.TARGET.FIRST, 3f);
			
			if (_bReadFile == true)
			{
				return;
			}
			clearAI();
        }

        
    }
}
