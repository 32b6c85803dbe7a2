using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine.Math
{
    public class ShapeTests
    {
        [Fact]
        public void RectFromTwoCornersKeepsTheSignedSize()
        {
            var rect = new Rect(new Vector2(4, 4), new Vector2(1, 6));

            Assert.Equal(-3f, rect.Width);
            Assert.Equal(1f, rect.XMax);
            Assert.Equal(new Vector2(2.5f, 5), rect.Center);
        }

        [Fact]
        public void RectIntEdgesAndEquality()
        {
            var rect = new RectInt(2, 3, 4, 5);

            Assert.Equal(6, rect.Right);
            Assert.Equal(8, rect.Bottom);
            Assert.True(rect == new RectInt(2, 3, 4, 5));
            Assert.False(rect.Equals(new RectInt(2, 3, 5, 4)));
        }
    }
}
