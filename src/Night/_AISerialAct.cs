/*
 * Starts initActName and clears the hit flag. The serial act counts as finished once the current
 * act's name no longer contains checkActName as a substring. An actor that is not a StageActObj
 * never finishes through this check.
 */
using System;
using Talribex.Time;
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//連續動作

	public class _AISerialAct : Talribex.AI.AISerialAct
	{
		string initActName;
		string checkActName;
		
		public _AISerialAct(string _endAIName, string _initActName, string _checkActName)
		{
			initActName = _initActName;
			checkActName = _checkActName;
			endAIName = _endAIName;
			name = "連續動作";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			if (info.selfObj is StageActObj)
			{
				StageActObj obj = (StageActObj)info.selfObj;

				obj.actSys.startAct(initActName);
				obj.bThisActHitTarget = false;
			}
		}

		override public bool isActEnd(AIData info)
		{
			// Substring match: with checkActName "X", acts named "X/1" and "X/2" keep it running,
			// while "Y" ends it.
			if (info.selfObj is StageActObj)
				return ((StageActObj)info.selfObj).actSys.curAct.name.IndexOf(checkActName) < 0;
			else
				return false;
		}
	}

}
