/*
 * Faces the target and hands each shot to the owner's callback along with the shot count; the
 * timing comes from the counts and delays given to the base class.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//空中射擊: 目標在射擊框內時, 一輪射幾發, 由擁有者的函式射出

	public class AIAirShoot : Talribex.AI.AIAirShoot
	{
		public delegate void FN_OnShoot(StageObj targetSO, int curShoot, int maxShoot);
		FN_OnShoot fnOnShoot;

		public AIAirShoot(FN_OnShoot _fnOnShoot, int _maxShoot, float initDelay, float eachDelay, float roundTime)
			: base(_maxShoot, initDelay, eachDelay, roundTime)
		{
			fnOnShoot = _fnOnShoot;
			name = "空中射擊";
		}

		override public void onShoot(AIData info)
		{
			info.selfObj.faceTo(info.targetObj);
			if (fnOnShoot != null)
			{
				fnOnShoot((StageObj)info.targetObj, curShoot, maxShoot);
			}
		}
	}
}
