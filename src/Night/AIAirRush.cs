/*
 * Runs a four-phase air charge. ON_LINE faces the target until onLineClock ends, then fixes the
 * target point and direction and starts the attack action. FIRE waits for fireClock. ATTACK moves
 * along the fixed direction until attackClock ends or the point is within one frame's travel. HIT
 * keeps moving until hitClock ends, then starts the retreat AI, or endAIName when there is none.
 * onBeHitStop jumps straight to the end of HIT.
 */
using Talribex.AI;
using Talribex.Geometry;
using Talribex.Time;

namespace Night
{
	//--------------------------------------
	//空中衝撞: 對準目標 -> 發動 -> 衝向對準的位置 -> 衝過頭後結束

	public class AIAirRush : Talribex.AI.AIAirRush
	{
		public enum MODE
		{
			ON_LINE,
			FIRE,
			ATTACK,
			HIT,
		}

		public MODE mode;
		public float rushSpeed = 12.0f;
		string attackActName;
		string retreatAIName;
		/// <summary>
		/// This unit direction is captured once, at the end of ON_LINE, so the rush does not steer
		/// after that.
		/// </summary>
		Point rushDir;
		Point rushPos;
		Clock onLineClock = new Clock(0.3f);
		Clock fireClock = new Clock(0.2f);
		Clock attackClock = new Clock(1.5f);
		Clock hitClock = new Clock(0.4f);

		public AIAirRush(string _attackActName, string _endAIName, string _retreatAIName)
		{
			attackActName = _attackActName;
			endAIName = _endAIName;
			retreatAIName = _retreatAIName;
			name = "空中衝撞";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			mode = MODE.ON_LINE;
			onLineClock.restart();
			fireClock.restart();
			attackClock.restart();
			hitClock.restart();
			if (info.targetObj != null)
			{
				info.selfObj.faceTo(info.targetObj);
			}
		}

		// 衝撞時被打到或打到目標: 停止衝撞並撤退
		public void onBeHitStop()
		{
			if (mode == MODE.ON_LINE)
			{
				return;
			}
			mode = MODE.HIT;
			// Forcing the clock to its end makes the next HIT frame hand over. ON_LINE is ignored
			// because no rush direction exists yet.
			hitClock.setEnd();
		}

		override public void work(AIData info)
		{
			float timePass = info.timeInfo.timePass;
			switch (mode)
			{
				case MODE.ON_LINE:
					if (info.targetObj == null)
					{
						info.aiGraph.start(endAIName, info);
						return;
					}
					info.selfObj.faceTo(info.targetObj);
					onLineClock.work(timePass);
					if (onLineClock.bEnd)
					{
						rushPos = info.targetObj.centerPos;
						rushDir = new Point(info.selfObj.centerPos, rushPos);
						rushDir.normalize(1);
						((StageActObj)info.selfObj).actSys.startAct(attackActName);
						mode = MODE.FIRE;
					}
					break;
				case MODE.FIRE:
					fireClock.work(timePass);
					if (fireClock.bEnd)
					{
						mode = MODE.ATTACK;
					}
					break;
				case MODE.ATTACK:
					rush(info, timePass);
					attackClock.work(timePass);
					// The rush also stops when the point is closer than one frame's move: at speed
					// 12 and 0.02 s per frame, that is within 0.24.
					if (attackClock.bEnd || info.selfObj.centerPos.getDistance(rushPos) < rushSpeed * timePass)
					{
						mode = MODE.HIT;
					}
					break;
				case MODE.HIT:
					rush(info, timePass);
					hitClock.work(timePass);
					if (hitClock.bEnd)
					{
						info.aiGraph.start(retreatAIName != null ? retreatAIName : endAIName, info);
					}
					break;
			}
		}

		void rush(AIData info, float timePass)
		{
			info.selfObj.addExtShift(rushDir.x * rushSpeed, rushDir.y * rushSpeed);
		}
	}
}
