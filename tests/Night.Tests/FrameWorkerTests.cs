/*
 * Checks the order in which FrameWorker runs queued work by recording each name in a list. Work
 * "a" queues two children on the worker that is running it, and "b" is queued at the root after
 * it. The trace must end as a, a1, a2, b, and the worker must then report NO_WORK.
 */
using System.Collections.Generic;
using Xunit;

namespace Night.Tests
{
    // 分 frame 做的初始化(Game/GameUI 載入): 每次 doWork 做完一件; 一件工作中再加的子工作, 排在它的下一件兄弟工作之前.
    public class FrameWorkerTests
    {
        [Fact]
        public void oneWorkPerFrameChildrenBeforeNextSibling()
        {
            List<string> done = new List<string>();
            FrameWorker root = new FrameWorker();
            root.addWork(delegate ()
            {
                done.Add("a");
                // GetCurWorker, called from inside a running work, returns the worker running it,
                // so a1 and a2 attach there and not at the end of the root queue.
                FrameWorker cur = FrameWorker.GetCurWorker();
                cur.addWork(delegate () { done.Add("a1"); }, "a1");
                cur.addWork(delegate () { done.Add("a2"); }, "a2");
            }, "a");
            root.addWork(delegate () { done.Add("b"); }, "b");

            Assert.Equal(FrameWorker.RESULT.HAS_WORK, root.doWork());
            // After the first doWork, both "a" and its first child "a1" are in the trace.
            Assert.Equal(new[] { "a", "a1" }, done);
            Assert.Equal(FrameWorker.RESULT.HAS_WORK, root.doWork());
            Assert.Equal(new[] { "a", "a1", "a2" }, done);

            int frames = 0;
            // The 10-frame cap stops the loop if doWork never reports NO_WORK.
            while (root.doWork() == FrameWorker.RESULT.HAS_WORK && frames < 10)
            {
                frames++;
            }
            Assert.True(frames < 10);
            Assert.Equal(new[] { "a", "a1", "a2", "b" }, done);
            Assert.Equal(FrameWorker.RESULT.NO_WORK, root.doWork());
            // Calling doWork again after NO_WORK runs nothing a second time.
            Assert.Equal(4, done.Count);
        }
    }
}
