/*
 * Checks quaternion rotations against the engine's named axes. A quarter turn about Up takes Right
 * to Back and Front to Right, and axis-angle, Euler degrees, composition, inversion, slerp and
 * LookAt are each checked against that same convention. A default quaternion, with every component
 * zero, must yield zero Euler angles.
 */
using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine.Math
{
    public class RotationTests
    {
        /// <summary>
        /// Exact equality would fail on rounding, so vectors count as equal within a distance of
        /// 1e-5; the message shows both when they are not.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-5f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void QuarterTurnAboutUpTakesRightToBack()
        {
            var q = Quaternion.FromAngleAxis(Angle.FromDegrees(90), Vector3.Up);

            Near(Vector3.Back, q * Vector3.Right);
            Near(Vector3.Right, q * Vector3.Front);
        }

        [Fact]
        public void AxisAngleRoundTrip()
        {
            // The axis has length 2, yet ToAngleAxis gives back the unit Front, so the axis comes
            // back normalized.
            var q = Quaternion.FromAngleAxis(Angle.FromDegrees(60), new Vector3(0, 0, 2));

            q.ToAngleAxis(out var angle, out var axis);

            Assert.Equal(60f, angle.Degrees, 3);
            Near(Vector3.Front, axis);
        }

        [Fact]
        public void EulerDegreesYawTurnsAboutUp()
        {
            var q = new Quaternion();
            // The Z component carries this turn: 90 degrees there takes Front to Right, as the
            // quarter turn about Up does.
            q.EulerDeg = new Vector3(0, 0, 90);

            Near(Vector3.Right, q * Vector3.Front);
        }

        [Fact]
        public void ComposingAndInverting()
        {
            var quarter = Quaternion.FromAngleAxis(Angle.FromDegrees(90), Vector3.Up);

            // Two quarter turns make a half turn, taking Right to Left; a rotation times its
            // inverse leaves Right unchanged.
            Near(Vector3.Left, quarter * quarter * Vector3.Right);
            Near(Vector3.Right, quarter * Quaternion.Inverse(quarter) * Vector3.Right);
        }

        [Fact]
        public void SlerpHalfwayAndAlongTheShorterArc()
        {
            var quarter = Quaternion.FromAngleAxis(Angle.FromDegrees(90), Vector3.Up);
            // 450 degrees is 90 plus a full turn, which gives the same rotation with every
            // component negated; slerp must still halve it to 45 degrees, taking the shorter arc.
            var negated = Quaternion.FromAngleAxis(Angle.FromDegrees(450), Vector3.Up);

            Quaternion.Slerp(Quaternion.Identity, quarter, 0.5f).ToAngleAxis(out var half, out _);
            Quaternion.Slerp(Quaternion.Identity, negated, 0.5f).ToAngleAxis(out var shorter, out _);

            Assert.Equal(45f, half.Degrees, 2);
            Assert.Equal(45f, shorter.Degrees, 2);
            // Slerp between two equal rotations stays at that rotation for any t.
            Near(Vector3.Back, Quaternion.Slerp(quarter, quarter, 0.3f) * Vector3.Right);
        }

        [Fact]
        public void LookAtTurnsFrontTowardsTheDirection()
        {
            Near(Vector3.Right, Quaternion.LookAt(Vector3.Right) * Vector3.Front);
            Near(Vector3.Back, Quaternion.LookAt(Vector3.Back) * Vector3.Front);
            // The direction need not have unit length; Front is turned onto its normalized form.
            Near(Vector3.Normalize(new Vector3(1, 2, -3)), Quaternion.LookAt(new Vector3(1, 2, -3)) * Vector3.Front);
        }

        [Fact]
        public void ZeroQuaternionGivesZeroEulerAngles()
        {
            // default(Quaternion) has all components zero, not the identity; zero angles are
            // expected back.
            default(Quaternion).ToEuler(out var x, out var y, out var z);

            Assert.Equal(Angle.Zero, x);
            Assert.Equal(Angle.Zero, y);
            Assert.Equal(Angle.Zero, z);
        }
    }
}
