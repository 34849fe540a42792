/*
 * Checks the angle helpers and stepwise approach with worked values. The angle cases include the
 * two-point form, which measures from the first point to the second, and the zero vector, which
 * gives 0. stepNear moves the second argument toward the first by the step and never passes it.
 */
using Talribex.Geometry;
using Xunit;
using TMath = Talribex.Math;

namespace Night.Tests
{
    // 方向角(瞄準、轉向)與往目標值逐步逼近.
    public class MathTests
    {
        [Fact]
        public void degreeOfDirectionInEveryQuadrant()
        {
            Assert.Equal(0f, TMath.getDegree(1, 0), 3);
            Assert.Equal(45f, TMath.getDegree(1, 1), 3);
            Assert.Equal(90f, TMath.getDegree(0, 2), 3);
            Assert.Equal(-90f, TMath.getDegree(0, -2), 3);
            Assert.Equal(135f, TMath.getDegree(-1, 1), 3);
            Assert.Equal(180f, TMath.getDegree(-1, 0), 3);
            Assert.Equal(225f, TMath.getDegree(new Point(1, 1), new Point(0, 0)), 3);
            Assert.Equal(0f, TMath.getDegree(0, 0));

            Assert.Equal(315f, TMath.getDegreeNoNegtive(new Point(1, -1)), 3);
            Assert.Equal(270f, TMath.getDegreeNoNegtive(new Point(0, 0), new Point(0, -1)), 3);
        }

        [Fact]
        public void stepNearStopsAtTarget()
        {
            // From 1 toward 10 by 2 gives 3; from 9, a step would pass 10, so the result stops at
            // 10.
            Assert.Equal(3f, TMath.stepNear(10, 1, 2));
            Assert.Equal(10f, TMath.stepNear(10, 9, 2));
            // Moving down: from 1 toward -5 gives -1; from -4 it stops at -5; at the target it
            // stays 7.
            Assert.Equal(-1f, TMath.stepNear(-5, 1, 2));
            Assert.Equal(-5f, TMath.stepNear(-5, -4, 2));
            Assert.Equal(7f, TMath.stepNear(7, 7, 2));
        }
    }
}
