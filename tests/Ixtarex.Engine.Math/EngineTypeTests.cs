/*
 * Checks small engine value helpers: linear mapping between ranges with and without clamping,
 * clamping and approximate float comparison. It also covers Color packing to and from a 32-bit
 * ARGB value and its inversion, and PVector3 changes that give back new values while the original
 * stays as it was.
 */
using Ixtarex.Engine;
using Xunit;
using EngineMath = Ixtarex.Engine.Math;

namespace Tests.Engine.Math
{
    public class EngineTypeTests
    {
        [Fact]
        public void MapValueExtrapolatesUnlessClamped()
        {
            // 5 is halfway through 0..10, so it maps to 50 in 0..100; 15 is 1.5 of the range,
            // giving 150 unclamped and the upper bound 100 when clamped.
            Assert.Equal(50f, EngineMath.MapValue(5, 0, 10, 0, 100, false));
            Assert.Equal(150f, EngineMath.MapValue(15, 0, 10, 0, 100, false));
            Assert.Equal(100f, EngineMath.MapValue(15, 0, 10, 0, 100, true));
            Assert.Equal(-1f, EngineMath.Clamp(-3, -1, 1));
            Assert.True(EngineMath.Approximately(1f, 1.000001f));
            Assert.False(EngineMath.Approximately(1f, 1.001f));
        }

        [Fact]
        public void ColorPacksAsArgbAndInverts()
        {
            // Packing is ARGB: alpha 0xFF, then R 0x10, G 0x20, B 0x30.
            var color = (Color)0xFF102030u;

            Assert.Equal(0x10, color.R);
            Assert.Equal(0xFF102030u, (uint)color);
            // Inversion flips R, G and B (0x10 becomes 0xEF) but keeps alpha at 0xFF.
            Assert.Equal(0xFFEFDFCFu, (uint)~color);
            // A color built from three components gets an opaque alpha of 0xFF.
            Assert.Equal(0xFFFF00FFu, new Color(255, 0, 255).Pack);
            Assert.Equal(0xFFFFFFFFu, Color.White.Pack);
        }

        [Fact]
        public void PVector3ChangesCopies()
        {
            var vector = new PVector3(new Vector3(1, 2, 3));

            // Null arguments keep that component, so only Y becomes 5; PVector3.particular.Change
            // reads the vector from the string first.
            Assert.Equal(new Vector3(1, 5, 3), vector.Change(null, 5, null).Value);
            Assert.Equal(new Vector3(9, 2, 3), PVector3.particular.Change("1, 2, 3", 9, null, null).Value);
            Assert.Equal(new Vector3(0, 0, 1), new PVector3(new Vector3(0, 0, 4)).Normalize().Value);
            // The vector still holds its first value after the Change call above.
            Assert.Equal(new Vector3(1, 2, 3), vector.Value);
        }
    }
}
