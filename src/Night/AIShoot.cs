/*
 * Runs a chain of attack acts on a StageActObj. onStart keeps the first name in vActName.
 * isAttackEnd is then polled and moves to the next name each time the current act changes. The
 * attack ends when the list runs out, or when the base miss check is on and the act that just
 * ended hit nothing.
 */
using Talribex.Time;
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//射擊

	public class AIShoot : Talribex.AI.AIShoot
	{
		int curActNameOffset = 0;

		public string[] vActName = new string[] { "攻擊/第一段" };

		
		public AIShoot(bool bMissStop, string aiNameHurtAtEnd, string _endAIName, string[] _vActName)
			: base(bMissStop, aiNameHurtAtEnd)
		{
			vActName = _vActName;
			endAIName = _endAIName;
			name = "射擊";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			if (info.selfObj is StageActObj)
			{
				StageActObj obj = (StageActObj)info.selfObj;

				obj.actSys.keepAct(vActName[0]);
				curActNameOffset = 0;
				obj.bThisActHitTarget = false;
			}
		}

		override public bool isAttackEnd(AIData info)
		{
			if (curActNameOffset >= vActName.Length)
			{
				return true;
			}
			if (info.selfObj is StageActObj)
			{
				StageActObj obj = (StageActObj)info.selfObj;
				// A change of act name counts as the expected act finishing. For example, with
				// {"A","B"}, leaving "A" moves the offset to 1 and keeps "B". Leaving "B" moves
				// the offset to 2, which ends the attack.
				if (obj.actSys.curAct.name != vActName[curActNameOffset])
				{
					curActNameOffset++;
					if (curActNameOffset < vActName.Length)
					{
						if (bCheckMissStop && !obj.bThisActHitTarget)
						{
							return true;
						}
						obj.actSys.keepAct(vActName[curActNameOffset]);
						obj.bThisActHitTarget = false;
					}
					else
					{
						return true;
					}
				}

			}
			return false;
		}
	}

}
