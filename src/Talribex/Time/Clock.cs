/*
 * Countdown and count-up timers that advance by the elapsed time passed in, plus a per-frame
 * manager for frame time, timed slow motion and an FPS estimate. RangeClock counts down from a
 * duration drawn between min and max. Clock counts up to a fixed maximum. MultiRangeClock reuses
 * one RangeClock to fire a fixed number of times. TimeInfo reads Unity's frame delta and drives
 * UnityEngine.Time.timeScale. Each timer's end flags change only through its work method, and the
 * "EndNow" flags are true only on the call where the end is first reached. Clock and RangeClock
 * serialize through BinWriter/BinReader with a leading zero byte, so read must mirror write field
 * for field.
 */
using System;
using Talribex;
using Talribex.IO;
using Talribex.Editor;
using Talribex.Time;

namespace Talribex.Time
{
	/// <summary>
	/// mCur counts down toward zero. mCurMax keeps the value drawn at restart, so the rate
	/// properties can express progress against it.
	/// </summary>
	public class RangeClock
	{
		private float min;
		private float max;
		private float mCur;
		private float mCurMax;
		public bool bEndNow;

		public float cur { get { return mCur; }}
		/// <summary>
		/// Progress from 0 to 1 as the clock runs down: a drawn start of 4 with 1 left gives 1 -
		/// 1/4 = 0.75. curRateDown is the mirror value, 0.25.
		/// </summary>
		public float curRateUp { get { return 1.0f - mCur/mCurMax; }}
		public float curRateDown { get { return mCur/mCurMax; }}
		public bool bEnd { get { return mCur <= 0; }}
		
		public RangeClock()
		{
		}
		
		/// <summary>
		/// init draws the first duration at once, so a clock built this way is already running.
		/// </summary>
		public RangeClock(float _min, float _max)
		{
			init(_min, _max);
		}

		/// <summary>
		/// Setting a new range also restarts the clock, so the current countdown is replaced by a
		/// fresh draw from the new range.
		/// </summary>
		public void init(float _min, float _max)
		{
			min = _min;
			max = _max;
			restart();
		}

		/// <summary>
		/// bEnd becomes true at once, but bEndNow is raised only by work, and here it is not raised
		/// at all.
		/// </summary>
		public void setEnd()
		{
			mCur = 0.0f;
		}
		
		/// <summary>
		/// mCurMax is reset to the new draw so both rates start again from their end values.
		/// </summary>
		public void restart()
		{
			mCur = UnityEngine.Random.Range(min, max);
			mCurMax = mCur;
		}

		/// <summary>
		/// The crossing step may leave mCur negative, for example 0.3 - 0.5 = -0.2. The next call
		/// clamps it to 0. bEndNow is true only on the call where bEnd turns from false to true.
		/// </summary>
		public void work(float timePass)
		{
			bool prev = bEnd;
			
			if (mCur > 0)
			{
				mCur -= timePass;
			}
			else
				mCur = 0;

			bEndNow = bEnd && (!prev);
		}

		/// <summary>
		/// Writes a zero byte, then min, max and mCur. mCurMax is not written.
		/// </summary>
		public void write(BinWriter io)
		{
			byte v = 0;
			io.write(v);
			io.write(min);
			io.write(max);
			io.write(mCur);
		}

		/// <summary>
		/// mCurMax is not restored, so after a read the rate properties divide by whatever mCurMax
		/// held before.
		/// </summary>
		public void read(BinReader io)
		{
			byte v;
			io.read(out v);
			io.read(out min);
			io.read(out max);
			io.read(out mCur);
		}

		/// <summary>
		/// Edits only min and max. The running countdown uses them at the next restart or init.
		/// </summary>
		public void makeGUI(bool bShowInfo)
		{
			ED_GUI.BeginHorizontal();
			if (bShowInfo)
				ED_GUI.LabelField("時間範圍(min~max)", 120);
			min = ED_GUI.FloatField(min, 80);
			max = ED_GUI.FloatField(max, 80);
			ED_GUI.EndHorizontal();
		}
	}
	
	
	/// <summary>
	/// curTime counts up from 0. mbEnd latches once curTime reaches maxTime. Only set, random,
	/// restart, restartContinue and setMax clear it.
	/// </summary>
	public class Clock
	{
		private float maxTime = 99.0f;
		private float curTime;
		private bool mbEnd;
		private bool mbEndNow;

		public float cur {
			get { return curTime; }
		}

		/// <summary>
		/// Remaining time. This goes negative once curTime passes maxTime.
		/// </summary>
		public float curR {
			get { return maxTime - curTime; }
		}

		public float max {
			get { return maxTime; }
		}

		public bool bEnd {
			get { return mbEnd; }
		}

		public bool bEndNow {
			get { return mbEndNow; }
		}

		public float rateR {
			get { return 1.0f - rate; }
		}
		
		/// <summary>
		/// A fraction clamped to 1: with max 3 and cur 1.5 it returns 0.5, and with cur 4 it
		/// returns 1.
		/// </summary>
		public float rate {
			get {
				if (curTime < maxTime)
				{
					return curTime/maxTime;
				}
				else
					return 1.0f;
			}
		}
		
		public Clock(float _maxTime)
		{
			maxTime = _maxTime;
		}

		/// <summary>
		/// Adds a fraction of the maximum: with max 3, addRate(0.25) adds 0.75. mbEnd is updated
		/// only by the next work or setMax.
		/// </summary>
		public void addRate(float rate)
		{
			curTime += maxTime * rate;
		}
		
		public void addCur(float time)
		{
			curTime += time;
		}
		
		/// <summary>
		/// Re-checks the end flag against the new maximum without touching curTime, so shrinking
		/// max below curTime ends the clock at once.
		/// </summary>
		public void setMax(float _max)
		{
			maxTime = _max;
			if (curTime >= maxTime)
			{
				mbEnd = true;
			}
			else
				mbEnd = false;
		}

		public void set(float _max)
		{
			maxTime = _max;
			curTime = 0.0f;
			mbEnd = false;
		}
		
		public void random(float min, float max)
		{
			maxTime = UnityEngine.Random.Range(min, max);
			curTime = 0.0f;
			mbEnd = false;
		}
		
		public void setEnd()
		{
			curTime = maxTime;
			mbEnd = true;
		}
		
		public void restart()
		{
			mbEnd = false;
			curTime = 0.0f;
		}
		
		/// <summary>
		/// Keeps the overshoot so a repeating timer does not drift: with max 2 and cur 2.3, the
		/// next cycle starts at 0.3.
		/// </summary>
		public void restartContinue()
		{
			mbEnd = false;
			curTime -= maxTime;
		}
		
		/// <summary>
		/// work only ever sets mbEnd. mbEndNow is true only on the call that first reaches maxTime.
		/// </summary>
		public void work(float timePass)
		{
			bool prev = mbEnd;
			curTime += timePass;
			
			if (curTime >= maxTime)
			{
				mbEnd = true;
			}
			
			mbEndNow = !prev && mbEnd;
		}

		/// <summary>
		/// The field order here must match read: a zero byte, then maxTime, curTime and mbEnd.
		/// </summary>
		public void write(BinWriter io)
		{
			byte v = 0;
			io.write(v);
			io.write(maxTime);
			io.write(curTime);
			io.write(mbEnd);
		}

		public void read(BinReader io)
		{
			byte v;
			io.read(out v);
			io.read(out maxTime);
			io.read(out curTime);
			io.read(out mbEnd);
		}
	}

	
	
	
	/// <summary>
	/// Fires up to maxCount times, each after a fresh random wait drawn from the RangeClock's
	/// range.
	/// </summary>
	public class MultiRangeClock
	{
		private RangeClock rangeClock;
		private int leftCount;
		private int maxCount;


		public MultiRangeClock(float timeMin, float timeMax, int count)
		{
			rangeClock = new RangeClock(timeMin, timeMax);
			maxCount = count;
			leftCount = count;
		}

		/// <summary>
		/// Stops further firings until restart. The inner clock is left as it is.
		/// </summary>
		public void setEnd()
		{
			leftCount = 0;
		}

		public void restart()
		{
			rangeClock.restart();
			leftCount = maxCount;
		}

		/// <summary>
		/// Returns true once per elapsed wait and redraws the wait right away. With count 3 it
		/// returns true three times, then false without advancing the inner clock.
		/// </summary>
		public bool work(float timePass)
		{
			if (leftCount <= 0) {
				return false;
			}
			
			rangeClock.work(timePass);
			if (rangeClock.bEnd)
			{
				rangeClock.restart();
				leftCount --;
				return true;
			}
			return false;
		}
	}
	
	
	public class TimeInfo {
		/// <summary>
		/// The baseline time scale restored after a slowdown when bGlobalSlow is set. Otherwise the
		/// baseline is 1.
		/// </summary>
		public static float globalSlowSpeed = 0.5f;
		
		public int fps;
		
		private int beginTick;
		
		private int accuCounter;

		public const float FIXED_TIME_PASS = 0.02f;

		private float mTimePass;
		
		public float timePass { get { return mTimePass; }}


		private float maxSlowTime;

		private float slowTimeLen;

		private float initSlow;

		private float finalSlow;

		/// <summary>
		/// True while a slowdown started by beginSlow still has real time left.
		/// </summary>
		public bool bSlowTime {
			get { return slowTimeLen > 0; }
		}

		private bool bGlobalSlow;

		private const int BIT_ALL_PAUSE = 0x01;

		private BIT bit;

		private bool bDelay;


		/// <summary>
		/// Stored as bit 0x01 of bit.
		/// </summary>
		public bool bAllPause {
			get { return bit.check(BIT_ALL_PAUSE); }
			set { 
				bit.copy(BIT_ALL_PAUSE, value);
			}
		}


		/// <summary>
		/// Cancels any slowdown and restores the baseline scale at once.
		/// </summary>
		public void endSlow()
		{
			slowTimeLen = 0;
			
			if (bGlobalSlow) {
				UnityEngine.Time.timeScale = globalSlowSpeed;
			} else {
				UnityEngine.Time.timeScale = 1.0f;
			}
		}

		/// <summary>
		/// Sets the start speed now. work then blends it toward _endSpeed over timeLen real
		/// seconds. When timeLen is not positive, timeScale is left unchanged and bSlowTime stays
		/// false.
		/// </summary>
		public void beginSlow(float timeLen, float _initSpeed, float _endSpeed)
		{
			maxSlowTime = timeLen;
			initSlow = _initSpeed;
			finalSlow = _endSpeed;

			slowTimeLen = timeLen;

			if (timeLen > 0) {
				UnityEngine.Time.timeScale = initSlow;
			}
		}

		/// <summary>
		/// Counts calls and recomputes fps once the counter passes 100, from the ticks elapsed
		/// since the window began. For example, 2000 ms gives 100/2 + 1 = 51. The window then
		/// restarts at the current tick.
		/// </summary>
		void doFPS()
		{
			int time = Environment.TickCount;//get current number of milli-seconds that have elapsed since the system was started
			
			if (beginTick == 0) {
				beginTick = time;
			}
			
			accuCounter ++;

			if (accuCounter > 100) {
				float timeSpan = ((float)time - beginTick)/1000f;
				fps = (int) (100.0f/timeSpan) + 1;
				
				accuCounter = 0;
				beginTick = time;
			}
		}

		public void reset()
		{
			beginTick = 0;
			accuCounter = 0;
			fps = 0;
			mTimePass = 0.01f;
		}
		
		/// <summary>
		/// timePass takes the scaled deltaTime, so it already reflects the slowdown. The slowdown
		/// itself counts down with unscaledDeltaTime, so its length is in real seconds.
		/// </summary>
		public void work()
		{
			if (bDelay) {
				System.Threading.Thread.Sleep(500);
			}
			
			mTimePass = UnityEngine.Time.deltaTime;
			
			if ( slowTimeLen > 0 )
			{
				slowTimeLen -= UnityEngine.Time.unscaledDeltaTime;
				
				// Linear blend by the elapsed fraction: start 0.2, end 1.0, length 2 and 0.5 left
				// gives 0.2 + 0.8 × 0.75 = 0.8.
				UnityEngine.Time.timeScale = initSlow + (finalSlow - initSlow) * (1.0f - slowTimeLen/maxSlowTime);
				// When the slowdown expires, the blended value is replaced by the baseline in the
				// same frame.
				if ( slowTimeLen <= 0 )
				{
					if (bGlobalSlow) {
						UnityEngine.Time.timeScale = globalSlowSpeed;
					} else {
						UnityEngine.Time.timeScale = 1.0f;
					}
				}
			}

			doFPS();
		}
	};
	
}
