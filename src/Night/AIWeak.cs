/*
 * On start, plays the hurt act only when the base hurtCounter is nonzero, so a zero count plays no
 * hurt act; counting and ending are left to the base class.
 */
using Talribex.Time;

namespace Night
{
	//--------------------------------------
	//虛弱
	
	public class AIWeak : Talribex.AI.AIWeak
	{
		private string hurtActName = "";

		public AIWeak(string _hurtActName, int hurtCount, string endAIName)
			: base(hurtCount, endAIName)
		{
			hurtActName = _hurtActName;
			name = "虛弱";
		}

		override public void onStart(Talribex.AI.AIData info)
		{
			base.onStart(info);
			if (info.selfObj is StageActObj)
			{
				StageActObj obj = (StageActObj)info.selfObj;
				if (hurtCounter != 0)
				{
					obj.actSys.startAct(hurtActName);
				}
			}
		}
	}
}
