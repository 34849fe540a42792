/*
 * Tracks one key across frames. work takes this frame's raw state, keeps the previous one, and
 * counts consecutive held frames, so bPress and bRelease are true only on the frame where the
 * state changes.
 */
namespace Talribex.Input
{
	// 一個鍵的狀態: 按住(DOWN), 放開(UP), 剛按下(PRESS), 剛放開(RELEASE)
	public class KeyState
	{
		public static string[] vKSName = new string[4];

		protected bool mbDown;
		protected bool mbPreDown;
		protected bool bWaitUp;
		protected int triggerTime;

		public bool bDown { get { return mbDown; } }
		public bool bPress { get { return mbDown && !mbPreDown; } }
		public bool bRelease { get { return !mbDown && mbPreDown; } }

		public bool check(KS ks)
		{
			switch (ks)
			{
				case KS.DOWN: return mbDown;
				case KS.UP: return !mbDown;
				case KS.PRESS: return bPress;
				case KS.RELEASE: return bRelease;
			}
			return false;
		}

		public void work(bool bKeyDown)
		{
			mbPreDown = mbDown;
			// After setWaitUp or clear(true), a key held from before is ignored until it is seen
			// up once. For example, the inputs held, held, up, down give a press only on the
			// fourth call.
			if (bWaitUp)
			{
				// 等放開後才再接受
				if (bKeyDown)
				{
					mbDown = false;
					mbPreDown = false;
					return;
				}
				bWaitUp = false;
			}
			mbDown = bKeyDown;
			if (mbDown)
				triggerTime++;
			else
				triggerTime = 0;
		}

		public int getTriggerTime() { return triggerTime; }

		public void setWaitUp()
		{
			bWaitUp = true;
			mbDown = false;
			mbPreDown = false;
			triggerTime = 0;
		}

		public void clear(bool bWaitKeyUp)
		{
			mbDown = false;
			mbPreDown = false;
			triggerTime = 0;
			bWaitUp = bWaitKeyUp;
		}
	}
}
