/*
 * Pins down the Point, Rect and Line behaviour of Talribex.Geometry with small exact numbers that
 * can be checked by hand. Rects are built as (left, top, right, bottom) with y pointing up, and
 * the body helper makes a 2 by 4 box standing on a point. Overlap, touch and containment tests
 * count shared edges and corners. Line tests cover segment intersection, including vertical probes
 * and zero-length probes, plus slope, closeness and resizing.
 */
using Talribex.Geometry;
using Xunit;

namespace Night.Tests
{
    // The rules of Talribex.Geometry that the physics (LineGroup, Floor, Hit*Info, PhysicObj) relies on.
    // y points up: a Rect's top is above its bottom, gravity is negative y.
    public class PointTests
    {
        [Fact]
        public void fromToPointIsTheVectorBetweenThem()
        {
            // The two-point constructor gives to minus from: (4 - 1, 6 - 2) = (3, 4).
            Point d = new Point(new Point(1, 2), new Point(4, 6));
            Assert.Equal(3, d.x);
            Assert.Equal(4, d.y);
        }

        [Fact]
        public void normalizeKeepsDirectionAndSetsLength()
        {
            Point d = new Point(3, 4);
            // (3, 4) has length 5, so scaling it to length 10 doubles it to (6, 8).
            d.normalize(10);
            Assert.Equal(6, d.x, 4);
            Assert.Equal(8, d.y, 4);
        }

        [Fact]
        public void distanceAndShorterGreater()
        {
            Point a = new Point(0, 0);
            Point b = new Point(3, 4);
            Assert.Equal(5, a.getDistance(b), 4);
            // The distance is 5: isShorter holds against 5.1 but not 4.9, and isGreater holds
            // against 4.9.
            Assert.True(a.isShorter(b, 5.1f));
            Assert.False(a.isShorter(b, 4.9f));
            Assert.True(a.isGreater(b, 4.9f));
        }

        [Fact]
        public void moveToStepsTowardTargetThenSnapsOnArrival()
        {
            Point cur = new Point(0, 0);
            Point target = new Point(10, 0);
            // Each call steps 4 toward the target: 0 → 4 → 8. The third step would reach 12, so it
            // snaps to 10 and returns true.
            Assert.False(cur.moveTo(target, 4));
            Assert.Equal(4, cur.x, 4);
            Assert.False(cur.moveTo(target, 4));
            Assert.True(cur.moveTo(target, 4));
            Assert.True(cur.isSame(target));
        }

        [Fact]
        public void setDegreeLenPointsUpAtNinetyDegrees()
        {
            Point d = new Point();
            // With y up, 90 degrees points along +y.
            d.setDegreeLen(90, 2);
            Assert.Equal(0, d.x, 4);
            Assert.Equal(2, d.y, 4);
        }
    }

    public class RectTests
    {
        // a PhysicObj's rect: feet at pos, size 2 x 4
        static Rect body(float x, float y)
        {
            // x ± 1 gives width 2, and the top is y + 4 with the bottom at the feet.
            return new Rect(x - 1, y + 4, x + 1, y);
        }

        [Fact]
        public void overlappingAndTouchingRectsOverlap()
        {
            Assert.True(body(0, 0).isOverlap(body(1.5f, 3)));
            // body(2, 0) spans x 1 to 3 and shares the edge x = 1 with body(0, 0), which counts as
            // overlap. At 2.1 there is a 0.1 gap.
            Assert.True(body(0, 0).isOverlap(body(2, 0)));
            Assert.False(body(0, 0).isOverlap(body(2.1f, 0)));
            // body(0, 4.1) has its bottom at 4.1, above the top edge at 4.
            Assert.False(body(0, 0).isOverlap(body(0, 4.1f)));
        }

        [Fact]
        public void overlapThroughGeometry2DInterface()
        {
            Geometry2D a = body(0, 0);
            Assert.True(a.isOverlap(body(1, 1)));
            Assert.False(a.isOverlap(body(5, 0)));
        }

        [Fact]
        public void containmentIncludesEdges()
        {
            Rect rc = body(0, 0);
            // (1, 4) is the top-right corner, and it counts as touching.
            Assert.True(rc.isTouch(new Point(1, 4)));
            Assert.True(rc.isPointInside(new Point(0, 2)));
            Assert.False(rc.isTouch(new Point(0, -0.1f)));
        }

        [Fact]
        public void lineCrossingRectOverlapsEvenWithBothEndsOutside()
        {
            Rect rc = body(0, 0);
            // The line y = 2 crosses the box even though both ends lie outside it. y = 5 passes
            // above the top, and the segment from -5 to -2 ends before the left edge at -1.
            Assert.True(rc.isOverlap(new Line(-5, 2, 5, 2)));
            Assert.False(rc.isOverlap(new Line(-5, 5, 5, 5)));
            Assert.False(rc.isOverlap(new Line(-5, 2, -2, 2)));
        }

        [Fact]
        public void intersectionNearIsWhereTheLineEnters()
        {
            Point itr = new Point();
            // The line runs from x = -5, so it enters through the left edge at (-1, 2).
            Assert.True(body(0, 0).getIntersectionNear(new Line(-5, 2, 5, 2), ref itr));
            Assert.Equal(-1, itr.x, 4);
            Assert.Equal(2, itr.y, 4);
        }

        [Fact]
        public void edgesRunLeftToRightAndBottomToTop()
        {
            Rect rc = body(0, 0);
            Assert.True(rc.topLine.p1.x < rc.topLine.p2.x);
            Assert.Equal(4, rc.topLine.p1.y);
            Assert.True(rc.leftLine.p1.y < rc.leftLine.p2.y);
            Assert.Equal(0, rc.bottomPos.y);
            Assert.Equal(4, rc.topPos.y);
        }

        [Fact]
        public void flipYTurnsAScreenRectIntoAYUpRect()
        {
            // Rect(0, 20, 80, 40) has its top below its bottom in y-up terms. After flipY, (10,
            // -30) lies inside, which fits y values negated to top -20 and bottom -40.
            Rect rc = new Rect(0, 20, 80, 40);
            rc.flipY();
            Assert.True(rc.top > rc.bottom);
            Assert.True(rc.isTouch(new Point(10, -30)));
        }

        [Fact]
        public void extendCoversBothRects()
        {
            Rect rc = body(0, 0);
            // body(5, -1) spans x 4 to 6 and y -1 to 3, so the union is left -1, right 6, bottom
            // -1, top 4.
            rc.extend(body(5, -1));
            Assert.Equal(-1, rc.left);
            Assert.Equal(6, rc.right);
            Assert.Equal(-1, rc.bottom);
            Assert.Equal(4, rc.top);
        }
    }

    public class LineTests
    {
        [Fact]
        public void verticalProbeFindsTheYOfASlopeAtX()
        {
            Line slope = new Line(0, 0, 10, 5);
            // The slope has y = x / 2, so the vertical probe at x = 4 meets it at y = 2.
            Line probe = new Line(4, 10, 4, -10);
            Point itr;
            Assert.True(slope.getIntersection(probe, out itr));
            Assert.Equal(4, itr.x, 4);
            Assert.Equal(2, itr.y, 4);
        }

        [Fact]
        public void horizontalFloorGivesItsExactY()
        {
            Line floor = new Line(0, 3.3f, 10, 3.3f);
            Point itr;
            Assert.True(floor.getIntersection(new Line(7.1f, 5, 7.1f, 3.3f), out itr));
            // This equality has no tolerance, so a horizontal floor must give back exactly its own
            // y.
            Assert.Equal(3.3f, itr.y);
        }

        [Fact]
        public void segmentsDoNotMeetBeyondTheirEnds()
        {
            Line floor = new Line(0, 0, 10, 0);
            Point itr;
            // x = 11 lies past the floor's end, and the probe from 5 down to 1 stops above it.
            Assert.False(floor.getIntersection(new Line(11, 5, 11, -5), out itr));
            Assert.False(floor.getIntersection(new Line(5, 5, 5, 1), out itr));
        }

        [Fact]
        public void parallelLinesDoNotIntersect()
        {
            Point itr;
            // Both identical and parallel segments return false, so collinear overlap yields no
            // point either.
            Assert.False(new Line(0, 0, 10, 0).getIntersection(new Line(0, 0, 10, 0), out itr));
            Assert.False(new Line(0, 0, 10, 0).getIntersection(new Line(0, 1, 10, 1), out itr));
        }

        [Fact]
        public void pointProbeOnTheFloorIntersects()
        {
            Point itr;
            // A zero-length probe counts only when it lies on the line.
            Assert.True(new Line(0, 0, 10, 0).getIntersection(new Line(3, 0, 3, 0), out itr));
            Assert.False(new Line(0, 0, 10, 0).getIntersection(new Line(3, 1, 3, 1), out itr));
        }

        [Fact]
        public void slopeIsRiseOverRun()
        {
            // The line falls 5 over a run of 10, giving a slope of -0.5.
            Assert.Equal(-0.5f, new Line(0, 5, 10, 0).getSlope(), 4);
            Assert.True(new Line(0, 0, 10, 0).bHorz);
            Assert.True(new Line(2, 0, 2, 9).bVert);
        }

        [Fact]
        public void isCloseIgnoresDirection()
        {
            Line a = new Line(0, 0, 10, 0);
            Line b = new Line(10.005f, 0, 0, 0.005f);
            Assert.True(a.isClose(b, 0.01f));
            Assert.False(a.isClose(new Line(0, 0, 9, 0), 0.01f));
        }

        [Fact]
        public void setLengthKeepsP1AndDirection()
        {
            Line l = new Line(1, 1, 4, 5);
            // The direction (3, 4) has length 5, so a length of 10 moves p2 to p1 + (6, 8) = (7,
            // 9).
            l.setLength(10);
            Assert.Equal(1, l.p1.x);
            Assert.Equal(7, l.p2.x, 4);
            Assert.Equal(9, l.p2.y, 4);
            Assert.Equal(10, l.getLength(), 4);
        }

        [Fact]
        public void touchBoxAroundAPointFindsANearbyLine()
        {
            Line floor = new Line(0, 0, 10, 0);
            // The results fit a 1 by 1 box centred on the point: from y = 0.4 it reaches the floor
            // at y = 0, but from 0.6 it does not.
            Assert.True(floor.isTouch(new Point(5, 0.4f), 1, 1));
            Assert.False(floor.isTouch(new Point(5, 0.6f), 1, 1));
        }
    }
}
