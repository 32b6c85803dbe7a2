/*
 * A Control whose state is a clockwise flag, a starting angle, a ratio, total and current frame
 * counts, origin X and Y, a radius, a BitmapData and a degree value for each of the four corners.
 */
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Controls.Drawing
{
    public class CircularBar : Control
    {

        private bool clockwise;

        private float startingAngle;

        private float ratio;

        private int totalFrame;

        private int currentFrame;

        private float originX;

        private float originY;

        private float radius;

        private BitmapData bitmapData;

        private int topLeftCornerDegree;

        private int bottomLeftCornerDegree;

        private int topRightCornerDegree;

        private int bottomRightCornerDegree;

        /// <summary>
        /// These three setters are write-only and only assign their field. None of them calls Draw.
        /// </summary>
        public bool Clockwise {[MethodImpl(MethodImplOptions.NoInlining)] set { clockwise = value; }}

        public float Ratio {[MethodImpl(MethodImplOptions.NoInlining)] set { ratio = value; }}

        public float StartingAngle {[MethodImpl(MethodImplOptions.NoInlining)] set { startingAngle = value; }}

        /// <summary>
        /// NoInlining asks the runtime to keep each marked member as a separate call rather than
        /// inlining it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CircularBar(string filename, float startingAngle = 90f, int frames = 100, float ratio = 0f)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetImage(string filename)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Draw()
        {
        }
    }
}
