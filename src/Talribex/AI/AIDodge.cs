/*
 * Dodge reaction: checkDodge counts calls down and says yes once every few, and the dodge act
 * itself faces the target, scouts when there is none and starts endAIName when the subclass
 * reports isActEnd.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;

using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIDodge : AIWork
	{
		private int counterMin;
		private int counterMax;
		private int dodgeCounter;
		public AIDodge(string _endAIName, int _counterMin, int _counterMax) : base(true)
		{
			counterMin = _counterMin;
			counterMax = _counterMax;
			endAIName = _endAIName;
			// Random.Range with ints excludes the maximum, so min 2 and max 4 make every second or
			// third checkDodge call succeed.
			dodgeCounter = UnityEngine.Random.Range(counterMin,counterMax);
		}
		public bool checkDodge( AIGraph ai )
		{
			dodgeCounter --;
			if( dodgeCounter <= 0 )
			{
				var curAIWork = ai.getCurAIWork();
				if( curAIWork is AIGroundChase2 gc2 )
				{
					// While the current work is an AIGroundChase2 in its box act, the count is not
					// refilled, so the very next call can dodge.
					if( gc2 != null && gc2.isInBoxAct() )
					{
						return false;
					}
				}
				dodgeCounter = UnityEngine.Random.Range(counterMin,counterMax);
				return true;
			}
			return false;
		}
		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart(AIData info)
		{
			info.selfObj.bAIControlMove = true;
			if( info.targetObj != null )
			{	
				info.selfObj.faceTo(info.targetObj);
			}
		}
		public override void work(AIData info)
		{
			if( info.targetObj == null )
			{
				info.scoutTarget();
			}
			if(this.isActEnd(info))
			{
				info.aiGraph.start(endAIName,info);
				return;
			}
		}
		public abstract bool isActEnd( AIData info );
	}
}
