/*
 * Plays a chain of attack actions one after another. onStart picks a chain and starts its first
 * action. isAttackEnd moves to the next action whenever the current one has been left, and ends
 * after the last one, or, with miss-stop on, after any action that hit nothing.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//攻擊: 依序做完一串攻擊動作

	public class AIAttack : Talribex.AI.AIAttack
	{
		string[] vActName;
		string[][] vActNameChoice;
		string[] curActName;
		int curActNameOffset = 0;

		public AIAttack(bool bMissStop, string aiNameHurtAtEnd, string _endAIName, string[] _vActName)
			: this(bMissStop, aiNameHurtAtEnd, _endAIName, _vActName, null, null)
		{
		}

		// 另外兩串攻擊動作 (可為 null): 每次開始時在不是 null 的幾串之中隨機選一串
		public AIAttack(bool bMissStop, string aiNameHurtAtEnd, string _endAIName, string[] _vActName, string[] _vActNameB, string[] _vActNameC)
			: base(bMissStop, aiNameHurtAtEnd)
		{
			vActName = _vActName;
			vActNameChoice = new string[][] { _vActName, _vActNameB, _vActNameC };
			endAIName = _endAIName;
			name = _vActName[0];
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			curActName = vActName;
			// Each of the three slots is equally likely, and a null slot falls back to vActName:
			// with only chain B given, the main chain is picked two times in three.
			int choice = UnityEngine.Random.Range(0, vActNameChoice.Length);
			if (vActNameChoice[choice] != null)
			{
				curActName = vActNameChoice[choice];
			}
			curActNameOffset = 0;
			StageActObj obj = (StageActObj)info.selfObj;
			if (info.targetObj != null)
			{
				obj.faceTo(info.targetObj);
			}
			obj.actSys.startAct(curActName[0]);
			// Cleared so the miss check sees only this action's hits.
			obj.bThisActHitTarget = false;
		}

		override public bool isAttackEnd(AIData info)
		{
			if (curActNameOffset >= curActName.Length)
			{
				return true;
			}
			StageActObj obj = (StageActObj)info.selfObj;
			if (AIAct.isLeft(info, curActName[curActNameOffset]))
			{
				curActNameOffset++;
				if (curActNameOffset >= curActName.Length)
				{
					return true;
				}
				if (bCheckMissStop && !obj.bThisActHitTarget)
				{
					return true;
				}
				obj.actSys.startAct(curActName[curActNameOffset]);
				obj.bThisActHitTarget = false;
			}
			return false;
		}
	}
}
