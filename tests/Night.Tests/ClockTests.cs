/*
 * Drives the two timers of Talribex.Time with explicit time steps through work and reads back
 * their flags and progress after each step. Clock counts cur upward against max. RangeClock draws
 * a random length and counts down from it.
 */
using Talribex.Time;
using Xunit;

namespace Night.Tests
{
    // 計時器: Clock 往上數到 max, RangeClock 從 min~max 之間隨機的長度往下數; bEndNow 只在結束的那一個 frame 成立.
    public class ClockTests
    {
        [Fact]
        public void clockEndsOnceAndRateStopsAtOne()
        {
            // With max 1, work(0.5) leaves cur at 0.5, so rate is 0.5 and the clock has not ended.
            Clock c = new Clock(1);
            c.work(0.5f);
            Assert.False(c.bEnd);
            Assert.Equal(0.5f, c.rate);

            // 0.5 + 0.75 overshoots max, so rate is clamped to 1 and bEndNow is raised for this
            // one step only.
            c.work(0.75f);
            Assert.True(c.bEnd);
            Assert.True(c.bEndNow);
            Assert.Equal(1f, c.rate);

            c.work(0.25f);
            Assert.True(c.bEnd);
            Assert.False(c.bEndNow);

            // 改 max 時依目前時間重判是否結束
            c.setMax(2);
            // These asserts hold only if cur kept counting past max: 0.5 + 0.75 + 0.25 = 1.5,
            // which is below 2 but reaches 1.5.
            Assert.False(c.bEnd);
            c.setMax(1.5f);
            Assert.True(c.bEnd);

            c.restart();
            Assert.False(c.bEnd);
            Assert.Equal(0f, c.cur);
        }

        [Fact]
        public void rangeClockCountsDownWithinRange()
        {
            RangeClock rc = new RangeClock(0.5f, 1f);
            // The drawn length lands in [0.5, 1], and no time has passed yet, so curRateUp is 0.
            Assert.InRange(rc.cur, 0.5f, 1f);
            Assert.Equal(0f, rc.curRateUp);

            float len = rc.cur;
            rc.work(0.25f);
            // curRateUp is the spent fraction of the drawn length; for example, a length of 0.8
            // after 0.25 gives 0.3125.
            Assert.Equal(0.25f / len, rc.curRateUp, 4);
            Assert.False(rc.bEnd);

            rc.work(1f);
            Assert.True(rc.bEnd);
            Assert.True(rc.bEndNow);
            rc.work(0.25f);
            // The countdown stops at 0 instead of going negative.
            Assert.Equal(0f, rc.cur);
            Assert.False(rc.bEndNow);
        }
    }
}
