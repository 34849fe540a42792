/*
 * Exercises Stage with a minimal Crate object type. makeStage registers that type once per process
 * and makes sure a Main Camera with a FADE_SPRITE child exists, reusing one left by an earlier
 * test. addCrate creates and places crates. Each test then drives Stage through name, type and
 * rect lookups, deferred creation, deletion during work, and the nearest-object query.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 關卡: 依型別建立的物件可依型別/名稱/範圍找到; 下一個frame才加入的物件在下一次 work 加入並動作;
    // 標記刪除的物件在那次 work 結束時離開關卡; 找最近的只找面向那一邊且在距離內的.
    public class StageTests
    {
        /// <summary>
        /// Type id under which Crate is registered, and by which every test creates and looks up
        /// crates.
        /// </summary>
        const int SID_CRATE = 9001;
        /// <summary>
        /// Guards registerType so that the static Stage.typeMan gets Crate only once, however many
        /// tests build a stage.
        /// </summary>
        static bool bRegistered;

        /// <summary>
        /// Stage object whose hooks do nothing except count work and onLeaveStage calls, so tests
        /// can see when Stage ran each of them.
        /// </summary>
        class Crate : Night.StageObj
        {
            public int workCount;
            public int leaveCount;

            public override void preWork(StageInfo info) { }
            public override void work(StageInfo info) { workCount++; }
            public override void finalWork(StageInfo info) { }
            public override void afterWork(StageInfo info) { }
            public override void checkFarCamera(Talribex.Geometry.Rect cameraFarRect) { }
            public override void onLeaveStage(Stage stage) { leaveCount++; }
            public override void release() { }
        }

        static Stage makeStage()
        {
            if (!bRegistered)
            {
                bRegistered = true;
                Stage.typeMan.registerType(typeof(Crate), SID_CRATE, "Crate");
            }
            // Builds the tagged camera and its child sprite only when none is found, so repeated
            // calls in one run add no duplicates.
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

        static Crate addCrate(Stage stage, string name, float x, float y)
        {
            // createObj builds the object from the registered id; the cast relies on the
            // registration done in makeStage.
            Crate c = (Crate)stage.createObj(SID_CRATE);
            c.name = name;
            c.setPos(new Point(x, y));
            return c;
        }

        [Fact]
        public void createdObjFoundByTypeNameAndRect()
        {
            Stage stage = makeStage();
            Crate a = addCrate(stage, "A", 2, 0);
            Crate b = addCrate(stage, "B", 10, 0);

            // Both crates count at once, unlike objects from createObjNextFrame.
            Assert.Equal(2, stage.getObjCount(SID_CRATE));
            Assert.Same(b, stage.getObjInName("B"));
            Assert.Same(b, stage.getObjInName(SID_CRATE, "B"));
            // Each rect uses the y values 2 and -1 around the crates' y of 0. Its other values
            // bracket A at x 2, then no crate, then B at x 10.
            Assert.Same(a, stage.getObjInRect(new int[] { SID_CRATE }, new Talribex.Geometry.Rect(1, 2, 3, -1)));
            Assert.Null(stage.getObjInRect(new int[] { SID_CRATE }, new Talribex.Geometry.Rect(4, 2, 6, -1)));
            Assert.Single(stage.getObjListInRect(new int[] { SID_CRATE }, new Talribex.Geometry.Rect(9, 2, 11, -1), null));
            // An id with no registered type yields null instead of an object.
            Assert.Null(stage.createObj(-12345));
        }

        [Fact]
        public void nextFrameObjJoinsOnNextWork()
        {
            Stage stage = makeStage();
            TimeInfo ti = new TimeInfo();
            ti.reset();

            Crate c = (Crate)stage.createObjNextFrame(SID_CRATE, new Point(5, 0), false, true);
            Assert.Equal(0, stage.getObjCount(SID_CRATE));
            Assert.True(c.bFaceRight);
            Assert.True(c.bNoWriteEditor);

            // One work both adds the pending crate and runs its work once, so joining happens
            // before objects are worked in that call.
            stage.work(ti);
            Assert.Equal(1, stage.getObjCount(SID_CRATE));
            Assert.Equal(1, c.workCount);
        }

        [Fact]
        public void objMarkedDeleteLeavesAfterWork()
        {
            Stage stage = makeStage();
            TimeInfo ti = new TimeInfo();
            ti.reset();
            Crate a = addCrate(stage, "A", 2, 0);
            Crate b = addCrate(stage, "B", 4, 0);

            // Only the flag is set here; removal and onLeaveStage wait for the next work.
            a.bNeedDelete = true;
            stage.work(ti);

            Assert.Equal(1, a.leaveCount);
            Assert.Equal(0, b.leaveCount);
            Assert.Null(stage.getObjInName("A"));
            Assert.Same(b, stage.getObjInType(SID_CRATE));
        }

        [Fact]
        public void nearestOnFacingSideWithinDistance()
        {
            Stage stage = makeStage();
            addCrate(stage, "left", 2, 0);
            Crate right = addCrate(stage, "right", 8, 0);
            addCrate(stage, "far", 30, 0);

            // From x 5 facing right within distance 10, "right" at x 8 is 3 away and "far" at x 30
            // is 25 away, so "right" is chosen. Facing left, only "left" at x 2 qualifies.
            Assert.Same(right, stage.getNearestObjInType(SID_CRATE, true, new Point(5, 0), 10));
            Assert.Equal("left", stage.getNearestObjInType(SID_CRATE, false, new Point(5, 0), 10).name);
            // From x 9 facing right, the only crate ahead is at x 30. It is 21 away, beyond the
            // limit of 10, so nothing is found.
            Assert.Null(stage.getNearestObjInType(SID_CRATE, true, new Point(9, 0), 10));
        }
    }
}
