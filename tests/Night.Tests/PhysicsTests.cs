/*
 * Steps a PhysicObj against a PhysicMan holding static lines and added blocks, one frame at a time
 * through the frame helper. That helper calls preWork, then the optional MoveControl, then adds
 * and clears the frame's push around work. The tests check falling and landing, walls on either
 * side, walking along a slope, and a MoveControl carrying an object there and back.
 */
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.Time;
using Xunit;

namespace Night.Tests
{
    // 物理: PhysicMan 的靜態線群(地板/牆/斜坡)與 PhysicObj 一個 frame 一個 frame 地走, 如 StageObj 的 preWork/work/finalWork.
    public class PhysicsTests
    {
        /// <summary>
        /// Every frame uses this fixed step. The slope test expects 40 frames at 5 per second to
        /// move 4 units, so each such frame moves 0.1.
        /// </summary>
        const float DT = TimeInfo.FIXED_TIME_PASS;

        static PhysicObj makeObj(float x, float y)
        {
            PhysicObj po = new PhysicObj();
            // The object is 1 wide and 2 high. The asserted stops place pos.x at its centre and
            // pos.y at its feet: it halts at 2.5 before a wall at x 3 and rests at y 0 on a floor
            // at 0.
            po.setSize(1, 2);
            po.setPos(x, y);
            return po;
        }

        // 一個 frame: shiftX 是這個 frame 的外力位移(每秒), 如 AI/按鍵加的 extShift
        static void frame(PhysicObj po, PhysicMan pm, float shiftX, MoveControl mc = null)
        {
            po.preWork(new TimeInfo());
            if (mc != null)
            {
                // MoveControl runs before the push is added, so its movement goes into the same
                // work call.
                mc.work(DT, po);
            }
            po.addExtShift(shiftX, 0);
            po.work(DT, pm, true);
            // The push is cleared after work, so a shift lasts only the frame it was given in.
            po.clearExtShift();
        }

        static void frames(int n, PhysicObj po, PhysicMan pm, float shiftX)
        {
            for (int i = 0; i < n; ++i)
            {
                frame(po, pm, shiftX);
            }
        }

        [Fact]
        public void fallsOntoFloorAndStaysThere()
        {
            PhysicMan pm = new PhysicMan();
            pm.addLine(Floor.TYPE.GROUND, new Line(10, 0, -10, 0));
            PhysicObj po = makeObj(0, 5);

            frame(po, pm, 0);
            // After one frame from y 5 with nothing below, the object is already marked falling
            // and has moved down.
            Assert.True(po.bFalling);
            Assert.True(po.pos.y < 5);

            frames(100, po, pm, 0);
            Assert.True(po.bOnGroundOrObj);
            // Landing sets y to the floor line at 0 and zeroes vertical speed; 100 more frames
            // keep it there.
            Assert.Equal(0, po.pos.y, 2);
            Assert.Equal(0, po.speed.y);

            frames(100, po, pm, 0);
            Assert.Equal(0, po.pos.y, 2);

            // 地板之外沒有東西接: 一直掉到底 GROUND_Y
            PhysicObj off = makeObj(20, 5);
            frames(200, off, pm, 0);
            Assert.False(off.bOnGroundOrObj);
            // At x 20 no line lies below, so the object falls all the way to y -20.
            Assert.Equal(-20, off.pos.y);
        }

        [Fact]
        public void wallStopsSidewaysMove()
        {
            PhysicMan pm = new PhysicMan();
            pm.addLine(Floor.TYPE.GROUND, new Line(-10, 0, 10, 0));
            // A vertical line at x 3, added with the same GROUND type, acts as a wall on the
            // right.
            pm.addLine(Floor.TYPE.GROUND, new Line(3, 5, 3, 0));
            PhysicObj po = makeObj(0, 0.5f);
            frames(50, po, pm, 0);

            frames(100, po, pm, 5);
            Assert.True(po.bWallR);
            Assert.False(po.bWallL);
            // The object stops at 2.5, which is wall x 3 minus its half width 0.5.
            Assert.Equal(2.5f, po.pos.x, 2);
            Assert.Equal(0, po.pos.y, 2);

            frames(20, po, pm, -5);
            Assert.False(po.bWall);
            // 20 frames at -5 per second move it 20 * DT * 5 to the left, and leaving the wall
            // clears bWall.
            Assert.Equal(2.5f - 20 * DT * 5, po.pos.x, 2);

            // 外加的方塊(如 MoveBlock): 從右邊走過去被它的左牆擋住
            pm.addExtBlock(new Rect(-6, 4, -4, 0));
            frames(100, po, pm, -5);
            Assert.True(po.bWallL);
            Assert.Equal(-3.5f, po.pos.x, 2);
        }

        [Fact]
        public void walksUpAndDownSlope()
        {
            PhysicMan pm = new PhysicMan();
            pm.addLine(Floor.TYPE.GROUND, new Line(-10, 0, 0, 0));
            // The slope rises 5 over 10, so ground height is half of x: 1 at x 2, 3 at x 6.
            pm.addLine(Floor.TYPE.GROUND, new Line(0, 0, 10, 5));
            PhysicObj po = makeObj(-2, 0.5f);
            frames(50, po, pm, 0);

            frames(40, po, pm, 5); // x: -2 -> 2
            Assert.Equal(2, po.pos.x, 2);
            Assert.Equal(1, po.pos.y, 2);
            Assert.True(po.bOnGroundOrObj);

            frames(40, po, pm, 5); // x: 2 -> 6, 沿坡往上
            Assert.Equal(6, po.pos.x, 2);
            Assert.Equal(3, po.pos.y, 2);

            frames(20, po, pm, -5); // 往下走也貼著坡, 不會飛出去
            // 20 frames back from 6 give x 4 and y 2, still on the slope rather than in the air.
            Assert.Equal(4, po.pos.x, 2);
            Assert.Equal(2, po.pos.y, 2);
            Assert.True(po.bOnGroundOrObj);
        }

        [Fact]
        public void moveControlCarriesObjToTargetAndBack()
        {
            PhysicMan pm = new PhysicMan();
            PhysicObj po = makeObj(0, 0);
            // With gravity off and no lines, only the MoveControl moves the object.
            po.bNoGravity = true;
            MoveControl mc = new MoveControl();
            mc.speed = 10;
            // The path from (0,0) to (3,4) is 5 long; at speed 10 it takes 0.5 s, well within 60
            // frames.
            mc.setFromToAbsPos(new Point(0, 0), new Point(3, 4));
            mc.mode = MoveControl.MODE.FORWARD;

            int justReach = 0;
            for (int i = 0; i < 60; ++i)
            {
                frame(po, pm, 0, mc);
                if (mc.bJustReach)
                {
                    justReach++;
                }
            }
            // bJustReach must be true in exactly one frame; bReach then stays true.
            Assert.Equal(1, justReach);
            Assert.True(mc.bReach);
            Assert.Equal(3, po.pos.x, 3);
            Assert.Equal(4, po.pos.y, 3);

            // 位置相對於 baseOffset 時, 往回走到 from + baseOffset
            mc.setFromToRelativeDefPos(new Point(0, 0), new Point(3, 4));
            mc.baseOffset = new Point(1, 1);
            // With relative positions and a base offset of (1,1), moving backward ends at from +
            // baseOffset, which is (1,1).
            mc.mode = MoveControl.MODE.BACKWARD;
            for (int i = 0; i < 60; ++i)
            {
                frame(po, pm, 0, mc);
            }
            Assert.True(mc.bReach);
            Assert.Equal(1, po.pos.x, 3);
            Assert.Equal(1, po.pos.y, 3);
        }
    }
}
