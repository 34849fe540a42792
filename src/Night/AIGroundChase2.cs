/*
 * Adds action playback to the base chase. When a box or ext box is entered, its actions start in
 * order, or a single random one for RANDOM_ONE_ACT. work advances through them as each is left,
 * then restarts the box's time, clears both boxes and calls fnEndActBox. With no box active, it
 * keeps a stand or run action while there is a target and no root area.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//地面追擊: 追向目標, 目標進入動作框時做該框的動作

	public class AIGroundChase2 : Talribex.AI.AIGroundChase2
	{
		public delegate void FN_END_ACT_BOX(BoxInfo boxInfo);
		public FN_END_ACT_BOX fnEndActBox;

		static readonly string[] vDefRunActName = { "跑步" };
		static readonly string[] vDefStandActName = { "站立" };
		/// <summary>
		/// The defaults are shared static arrays; setActName replaces the reference and never
		/// changes their contents.
		/// </summary>
		string[] vRunActName = vDefRunActName;
		string[] vStandActName = vDefStandActName;
		string[] curBoxActName;
		int curBoxActOffset;

		public AIGroundChase2(bool _bBreakChaseIfYDiff)
			: base(_bBreakChaseIfYDiff)
		{
			name = AIGraph.GROUND_CHASE2_NAME;
		}

		public void setActName(string[] _vRunActName, string[] _vStandActName)
		{
			vRunActName = _vRunActName;
			vStandActName = _vStandActName;
		}

		public void setDefaultActName()
		{
			setActName(vDefRunActName, vDefStandActName);
		}

		override public void onStartBoxInfo(AIData info, BoxInfo boxInfo)
		{
			curBoxInfo = boxInfo;
			startBoxActs(info, boxInfo);
		}

		override public void onStartExtBoxInfo(AIData info, BoxInfo boxInfo)
		{
			curExtBoxInfo = boxInfo;
			startBoxActs(info, boxInfo);
		}

		override public void keepRootAct(AIData info)
		{
			keepOneOf(info, vStandActName);
		}

		void startBoxActs(AIData info, BoxInfo boxInfo)
		{
			StageActObj obj = (StageActObj)info.selfObj;
			if (boxInfo.mode == BoxInfo.MODE.RANDOM_ONE_ACT)
			{
				// One random action is wrapped as a one-step chain: a box with 3 names gives index
				// 0, 1 or 2.
				curBoxActName = new string[] { boxInfo.vActName[UnityEngine.Random.Range(0, boxInfo.vActName.Length)] };
			}
			else
			{
				curBoxActName = boxInfo.vActName;
			}
			curBoxActOffset = 0;
			obj.actSys.startAct(curBoxActName[0]);
			obj.bThisActHitTarget = false;
		}

		override public void work(AIData info)
		{
			base.work(info);
			// base.work may have switched to another AI, in which case playback stops.
			if (info.aiGraph.getCurAIWork() != this)
			{
				return;
			}

			BoxInfo bi = curBoxInfo != null ? curBoxInfo : curExtBoxInfo;
			if (bi != null)
			{
				bi.extWork(info.timeInfo.timePass);
				if (AIAct.isLeft(info, curBoxActName[curBoxActOffset]))
				{
					curBoxActOffset++;
					if (curBoxActOffset < curBoxActName.Length)
					{
						((StageActObj)info.selfObj).actSys.startAct(curBoxActName[curBoxActOffset]);
					}
					else
					{
						bi.restartTime();
						curBoxInfo = null;
						curExtBoxInfo = null;
						if (fnEndActBox != null)
						{
							fnEndActBox(bi);
						}
					}
				}
				// Returning here keeps the chase actions below from replacing a box's actions.
				return;
			}

			if (info.targetObj == null || info.rootArea != null)
			{
				return;
			}
			if (bNoChase || bPreNear)
			{
				keepOneOf(info, vStandActName);
			}
			else
			{
				keepOneOf(info, vRunActName);
			}
		}

		void keepOneOf(AIData info, string[] vActName)
		{
			StageActObj obj = (StageActObj)info.selfObj;
			// When checkAct fails for the whole list, the first name is kept.
			if (!obj.actSys.checkAct(vActName))
			{
				obj.actSys.keepAct(vActName[0]);
			}
		}
	}
}
