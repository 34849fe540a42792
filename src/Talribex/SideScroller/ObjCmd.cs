/*
 * CmdAni finishes inside start, so it needs no frame of work. CmdWait restarts its clock in start
 * and ends once the time added through work reaches its length.
 */
using Talribex.Time;

namespace Talribex.SideScroller
{
	// StageObj 的指令佇列: 依序 start, 每個frame work, 結束後換下一個
	public abstract class ObjCmd
	{
		public abstract void start(StageObj so);
		public abstract void work(StageObj so, TimeInfo timeInfo);
		public abstract bool isEnd();
	}

	// 換動作, 換完就結束
	class CmdAni : ObjCmd
	{
		public string aniName;
		private bool bEnd;

		public CmdAni(string _aniName)
		{
			aniName = _aniName;
		}

		public override bool isEnd()
		{
			return bEnd;
		}

		public override void start(StageObj so)
		{
			so.onSetAni(aniName, 1.0f, 0, true, false, false);
			bEnd = true;
		}

		public override void work(StageObj so, TimeInfo timeInfo)
		{
		}
	}

	// 等待一段時間
	class CmdWait : ObjCmd
	{
		private Clock clock;

		public CmdWait(float time)
		{
			clock = new Clock(time);
		}

		public override bool isEnd()
		{
			return clock.bEnd;
		}

		public override void start(StageObj so)
		{
			// Restarting means a reused command waits its full time again.
			clock.restart();
		}

		public override void work(StageObj so, TimeInfo timeInfo)
		{
			clock.work(timeInfo.timePass);
		}
	}
}
