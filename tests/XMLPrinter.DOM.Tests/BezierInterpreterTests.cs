/*
 * Checks that BezierInterpreter turns a cubic curve into straight-line points and returns none
 * when given too few points.
 */
using System.Drawing;
using Xunit;

namespace XMLPrinter.DOM.Tests
{
    public class BezierInterpreterTests
    {
        [Fact]
        public void CubicCurveIsFlattenedFromFirstToLastPoint()
        {
            BezierInterpreter bezier = new BezierInterpreter(4);

            Point[] points = bezier.GetLinePoints(new Point(0, 0), new[] { new Point(0, 100), new Point(100, 100), new Point(100, 0) });

            // Four steps give five points; at t = 0.5, x = 0.375*100 + 0.125*100 = 50 and y =
            // 0.375*100 + 0.375*100 = 75.
            Assert.Equal(5, points.Length);
            Assert.Equal(new Point(0, 0), points[0]);
            Assert.Equal(new Point(50, 75), points[2]);
            Assert.Equal(new Point(100, 0), points[4]);
        }

        [Fact]
        public void FewerThanFourPointsGiveNone()
        {
            BezierInterpreter bezier = new BezierInterpreter(4);

            // With no start point and three curve points the result is an empty array, not an
            // exception.
            Assert.Empty(bezier.GetLinePoints(null, new[] { new Point(0, 0), new Point(0, 100), new Point(100, 100) }));
        }
    }
}
