/*
 * Checks Warper's four-corner mapping: after both corner sets and computeWarp, each source corner
 * lands on its destination, and the crossing of the source diagonals lands on the target centre,
 * as a projective map keeps intersections.
 */
using SPdriver;
using Xunit;

namespace SPdriver.Tests
{
    public class WarperTests
    {
        [Fact]
        public void MapsSourceCornersAndInsidePointsOntoTheDestination()
        {
            // A skewed camera quadrilateral onto a screen rectangle inset by 10 %.
            float[] sx = { 420, 2610, 300, 2750 }, sy = { 260, 330, 1700, 1610 };
            // Index 3 is opposite index 0 and index 2 opposite index 1, so 0–3 and 1–2 are the
            // diagonals.
            float[] dx = { 128, 1152, 128, 1152 }, dy = { 80, 80, 720, 720 };
            Warper warper = new Warper();
            warper.setSource(sx[0], sy[0], sx[1], sy[1], sx[2], sy[2], sx[3], sy[3]);
            warper.setDestination(dx[0], dy[0], dx[1], dy[1], dx[2], dy[2], dx[3], dy[3]);
            warper.computeWarp();

            float x = 0, y = 0;
            for (int i = 0; i < 4; i++)
            {
                warper.warp(sx[i], sy[i], ref x, ref y);
                Assert.Equal(dx[i], x, 2);
                Assert.Equal(dy[i], y, 2);
            }

            // The crossing of the source diagonals is the centre of the destination rectangle.
            float ax = sx[3] - sx[0], ay = sy[3] - sy[0], bx = sx[2] - sx[1], by = sy[2] - sy[1];
            // Crossing P0 + t·a = P1 + s·b with b gives t, the fraction along diagonal 0→3 where
            // diagonal 1→2 meets it.
            float t = ((sx[1] - sx[0]) * by - (sy[1] - sy[0]) * bx) / (ax * by - ay * bx);
            warper.warp(sx[0] + t * ax, sy[0] + t * ay, ref x, ref y);
            Assert.Equal(640, x, 1);
            Assert.Equal(400, y, 1);
        }
    }
}
