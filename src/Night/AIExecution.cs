/*
 * Drives the dizzy and hurt actions around the base class's states. toDizzy and toHurt set the
 * state and start their actions, and work watches the state changes made by base.work to loop the
 * dizzy action or play its end.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//處決: 受傷後暈眩, 暈眩中可被英雄處決

	public class AIExecution : Talribex.AI.AIExecution
	{
		string dizzyStartActName = "暈眩";
		string dizzyLoopActName = "暈眩";
		string dizzyEndActName = "暈眩";
		string hurtActName = "受傷";

		public AIExecution(string _endAIName)
			: base(_endAIName)
		{
			name = "處決";
		}

		public void setActName(string _dizzyStartActName, string _dizzyLoopActName, string _dizzyEndActName, string _hurtActName)
		{
			dizzyStartActName = _dizzyStartActName;
			dizzyLoopActName = _dizzyLoopActName;
			dizzyEndActName = _dizzyEndActName;
			hurtActName = _hurtActName;
		}

		public void toDizzy(StageActObj obj)
		{
			state = STATE.AUTO_DIZZY;
			dizzyTimer.restart();
			obj.actSys.startAct(dizzyStartActName);
		}

		public void toHurt(StageActObj obj)
		{
			state = STATE.HURT;
			obj.actSys.startAct(hurtActName);
		}

		override public void work(AIData info)
		{
			// The state is saved before base.work so that any change it makes this frame can be
			// seen.
			STATE preState = state;
			base.work(info);
			StageActObj obj = info.selfObj as StageActObj;
			if (obj == null)
			{
				return;
			}
			if (preState == STATE.AUTO_DIZZY && state == STATE.DIZZY)
			{
				obj.actSys.keepAct(dizzyLoopActName);
			}
			else if (preState == STATE.DIZZY && info.aiGraph.getCurAIWork() != this)
			{
				// Leaving DIZZY for another AI work plays the dizzy end action.
				obj.actSys.startAct(dizzyEndActName);
			}
		}

		override public bool isHurtEnd(AIData info)
		{
			return AIAct.isLeft(info, hurtActName);
		}

		override public bool isAutoDizzyEnd(AIData info)
		{
			// When the start and loop names are the same, there is no separate start action to
			// wait for.
			return dizzyStartActName == dizzyLoopActName || AIAct.isLeft(info, dizzyStartActName);
		}

	}
}
