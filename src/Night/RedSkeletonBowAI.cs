/*
 * Builds the red archer's AI graph. Target rules are always set, but only when _bReadFile is false
 * are the works rebuilt: ground hiding, patrol, hurt, parry, chase, shooting on the "射擊Mid"
 * notify, and death.
 */
using UnityEngine;

using Talribex.AI;
using SID_PARAM = ActiveObjectParam.SID_INFO_PARAM_ENUM;



namespace Night
{
	class RedSkeletonBowAI:AIGraph
	{
		public RedSkeletonBowAI():base(SID.RED_SKELETON_BOW)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);
			// 如果已經讀檔, 就不說明 ai 內容.
			if (_bReadFile)
				return;
			clearAI();


			AIHideGround hide = new AIHideGround( "地面/隱藏", "地面/爬出", "地面追擊");
			
			addAIWork( hide);

			AIGroundPatrol gPatrol = new AIGroundPatrol("地面追擊");
			gPatrol.setRange( 2, 2);
			addAIWork( gPatrol);
			addAIWork( new AIHurt("地面追擊"));
			addAIWork( new AIParry("地面追擊"));

			AIGroundChase chase = new AIGroundChase("射擊", "地面巡邏");
			addAIWork( chase);

			AIShoot shoot = new AIShoot( true, "受傷", "地面追擊", new string[]{"射擊Mid"});
			addAIWork( shoot);

			addAIWork( new AIDeath(null));
	
		}
	}
}
