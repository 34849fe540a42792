/*
 * Drives the boss through a chain of sub-behaviours. Each sub-AI is swapped in at the start of
 * work and gets onStart once before its first work call. AIInit goes first, and the sub-AIs call
 * toRandomMode to choose the next move from a fixed pool, never repeating the current one.
 * toWindDir starts a timed push, and doExtShift moves the hero sideways while that push lasts.
 */
using Talribex.AI;
using Talribex.Time;

namespace Night
{
	// 冰女的 AI: 坐著起身後, 每做完一招就隨機換下一招; 起風時把英雄往風向推
	class PrincessAI : AIGraph
	{
		public enum WIND_DIR
		{
			LEFT,
			RIGHT,
		}

		/// <summary>
		/// The hero is pushed at WIND_SPEED units per second for WIND_TIME seconds after each
		/// toWindDir call.
		/// </summary>
		const float WIND_SPEED = 6.0f;
		const float WIND_TIME = 3.0f;

		Princess princess;
		Hero hero;
		PrincessSubAI curSubAI;
		/// <summary>
		/// nextSubAI is a pending switch that the next work call consumes, so a sub-AI can request
		/// a change from inside its own work.
		/// </summary>
		PrincessSubAI nextSubAI;
		PrincessSubAI[] vRandomSubAI;
		WIND_DIR windDir;
		Clock windClock = new Clock(WIND_TIME);

		public PrincessAI(Princess _princess) : base(SID.PRINCESS)
		{
			princess = _princess;
			bRetreatIfBossFight = false;
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
			hero = Game.theOne.curStage.getMainObj() as Hero;

			nextSubAI = new AIInit();
			vRandomSubAI = new PrincessSubAI[]
			{
				new AIStandBreeze(),
				new AIStandStormDir(),
				new AIWalkStormUp(),
				new AIIceWallFront(),
				new AIIceWallDouble(),
				new AIIcePillar(),
				new AIIceSpikeList(),
				new AIIceCube(),
				new AIIceSpear(),
			};
			// The clock starts ended, so there is no push until toWindDir restarts it.
			windClock.setEnd();
		}

		// 換一招: 不連續用同一招
		public void toRandomMode()
		{
			PrincessSubAI sub = curSubAI;
			// This loop rolls again until the pick differs from the current sub-AI. When curSubAI
			// is null, any entry is accepted on the first roll.
			while (sub == curSubAI)
			{
				sub = vRandomSubAI[UnityEngine.Random.Range(0, vRandomSubAI.Length)];
			}
			nextSubAI = sub;
		}

		public void toWindDir(WIND_DIR dir)
		{
			windDir = dir;
			windClock.restart();
		}

		// 起風時推英雄
		public void doExtShift()
		{
			if (windClock.bEnd || hero == null)
			{
				return;
			}
			float timePass = UnityEngine.Time.deltaTime;
			windClock.work(timePass);
			// Each frame the push is WIND_SPEED times the frame time. For example, 6 * 0.016 gives
			// a shift of 0.096 units.
			float dx = WIND_SPEED * timePass;
			hero.addExtShift(windDir == WIND_DIR.LEFT ? -dx : dx, 0);
		}

		public void release()
		{
			windClock.setEnd();
			curSubAI = null;
		}

		public override void work(AIData info)
		{
			if (bStopWork || bCloseAI || !bEnable || hero == null)
			{
				return;
			}
			// The switch happens before work, so the new sub-AI's onStart runs in the same frame
			// as its first work call.
			if (nextSubAI != null)
			{
				curSubAI = nextSubAI;
				nextSubAI = null;
				curSubAI.onStart(hero, princess, this);
			}
			curSubAI.work(hero, princess, this, info);
		}
	}
}
