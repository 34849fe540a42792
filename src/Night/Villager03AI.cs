/*
 * Defines the villager's AI graph.
 */
using Talribex.AI;


namespace Night
{
	class Villager03AI : AIGraph
	{
		public Villager03AI()
			: base(SID.VILLAGER_03)
		{
			setTargetInfo(vTargetOfMonster, Talribex.AI.AIGraph.TARGET.FIRST, 3f);

			// Works read from a file are kept; otherwise the built-in patrol, hurt, parry, chase,
			// attack, fall-back and death works below are added.
			if (_bReadFile == true)
			{
				return;
			}
			clearAI();

			addAIWork(new AIGroundPatrol("地面追擊"));
			addAIWork(new AIHurt("地面追擊"));
			addAIWork(new AIParry("地面追擊"));
			addAIWork(new AIGroundChase("攻擊/第一段", "地面巡邏"));
			addAIWork(new AIAttack(true, "受傷", "地面追擊", new string[] { "攻擊/第一段", "攻擊/第二段" }, null, null));
			addAIWork(new AIFallBack("地面追擊"));
			addAIWork(new AIDeath());
		}
	}
}
