/*
 * Builds the egg's AI graph aimed at monster targets: a patrol with 3–6 second waits, a chase,
 * hurt and death work; the built-in graph is skipped when _bReadFile is set.
 */
using Talribex.SideScroller;
using Talribex.AI;
using Talribex.Physic;
using Talribex.Time;

namespace Night
{

class MaggotEggAI : AIGraph
{
	public MaggotEggAI()
		: base(SID.MAGGOT_EGG)
	{
		setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3);

		if (_bReadFile) {
			return;
		}
		
		clearAI();

		// 地面移動
		{
			AIGroundPatrol aiWork = new AIGroundPatrol("地面追擊");
			aiWork.setWaitTime(3, 6);
			addAIWork(aiWork);
		}
		// 地面追擊
		{
			AIGroundChase2 aiWork = new AIGroundChase2(false);
			addAIWork(aiWork);
		}
		// 受傷
		{
			AIHurt aiWork = new AIHurt("地面追擊");
			addAIWork(aiWork);
		}
		// 死亡
		{
			AIDeath aiWork = new AIDeath(null);
			addAIWork(aiWork);
		}
	}
}

} // namespace Night
