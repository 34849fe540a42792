/*
 * Sets up an enemy that can heal itself. Its actions raise notifications, and afterWork turns each
 * "治癒" notification into a call to beginHeal. YellowBelieverAI adds an HP check on which boxes its
 * chase work may use.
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
    public class YellowBeliever : StageActObj
    {
		//--------------------------------------------
        static int[] vBlockObjID = {
							SID.MINION_A, 
							SID.HERO,
							SID.HEAVY_KNIGHT
						  };

		//--------------------------------------------
		public YellowBeliever()
		{
			this.defZ = 0.5f;
			this.filePathName = "Character/YellowBeliever";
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

			addAIGraph(new YellowBelieverAI(this));

			this.queryLifeBar();
		}

		//--------------------------------------------
        public void beginHeal()
        {
			// Undead units get no heal.
			if (unitAttr.bUnDead)
			{
				return;
			}
			EffectMan.AddEffectInternal("Effect/Hero/Heal", 3, 3, pos, -2, EffectInfo.FLIP.NULL);
			// After the heal effect spawns at the current position, HP is raised through addRate
			// with 0.5.
			unitAttr.HP.addRate(0.5f);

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
			// Drains the whole notify queue every frame; notifications other than "治癒" are popped
			// and ignored.
			AE_Notify notify = actSys.popNotify();
			while (notify != null)
			{
				// Several heal notifications in one frame heal several times.
				if (notify.info == "治癒")
				{
					beginHeal();
				}
				notify = actSys.popNotify();
			}
			// 當角色在靜止時 提供對方脫離
			doSoftBlockX(vBlockObjID, info);
		}
		//--------------------------------------------
    }
}
