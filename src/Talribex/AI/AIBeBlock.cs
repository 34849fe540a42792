/*
 * Reaction to being blocked, with endAIName set at construction: on start it takes movement away
 * from the AI, and its tick does nothing.
 */
using Talribex.SideScroller;
using Talribex.Time;

using UnityEngine;

namespace Talribex.AI
{
	public class AIBeBlock : AIWork
	{
		public StageObj hurtSelfObj;
		public float shiftX;
		public bool bFaceHurtObj = true;
		/// method
		public AIBeBlock(string _endAIName) : base(true)
		{
			endAIName = _endAIName;
		}
		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart(AIData info)
		{
			info.selfObj.bAIControlMove = false;
		}
		public override void work(AIData info)
		{
		}
	}
}
