/*
 * Counter-attack reaction: checkFightback counts calls down and returns true once the count runs
 * out, then rolls a new count; the act faces the target on start, scouts when it has none and
 * starts endAIName when isActEnd reports the end.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;

using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIFightBack : AIWork
	{
		protected int counterMin;
		protected int counterMax;
		private int counter;
		public AIFightBack(string _endAIName, int _counterMin, int _counterMax) : base(true)
		{
			counterMin = _counterMin;
			counterMax = _counterMax;
			endAIName = _endAIName;
			counter = UnityEngine.Random.Range(counterMin,counterMax);
		}
		public bool checkFightback() 
		{
			counter --;
			if( counter <= 0 )
			{
				// The int Range excludes counterMax, so min 1 and max 3 refill the count to 1 or
				// 2.
				counter = UnityEngine.Random.Range(counterMin,counterMax);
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
