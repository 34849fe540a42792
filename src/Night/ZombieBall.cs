/*
 * Sets up an enemy whose afterWork, every frame, lifts its animation by half its height and breaks
 * destructible scenery inside its rectangle grown by 1 on each axis. afterWork also switches the
 * attack flag from NEVER back to HERO once the chase work no longer reports the "被打退" box.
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
using Talribex.AI;
using Rect = Talribex.Geometry.Rect;


namespace Night
{
    public class ZombieBall : StageActObj
    {
		//--------------------------------------------
		public ZombieBall()
		{
			this.defZ = 0.5f;
			this.filePathName = "Character/ZombieBall";
			this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
			this.bUseInput = false;
			this.bNoWriteEditor = false;
			this.bNoAutoRelease = false;

			this.mRecordMode = RecordMode.NORMAL;

			this.selfCollideBit = COLLIDE_FLAG.MONSTER;
			this.targetCollideBit = ~(COLLIDE_FLAG.MONSTER | COLLIDE_FLAG.REWARD);
			

			this.attackTargetFlag = AE_Overlap.ATK_FLAG.HERO;

			this.queryUnitAttr(false);

			this.queryActiveOverlapGroup();
			this.queryPassiveOverlap(4);

            this.queryLifeBar();


			addAIGraph(new ZombieBallAI());
        }

		/// <summary>
		/// Chase work reference read by afterWork; while it is null, the restore check is skipped.
		/// </summary>
		AIGroundChase2 aigc = null;
		//--------------------------------------------
		public void turnBackAttack()
		{
		}
		//--------------------------------------------
		public override void preWork(StageInfo info)
		{
			base.preWork(info);
		}
		//--------------------------------------------
		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			// NEVER turns attacks off; they come back only when "被打退" is no longer the current
			// box.
			if (this.attackTargetFlag == AE_Overlap.ATK_FLAG.NEVER)
			{
				if (aigc != null && aigc.checkCurBoxInfo("被打退") == false)
				{
					
					this.attackTargetFlag = AE_Overlap.ATK_FLAG.HERO;
				}
			}

			{
				//讓他本身有攻擊碰撞 發散波
				aniObj.setExtY(size.y/2);
				Rect r = this.rect;
				// extendSize(1, 1) widens the area passed to breakDestructive beyond the body.
				r.extendSize(1, 1);
				Game.theOne.curStage.layerMan.breakDestructive(r, true);
			}
		}
		//--------------------------------------------
    }
}
