using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// An easing curve from (0, 0) to (1, 1) with the control points (x1, y1) and (x2, y2):
    /// 0.42, 0, 0.58, 1 is the ease-in-out that cinematic tracks use.
    /// </summary>
    public class CubicBezier
    {
        readonly float x1, y1, x2, y2;

        public CubicBezier(float x1, float y1, float x2, float y2)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
        }

        static float Coordinate(float p1, float p2, float s)
        {
            float r = 1f - s;
            return 3f * r * r * s * p1 + 3f * r * s * s * p2 + s * s * s;
        }

        /// <summary>
        /// The eased progress at position (0..1): the curve's height where its x is position.
        /// </summary>
        public float Ease(float position)
        {
            float low = 0f, high = 1f, s = position;
            // x grows with s, so bisection finds the parameter whose x is the position.
            for (int i = 0; i < 32; i++)
            {
                s = (low + high) * 0.5f;
                if (Coordinate(x1, x2, s) < position)
                    low = s;
                else
                    high = s;
            }
            return Coordinate(y1, y2, s);
        }

        /// <summary>
        /// The curve's point at parameter t (its start (0, 0) at 0, its end (1, 1) at 1), in the
        /// X/Y plane.
        /// </summary>
        public Vector3 Evaluate(float t)
        {
            return new Vector3(Coordinate(x1, x2, t), Coordinate(y1, y2, t), 0f);
        }

        public float Bezier(float from, float to, float position)
        {
            return from + (to - from) * Ease(position);
        }

        public Angle Bezier(Angle from, Angle to, float position)
        {
            return from + new Angle((to - from).Raw * Ease(position));
        }
    }
}
