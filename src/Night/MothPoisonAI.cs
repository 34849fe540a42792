using Talribex.AI;

namespace Night
{
	// 毒蛾的 AI: 空中追擊, 衝撞, 撤退 (沒有 AI 表時)
	class MothPoisonAI : AIGraph
	{
		public MothPoisonAI() : base(SID.MOTH_POISON)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);

			// 如果已經讀檔, 就不說明 ai 內容.
			if (_bReadFile)
			{
				return;
			}
			clearAI();
			addAIWork(new AIAirChase("空中衝撞"));
			addAIWork(new AIAirRush("攻擊", "空中追擊", "空中撤退"));
			addAIWork(new AIAirRetreat("空中追擊"));
			addAIWork(new AIHurt("空中追擊"));
			addAIWork(new AIDeath("死亡"));
		}
	}
}
