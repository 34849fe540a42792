/*
 * Produces a decaying screen-shake displacement: beginShake picks per-level pulse settings and a
 * random direction, work must run each frame with the elapsed time to advance the pulses and
 * refresh shakeDY, and calcShakeOffset turns shakeDY into an x/y offset. One pulse lasts
 * maxShakeTime and repeats shakeCount more times, with its peak falling by shakeDiffY each time.
 * Once the pulses run out, the shake restarts at the same level with a new direction until the
 * total time is spent.
 */
using System;

using System.Xml.Serialization;

using Talribex.Geometry;

namespace Talribex.SideScroller
{
	public class ShakeInfo
	{
		float shakeMaxY = 0.14f;
		float shakeDiffY = 0.03f;
		float shakeTime;
		int shakeCount;
		float maxShakeTime = 0.1f;
		float remainShakeTime = 1.0f;
		public float shakeDY;
		float shakeDir;

		SHAKE curShake;

		public void beginShake(SHAKE shake, float _totalShakeTime)
		{
			if (shake == SHAKE.NULL) return;

			// A request ranked below the running one in the enum order is ignored, while an equal
			// level restarts the shake, which work relies on to repeat it.
			if (shake < curShake) return;


			remainShakeTime = _totalShakeTime;
			shakeDir = Talribex.Math.degreeToRad(UnityEngine.Random.Range(0, 360));

			curShake = shake;

			if (curShake == SHAKE.TINY)
			{
				shakeCount = 1;
				maxShakeTime = 0.06f;
				shakeMaxY = 0.04f;
				shakeDiffY = 0.02f;
			}
			else if (curShake == SHAKE.SMALL)
			{
				shakeCount = 2;
				maxShakeTime = 0.08f;
				shakeMaxY = 0.1f;
				shakeDiffY = 0.02f;
			}
			else if (curShake == SHAKE.MEDIUM)
			{
				shakeCount = 1;
				maxShakeTime = 0.055f;
				shakeMaxY = 0.49f;
				shakeDiffY = 0.09f;
			}
			else if (curShake == SHAKE.LARGE)
			{
				shakeCount = 3;
				maxShakeTime = 0.14f;
				shakeMaxY = 0.29f;
				shakeDiffY = 0.09f;
			}
			else if (curShake == SHAKE.HUGE)
			{
				shakeCount = 3;
				maxShakeTime = 0.14f;
				shakeMaxY = 0.49f;
				shakeDiffY = 0.19f;
			}

			shakeTime = maxShakeTime;
		}

		public Talribex.Geometry.Point calcShakeOffset()
		{
			float fShakeOffset = shakeDY * 0.45f;

			return new Talribex.Geometry.Point(fShakeOffset * UnityEngine.Mathf.Cos(shakeDir), fShakeOffset * UnityEngine.Mathf.Sin(shakeDir));
		}

		public Talribex.Geometry.Point calcShakePos(Talribex.Geometry.Point cameraPos)
		{
			return new Talribex.Geometry.Point(cameraPos.x, cameraPos.y);
		}

		public void work(float timePass)
		{
			remainShakeTime -= timePass;

			if (shakeTime > 0)
			{
				float t1 = Math.zeroSin90R(maxShakeTime - shakeTime, maxShakeTime);
				// The peak factor shrinks as shakeCount falls: for LARGE it is 0.29 + 3*0.09 =
				// 0.56, then 0.47, 0.38 and 0.29, which makes four pulses.
				shakeDY = t1 * t1 * t1 * (shakeMaxY + shakeCount * shakeDiffY);

				shakeTime -= timePass;

				if (shakeTime <= 0 && shakeCount > 0)
				{
					shakeCount--;
					shakeTime = maxShakeTime;
				}
			}
			else
			{
				if (remainShakeTime > 0)
				{
					beginShake(curShake, remainShakeTime);
					return;
				}
				else
				{
					curShake = SHAKE.NULL;
					shakeDY = 0;
				}
			}
		}
	}

} // namespace Talribex.SideScroller
