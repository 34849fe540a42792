/*
 * Builds the death bat's AI graph with the same works as RedBatAI. Target rules are always set,
 * but the work list is cleared and rebuilt only when _bReadFile is false, covering hiding in the
 * air, chase, rush, hurt, retreat and death.
 */
using UnityEngine;

using Talribex.AI;
using SID_PARAM = ActiveObjectParam.SID_INFO_PARAM_ENUM;
using Talribex.ActSystem;


namespace Night
{
    class RedDeathBatAI:AIGraph
    {
        public RedDeathBatAI():base(SID.RED_DEATH_BAT)
        {
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);

			// 如果已經讀檔, 就不說明 ai 內容.
			if (_bReadFile)
				return;
			clearAI();
			
			AIHideAir hideAir = new AIHideAir( "休息", "落下", "空中追擊");
			addAIWork( hideAir);

			AIAirChase chase = new AIAirChase("空中衝撞");			
			addAIWork( chase);

			AIAirRush airRush = new AIAirRush("攻擊", "空中追擊", "空中撤退");
			addAIWork( airRush);

			AIHurt airHurt = new AIHurt("空中追擊");
			addAIWork( airHurt);

			AIAirRetreat airRetreat = new AIAirRetreat("空中追擊");
			addAIWork( airRetreat);

			AIDeath death = new AIDeath("死亡");
			addAIWork(death);
        }
    }
}
