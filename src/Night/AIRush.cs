/*
 * Runs a rush as a list of actions in vActName: index 0 is the wind-up, index 1 is the held move,
 * and any later entries follow in order. isAttackEnd advances one entry each time the current
 * action is left, and it returns true only after the last entry ends.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//突進: 預備 -> 移動 (到時間或接近目標) -> 收招

	public class AIRush : Talribex.AI.AIRush
	{
		const int ACT_PRE = 0;
		const int ACT_MOVE = 1;
		string[] vActName;
		int curActOffset;

		public AIRush(string _endAIName, string[] _vActName, float _maxRushTime)
			: base(_maxRushTime)
		{
			endAIName = _endAIName;
			vActName = _vActName;
			name = "突進";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			StageActObj obj = (StageActObj)info.selfObj;
			if (info.targetObj != null)
			{
				obj.faceTo(info.targetObj);
			}
			curActOffset = ACT_PRE;
			obj.actSys.startAct(vActName[ACT_PRE]);
			obj.bThisActHitTarget = false;
		}

		override public bool isAttackEnd(AIData info)
		{
			StageActObj obj = (StageActObj)info.selfObj;
			if (curActOffset == ACT_MOVE)
			{
				obj.actSys.keepAct(vActName[ACT_MOVE]);
				// In the move phase the move action is held on every poll, and this branch never
				// returns true. If bStopIfNear is set and the target is within nearDist on x, it
				// jumps to nearStopActOffset instead.
				if (bStopIfNear && info.targetObj != null && System.Math.Abs(info.targetObj.pos.x - obj.pos.x) < nearDist)
				{
					toAct(obj, nearStopActOffset);
				}
				return false;
			}
			if (!AIAct.isLeft(info, vActName[curActOffset]))
			{
				return false;
			}
			if (curActOffset + 1 >= vActName.Length)
			{
				return true;
			}
			toAct(obj, curActOffset + 1);
			return false;
		}

		override public void onStopRush(AIData info)
		{
			// Jumps straight to the last action; with three names this skips from the move at
			// index 1 to index 2.
			toAct((StageActObj)info.selfObj, vActName.Length - 1);
		}

		void toAct(StageActObj obj, int offset)
		{
			curActOffset = offset;
			obj.actSys.startAct(vActName[offset]);
		}
	}
}
