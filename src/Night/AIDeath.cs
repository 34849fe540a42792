using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//死亡

	public class AIDeath : Talribex.AI.AIDeath
	{
		string deathActName;

		public AIDeath()
			: this(null)
		{
		}

		public AIDeath(string _deathActName)
		{
			deathActName = _deathActName;
			name = "死亡";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			StageActObj obj = info.selfObj as StageActObj;
			if (obj != null && deathActName != null && obj.actSys.getAction(deathActName) != null)
			{
				obj.actSys.startAct(deathActName);
			}
		}

		override public void work(AIData info)
		{
			base.work(info);
			if (bDeathEnd)
			{
				return;
			}
			bDeathEnd = deathActName == null || AIAct.isLeft(info, deathActName);
		}
	}
}
