/*
 * Starts the death action if the object has it, and sets bDeathEnd only when the object is outside
 * every name in vDeathActName.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//死亡

	public class AIDeath : Talribex.AI.AIDeath
	{
		public string[] vDeathActName;

		public AIDeath()
			: this(null)
		{
		}

		public AIDeath(string deathActName)
		{
			// A null name falls back to the default death action name.
			vDeathActName = new string[] { deathActName != null ? deathActName : "死亡" };
			name = "死亡";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			StageActObj obj = info.selfObj as StageActObj;
			if (obj != null && vDeathActName != null && obj.actSys.getAction(vDeathActName[0]) != null)
			{
				obj.actSys.startAct(vDeathActName[0]);
			}
		}

		override public void work(AIData info)
		{
			base.work(info);
			if (bDeathEnd || vDeathActName == null)
			{
				bDeathEnd = true;
				return;
			}
			// Once true, the flag stays true, because the early return above keeps it set.
			bDeathEnd = true;
			foreach (string actName in vDeathActName)
			{
				if (!AIAct.isLeft(info, actName))
				{
					bDeathEnd = false;
				}
			}
		}
	}
}
