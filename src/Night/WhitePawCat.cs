/*
 * Sets up the white-paw cat enemy with depth 0.5, the Character/WhitePawCat asset, soft blocking,
 * the hero as attack target, unit stats, overlap groups, its AI graph and a life bar. preWork adds
 * nothing to the base update, and afterWork only adds soft blocking against the listed object
 * types.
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
    public class WhitePawCat : StageActObj
    {
		//--------------------------------------------
        // 這堆物件會被鞋盤穩固
		static int[] vBlockObjID = {
							SID.MINION_A, 
							SID.HERO,
							SID.HEAVY_KNIGHT
						  };

		//--------------------------------------------
		public WhitePawCat()
		{
			this.defZ = 0.5f;
			this.filePathName = "Character/WhitePawCat";
			this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
			this.bUseInput = false;
			this.bNoWriteEditor = false;
			this.bNoAutoRelease = false;

			this.mRecordMode = RecordMode.NORMAL;

			this.selfCollideBit = COLLIDE_FLAG.MONSTER;
			// Collides with every flag except MONSTER and REWARD.
			this.targetCollideBit = ~(COLLIDE_FLAG.MONSTER | COLLIDE_FLAG.REWARD);

			this.attackTargetFlag = AE_Overlap.ATK_FLAG.HERO;

			this.queryUnitAttr(false);

			this.queryActiveOverlapGroup();
			this.queryPassiveOverlap(4);

			// WhitePawCatAI only configures targeting.
			addAIGraph(new WhitePawCatAI());

			this.queryLifeBar();
        }

		//--------------------------------------------
		public override void preWork(StageInfo info)
		{
			base.preWork(info);
			KeyMan pKeyMan = (KeyMan)info.keyMan;
		}
		//--------------------------------------------
		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			// 當角色在靜止時 提供對方脫離
			doSoftBlockX(vBlockObjID, info);
		}
		//--------------------------------------------
    }
}
