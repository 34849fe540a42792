using Talribex.AI;

namespace Night
{
	// 蟾蜍肚子裡的身體: 不移動, 招式由 AI 表給
	class ToadBodyAI : AIGraph
	{
		public ToadBodyAI() : base(SID.TOAD_BODY)
		{
			bRetreatIfBossFight = false;
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);
		}
	}
}
