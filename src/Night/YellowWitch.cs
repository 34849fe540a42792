/*
 * Sets up a floating witch enemy with no gravity and no collision targets, driven by
 * YellowWitchAI. After each base update it turns toward its AI target unless the current action is
 * one of the four listed names, so those actions keep the direction they started in. It then
 * applies soft blocking.
 */
using UnityEngine;
using Talribex;
using Talribex.IO;
using Talribex.Geometry;
using Talribex.Effect;
using Talribex.Time;

using Talribex.SideScroller;
using Talribex.Editor;
using Talribex.Physic;
using Talribex.ActSystem;



namespace Night
{
	public class YellowWitch : StageActObj
	{
		//--------------------------------------------
		// 這堆物件會被鞋盤穩固
		static int[] vBlockObjID = {
							SID.MINION_A, 
							SID.HERO,
							SID.HEAVY_KNIGHT
						  };


		//--------------------------------------------
		public YellowWitch()
		{
			this.gravityScale = 0;
			this.defZ = 0.5f;
			this.filePathName = "Character/YellowWitch";
			this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
			this.bUseInput = false;
			this.bNoWriteEditor = false;
			this.bNoAutoRelease = false;

			this.mRecordMode = RecordMode.NORMAL;

			this.selfCollideBit = COLLIDE_FLAG.MONSTER;
			// A target mask of 0 collides with no flag.
			this.targetCollideBit = 0;

			this.attackTargetFlag = AE_Overlap.ATK_FLAG.HERO;

			this.queryUnitAttr(false);

			this.queryActiveOverlapGroup();
			this.queryPassiveOverlap(4);

			addAIGraph(new YellowWitchAI());

			this.queryLifeBar();
		}

			
		//--------------------------------------------

		//--------------------------------------------
		public override void preWork(StageInfo info)
		{
			base.preWork(info);
		}
		//--------------------------------------------
		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			// No current action means no facing change.
			if (actSys.curAct != null)
		{
			string[] attackName = { "雷電", "雷霆風暴", "傳送", "死亡" };
			// faceTo uses aiData.targetObj, which YellowWitchAI fills with the main object when it
			// is empty.
			if(actSys.curAct.checkName(attackName)==false)
				faceTo(aiData.targetObj);
		}

			// 當角色在靜止時 提供對方脫離
			doSoftBlockX(vBlockObjID, info);
		}
		//--------------------------------------------
    }
}
