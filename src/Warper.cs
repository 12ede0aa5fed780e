/*
 * Holds a 3x3 projective matrix, row-major, that maps points from one quadrilateral to another.
 * The two set methods store eight coordinates each; computeWarp rebuilds the matrix from both, and
 * warp applies it to one point with a homogeneous divide. Changing a corner has no effect on warp
 * until computeWarp runs again.
 */
using System;

namespace SPdriver
{
    /// <summary>
    /// Four-point perspective map from a source quadrilateral (camera space) to a destination
    /// quadrilateral (screen pixels). Corner order: 0 top-left, 1 top-right, 2 bottom-left,
    /// 3 bottom-right. Call computeWarp after setting both.
    /// </summary>
    public class Warper
    {
        private readonly float[] src = new float[8];
        private readonly float[] dst = new float[8];
        /// <summary>
        /// Identity until computeWarp runs, so warp returns its input unchanged before then.
        /// </summary>
        private double[] matrix = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

        public void setSource(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            Set(src, x0, y0, x1, y1, x2, y2, x3, y3);
        }

        public void setDestination(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            Set(dst, x0, y0, x1, y1, x2, y2, x3, y3);
        }

        /// <summary>
        /// Builds source -> destination as (unit square -> destination) after the inverse of
        /// (unit square -> source).
        /// </summary>
        public void computeWarp()
        {
            // Multiply applies its right operand first: a source point goes to the unit square,
            // then out to the destination.
            matrix = Multiply(SquareToQuad(dst), Invert(SquareToQuad(src)));
        }

        /// <summary>
        /// Maps a source point to the destination.
        /// </summary>
        public void warp(float srcX, float srcY, ref float dstX, ref float dstY)
        {
            // Homogeneous divisor; it stays 1 for an affine map, where g and h are zero.
            double w = matrix[6] * srcX + matrix[7] * srcY + matrix[8];
            dstX = (float)((matrix[0] * srcX + matrix[1] * srcY + matrix[2]) / w);
            dstY = (float)((matrix[3] * srcX + matrix[4] * srcY + matrix[5]) / w);
        }

        #region Matrix helpers
        private static void Set(float[] p, float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            p[0] = x0; p[1] = y0; p[2] = x1; p[3] = y1;
            p[4] = x2; p[5] = y2; p[6] = x3; p[7] = y3;
        }

        // Unit square (0,0) (1,0) (0,1) (1,1) onto the corners in the order TL, TR, BL, BR.
        private static double[] SquareToQuad(float[] p)
        {
            double x0 = p[0], y0 = p[1], x1 = p[2], y1 = p[3];
            // The BL and BR pairs are read as x3 and x2, so x0..x3 run around the quadrilateral as
            // TL, TR, BR, BL.
            double x3 = p[4], y3 = p[5], x2 = p[6], y2 = p[7];
            // Both sums are zero when the corners form a parallelogram, leaving g = h = 0 and an
            // affine map. Example: TL (10,20), TR (30,20), BL (10,50), BR (30,50) gives rows
            // 20,0,10 / 0,30,20 / 0,0,1, which sends (1,1) to (30,50).
            double sx = x0 - x1 + x2 - x3;
            double sy = y0 - y1 + y2 - y3;
            double g = 0, h = 0;
            if (sx != 0 || sy != 0)
            {
                double dx1 = x1 - x2, dx2 = x3 - x2, dy1 = y1 - y2, dy2 = y3 - y2;
                double den = dx1 * dy2 - dx2 * dy1;
                g = (sx * dy2 - dx2 * sy) / den;
                h = (dx1 * sy - sx * dy1) / den;
            }
            return new double[]
            {
                x1 - x0 + g * x1, x3 - x0 + h * x3, x0,
                y1 - y0 + g * y1, y3 - y0 + h * y3, y0,
                g, h, 1
            };
        }

        private static double[] Invert(double[] m)
        {
            // Adjugate (the transposed cofactors); dividing it by the determinant gives the
            // inverse.
            double[] a = new double[]
            {
                m[4] * m[8] - m[5] * m[7], m[2] * m[7] - m[1] * m[8], m[1] * m[5] - m[2] * m[4],
                m[5] * m[6] - m[3] * m[8], m[0] * m[8] - m[2] * m[6], m[2] * m[3] - m[0] * m[5],
                m[3] * m[7] - m[4] * m[6], m[1] * m[6] - m[0] * m[7], m[0] * m[4] - m[1] * m[3]
            };
            // Cofactor expansion along the first row.
            double det = m[0] * a[0] + m[1] * a[3] + m[2] * a[6];
            for (int i = 0; i < 9; i++)
            {
                a[i] /= det;
            }
            return a;
        }

        private static double[] Multiply(double[] a, double[] b)
        {
            double[] r = new double[9];
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    // Row-major product r = a·b.
                    r[row * 3 + col] = a[row * 3] * b[col] + a[row * 3 + 1] * b[3 + col] + a[row * 3 + 2] * b[6 + col];
                }
            }
            return r;
        }
        #endregion
    }
}
