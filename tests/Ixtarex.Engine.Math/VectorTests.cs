/*
 * Checks basic vector math: a segment's center and length, and cross and dot products on the named
 * axes. It also covers interpolation, component-wise multiplication, normalization as a copy, and
 * equal vectors giving equal hash codes.
 */
using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine.Math
{
    public class VectorTests
    {
        [Fact]
        public void SegmentMeasuresThroughTheVectorOperations()
        {
            // From the origin to (2, 4, 4), the center is half of each coordinate, the length is
            // sqrt(4 + 16 + 16) = 6 and the squared length is 36.
            var segment = new Segment3(new Vector3(0, 0, 0), new Vector3(2, 4, 4));

            Assert.Equal(new Vector3(1, 2, 2), segment.Center);
            Assert.Equal(6f, segment.Length, 5);
            Assert.Equal(36f, segment.LengthSq, 5);
        }

        [Fact]
        public void CrossDotAndLerpFollowTheRightHandedAxes()
        {
            // Right cross Up gives Front, which fixes the handedness of the named axes.
            Assert.Equal(Vector3.Front, Vector3.Cross(Vector3.Right, Vector3.Up));
            Assert.Equal(0f, Vector3.Dot(Vector3.Right, Vector3.Up));
            Assert.Equal(new Vector3(1, 2, 3), Vector3.Lerp(Vector3.Zero, new Vector3(2, 4, 6), 0.5f));
            // Multiplying two vectors multiplies them component by component: (1·2, 2·2, 3·0).
            Assert.Equal(new Vector3(2, 4, 0), new Vector3(1, 2, 3) * new Vector3(2, 2, 0));
        }

        [Fact]
        public void NormalizeCopiesAndLeavesZeroAlone()
        {
            var v = new Vector3(3, 4, 0);

            // (3, 4, 0) has length 5, so its unit vector is (0.6, 0.8, 0); Normalized leaves v as
            // it was.
            Assert.Equal(new Vector3(0.6f, 0.8f, 0), v.Normalized);
            Assert.Equal(new Vector3(3, 4, 0), v);
            // Normalizing the zero vector gives zero back rather than NaN components.
            Assert.Equal(Vector3.Zero, Vector3.Normalize(Vector3.Zero));
        }

        [Fact]
        public void EqualVectorsShareAHash()
        {
            Assert.Equal(new Vector2(1, 2).GetHashCode(), new Vector2(1, 2).GetHashCode());
            Assert.NotEqual(new Vector2(1, 2), new Vector2(2, 1));
            Assert.Equal(5f, Vector2.Distance(Vector2.Zero, new Vector2(3, 4)));
        }
    }
}
