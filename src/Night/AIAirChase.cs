/*
 * Drives an airborne chase. On start it zeroes gravity and picks a random vertical offset. Only
 * when it is the graph's current work does it also reset speed, enable AI-controlled movement and
 * keep the flying action. While waiting near the target, it shifts toward the target's centre plus
 * that offset at the current speed, and each work tick raises that speed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Talribex.AI;
using Talribex.Geometry;
using RPGCore;

namespace Night
{
	/// <summary>
	/// 在空中的追擊流程
	/// </summary>
	public partial class AIAirChase: Talribex.AI.AIAirChase
	{
		private const float MAX_SPEED = 10f;
		private static string[] vChaseActName = { "飛行" };
		private static string[] vStandActName = { "飛行" };

		private float speed;
		private float targetY;

		public AIAirChase(string aiAttack): base(aiAttack)
		{
			name = "空中追擊";
		}

		public override void onStart(AIData info)
		{
			base.onStart(info);

			// The integer overload of Random.Range excludes its maximum, so the offset is a whole
			// number from -3 to 2.
			targetY = UnityEngine.Random.Range(-3, 3);

			info.selfObj.gravityScale = 0;

			if(info.aiGraph.getCurAIWork() != this)
			{
				//这个AIWork不是当前的 不进行操作
				return;
			}

			//清零
			speed = 0;

			//打开ai推动模式
			info.selfObj.bAIControlMove = true;

			if (info.selfObj is StageActObj)
			{
				StageActObj sao = info.selfObj as StageActObj;

				if (mode == RPGCore.EnumAIAttackMode.chase)
				{
					sao.actSys.keepAct(vChaseActName);
				}
				else
				{
					sao.actSys.keepAct(vStandActName);
				}
			}
		}

		public override void onToWaitAttack(AIData info)
		{
			if (info.selfObj is StageActObj)
			{
				StageActObj sao = info.selfObj as StageActObj;
				sao.actSys.keepAct(vStandActName);
			}
		}

		public override void onWaitNear(AIData info, bool bNear)
		{
			if (info.selfObj is StageActObj)
			{
				StageActObj sao = info.selfObj as StageActObj;

				if (info.targetObj != null)
				{
					Point targetPos = info.targetObj.centerPos;
					targetPos.y += targetY;
                    info.selfObj.addExtShift(targetPos, speed);
				}

				if (bNear)
				{
					sao.actSys.keepAct(vStandActName);
				}
				else
				{
					sao.actSys.keepAct(vChaseActName);
				}
			}
		}

		public override void work(AIData info)
		{
			base.work(info);

			// Speed grows by 2 per unit of timePass and stops at MAX_SPEED. With a timePass of 0.5
			// per tick, it reaches 10 after ten ticks.
			speed += info.timeInfo.timePass * 2;
			if (speed > MAX_SPEED)
			{
				speed = MAX_SPEED;
			}
		}
	}
}
