/*
 * Drives an AIGraph subclass that has no AI table through its works, with one work call per frame.
 * makeStage gives a Stage that has the Dummy type registered and a main camera in place. makeData
 * creates two Dummy objects in that stage, the AI's own at (0, 0) and its target at (5, 0). It
 * ties them, the graph, the stage and a freshly reset TimeInfo into the AIData that every work
 * call reads. Tests that only add and look up works skip the stage.
 */
using Talribex.AI;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // AI 的規則: 沒有 AI 表時由怪物的 AI 自己建立工作; 第一次 work 不動作, 之後從 initAIName (或第一個) 工作開始;
    // 同名的地面追擊依加入的順序挑用; 撤退做完自己的時間後交給 endAIName; 沒有死亡動作的死亡立刻結束.
    public class AITests
    {
        const int SID_DUMMY = 9101;
        /// <summary>
        /// Passed to the AIGraph base so that no table is read; bReadFromTable exposes whether one
        /// was.
        /// </summary>
        const int SID_NO_TABLE = -9101;
        /// <summary>
        /// Stage.typeMan is reached through the type, so it is shared, and the registration is done
        /// once for all tests in the process.
        /// </summary>
        static bool bRegistered;

        /// <summary>
        /// Its per-frame and lifetime hooks all do nothing, so the objects themselves never act
        /// during a test.
        /// </summary>
        class Dummy : Night.StageObj
        {
            public override void preWork(StageInfo info) { }
            public override void work(StageInfo info) { }
            public override void finalWork(StageInfo info) { }
            public override void afterWork(StageInfo info) { }
            public override void checkFarCamera(Talribex.Geometry.Rect cameraFarRect) { }
            public override void onLeaveStage(Stage stage) { }
            public override void release() { }
        }

        class TestAI : AIGraph
        {
            public TestAI() : base(SID_NO_TABLE)
            {
                // Gives this AI the monster target list; the first test checks that it holds
                // SID.HERO and SID.FAKE_HERO.
                setTargetInfo(vTargetOfMonster, TARGET.FIRST);
            }

            public bool bReadFromTable { get { return _bReadFile; } }
        }

        static Stage makeStage()
        {
            if (!bRegistered)
            {
                bRegistered = true;
                Stage.typeMan.registerType(typeof(Dummy), SID_DUMMY, "Dummy");
            }
            // The camera object and its FADE_SPRITE child are built only when Find sees none, so
            // one left by an earlier test is reused rather than doubled.
            if (GameObject.Find("Main Camera") == null)
            {
                GameObject goCam = new GameObject("Main Camera");
                goCam.tag = "MainCamera";
                goCam.AddComponent<Camera>();
                GameObject goFade = new GameObject("FADE_SPRITE");
                goFade.AddComponent<SpriteRenderer>();
                goFade.transform.parent = goCam.transform;
            }
            return new Stage();
        }

        static AIData makeData(Stage stage, AIGraph ai)
        {
            Dummy self = (Dummy)stage.createObj(SID_DUMMY);
            self.setPos(new Point(0, 0));
            Dummy target = (Dummy)stage.createObj(SID_DUMMY);
            target.setPos(new Point(5, 0));

            TimeInfo ti = new TimeInfo();
            ti.reset();

            AIData info = new AIData();
            info.selfObj = self;
            info.aiGraph = ai;
            info.stage = stage;
            info.timeInfo = ti;
            info.targetObj = target;
            return info;
        }

        /// <summary>
        /// Calls ai.work frames times, each call standing for one frame.
        /// </summary>
        static void work(AIGraph ai, AIData info, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                ai.work(info);
            }
        }

        [Fact]
        public void withoutTableTheAIBuildsItsWorks()
        {
            TestAI ai = new TestAI();

            Assert.False(ai.bReadFromTable);
            Assert.Null(ai.getAIWork(AIGraph.GROUND_CHASE2_NAME));
            Assert.Contains(SID.HERO, ai.getCurTargetType());
            Assert.Contains(SID.FAKE_HERO, ai.getCurTargetType());
        }

        [Fact]
        public void firstWorkWaitsThenInitAIStarts()
        {
            Stage stage = makeStage();
            TestAI ai = new TestAI();
            AIDeath death = new AIDeath();
            AIAirRetreat retreat = new AIAirRetreat(death.name);
            ai.addAIWork(death);
            ai.addAIWork(retreat);
            ai.initAIName = retreat.name;
            AIData info = makeData(stage, ai);

            ai.work(info);
            Assert.Null(ai.getCurAIWork());

            // On the second call the graph starts the work named by initAIName, not death, which
            // was added first.
            ai.work(info);
            Assert.Same(retreat, ai.getCurAIWork());
        }

        [Fact]
        public void groundChase2PickedInAddOrder()
        {
            TestAI ai = new TestAI();
            AIGroundChase2 a = new AIGroundChase2(true);
            AIGroundChase2 b = new AIGroundChase2(false);
            ai.addAIWork(new AIDeath());
            ai.addAIWork(a);
            ai.addAIWork(b);

            Assert.Same(a, ai.getAIWork(AIGraph.GROUND_CHASE2_NAME));
            // Indexes count only the ground chase 2 works, in add order, so 1 is b even though b
            // is the third work added; each pick also becomes what getAIWork returns by name.
            Assert.Same(b, ai.useAIGrounrChase2(1));
            Assert.Same(b, ai.getAIWork(AIGraph.GROUND_CHASE2_NAME));
            Assert.Same(a, ai.useAIGrounrChase2(0));
            Assert.Same(a, ai.getAIWork(AIGraph.GROUND_CHASE2_NAME));
            // An index past the last ground chase 2 gives null.
            Assert.Null(ai.useAIGrounrChase2(2));
        }

        [Fact]
        public void retreatHandsOverToEndAIAfterItsTime()
        {
            Stage stage = makeStage();
            TestAI ai = new TestAI();
            AIDeath end = new AIDeath();
            end.name = "空中追擊";
            AIAirRetreat retreat = new AIAirRetreat(end.name);
            ai.addAIWork(retreat);
            ai.addAIWork(end);
            AIData info = makeData(stage, ai);

            // The first call waits and the second starts the retreat, which is the first work
            // added, since no initAIName is set.
            work(ai, info, 2);
            Assert.Same(retreat, ai.getCurAIWork());

            // After 52 calls in all, the retreat's time has not run out.
            work(ai, info, 50);
            Assert.Same(retreat, ai.getCurAIWork());

            // By the 202nd call the retreat has ended and started end, which it finds by name.
            work(ai, info, 150);
            Assert.Same(end, ai.getCurAIWork());
        }

        [Fact]
        public void deathWithoutActEndsAtOnce()
        {
            Stage stage = makeStage();
            TestAI ai = new TestAI();
            AIDeath death = new AIDeath();
            ai.addAIWork(death);
            AIData info = makeData(stage, ai);

            // start makes death current without finishing it; the Dummy has no death act, so
            // death's first own work call ends it.
            ai.start(death.name, info);
            Assert.False(death.bDeathEnd);

            death.work(info);
            Assert.True(death.bDeathEnd);
        }
    }
}
