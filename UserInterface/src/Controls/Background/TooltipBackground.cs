/*
 * Draws an ellipse on a child sprite, optionally outlined and filled with one color, plus a small
 * triangular pointer near the top, bottom, left or right edge. The full constructor creates the
 * child canvas and passes its arguments to SetProperties. SetProperties stores the arguments,
 * clears the canvas and redraws in order: the ellipse outline path, the filled ellipse, then the
 * filled pointer. DrawEllipseRegion builds the ellipse from straight segments, and each Draw*Pivot
 * helper computes the pointer's corners from the stored width, height, pointer size and line
 * thickness.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.Background
{
    public class TooltipBackground : Sprite
    {
        /// <summary>
        /// Chooses the edge where the pointer is drawn; the switch in SetProperties handles each of
        /// the four values.
        /// </summary>
        public enum Pivot
        {
            TOP,
            RIGHT,
            BOTTOM,
            LEFT
        }

        protected float _pivotX;
        public float PivotX { get; private set; }
        protected float _pivotY;
        public float PivotY { get; private set; }

        /// <summary>
        /// These set the pointer size in each direction; the helpers scale both by a fixed 1.25.
        /// </summary>
        protected float _pivotSizeX;
        protected float _pivotSizeY;
        protected float _pivotRatio;
        protected Pivot _pivot;
        /// <summary>
        /// Every shape is inset by half this value so that a centred stroke stays within the width
        /// and height.
        /// </summary>
        protected float _lineThickness;
        protected float _width;
        protected float _height;
        protected float _ellipseWidth;
        protected float _ellipseHeight;

        /// <summary>
        /// All drawing goes to this child sprite, and only the full constructor creates it.
        /// </summary>
        protected Sprite _canvas;

        public TooltipBackground() { }

        public TooltipBackground(float width, float height,
            float ellipseWidth, float ellipseHeight,
            uint color = 0xFFFFFFFF, uint lineColor = 0xFF000000, float lineThickness = 2f,
            Pivot pivot = Pivot.TOP, float pivotSizeX = 20, float pivotSizeY = 20, float pivotRatio = .25f)
        {
            // use this trick to avoid the error "Object reference not set to an instance of an object" thrown by the engine
            _canvas = new Sprite();
            AddChild(_canvas);

            // The constructor passes its own pivotRatio default of .25 explicitly, so the .5
            // default in SetProperties applies only to direct calls.
            SetProperties(width, height, ellipseWidth, ellipseHeight, color, lineColor, lineThickness, pivot, pivotSizeX, pivotSizeY, pivotRatio);
        }

        #region Safe Public Functions

        /// <summary>
        /// Erases everything drawn on the canvas; the stored sizes stay, and SetProperties must run
        /// again to redraw.
        /// </summary>
        public void Clear()
        {
            _canvas.Graphics.Clear();
        }

        public void SetProperties(float width, float height,
            float ellipseWidth, float ellipseHeight,
            uint color = 0xFFFFFFFF, uint lineColor = 0xFF000000, float lineThickness = 2f,
            Pivot pivot = Pivot.TOP, float pivotSizeX = 20, float pivotSizeY = 20, float pivotRatio = .5f)
        {
            _width = width;
            _height = height;
            _ellipseWidth = ellipseWidth;
            _ellipseHeight = ellipseHeight;

            _pivotSizeX = pivotSizeX;
            _pivotSizeY = pivotSizeY;
            _pivotRatio = pivotRatio;
            _pivot = pivot;
            _lineThickness = lineThickness;

            Graphics tool = _canvas.Graphics;
            // Redrawing starts from an empty canvas, so repeated calls replace the shape rather
            // than stacking copies.
            tool.Clear();

            // No outline is drawn when the thickness is zero or negative, or when the top byte of
            // lineColor (the alpha in ARGB form) is zero; for example, 0x00FF0000 skips the line
            // style.
            if (lineThickness <= 0f || (lineColor & 0xFF000000) == 0x00000000)
            {
                // Example: width 200, height 100 and thickness 2 give a region from (1, 1) sized
                // 198 by 98, so a 2-wide stroke on its path reaches exactly 0 to 200 and 0 to 100.
                DrawEllipseRegion(0f + (_lineThickness * .5f), 0f + (_lineThickness * .5f), _width - _lineThickness, _height - _lineThickness, 0f, 360f, true);
            }
            else
            {
                // fill the insides first
                DrawEllipseRegion(0f + (_lineThickness * .5f), 0f + (_lineThickness * .5f), _width - _lineThickness, _height - _lineThickness, 0f, 360f, true);

                // draw the outlines afterwards, so the base fill doesn't conflict with line drawing
                tool.LineStyle(_lineThickness, lineColor);
                DrawEllipseRegion(0f + (_lineThickness * .5f), 0f + (_lineThickness * .5f), _width - _lineThickness, _height - _lineThickness, 0f, 360f, true);
            }

            // The fill is a separate pass over the same 37-point path, bracketed by BeginFill and
            // EndFill.
            tool.BeginFill(color);
            DrawEllipseRegion(0f + (_lineThickness * .5f), 0f + (_lineThickness * .5f), _width - _lineThickness, _height - _lineThickness, 0f, 360f, true);
            tool.EndFill();

            // The pointer gets its own fill pass in the same color; an enum value outside the four
            // cases draws nothing between BeginFill and EndFill.
            tool.BeginFill(color);
            switch (pivot)
            {
                case Pivot.TOP:
                    DrawTopPivot(tool);
                    break;
                case Pivot.BOTTOM:
                    DrawBottomPivot(tool);
                    break;
                case Pivot.LEFT:
                    DrawLeftPivot(tool);
                    break;
                case Pivot.RIGHT:
                    DrawRightPivot(tool);
                    break;
                default:
                    break;
            }
            tool.EndFill();
        }

        #endregion

        public void Draw()
        {
        }

        /// <summary>
        /// The look the background shows among its skins (a lobby slot's: the table's
        /// MOBA_LOBBY_SLOT_BG value for a player or a bot).
        /// </summary>
        public int Skin { get; private set; }

        public void SetSkin(int skin)
        {
            Skin = skin;
        }

        #region Drawing Helpers

        private void DrawTopPivot(Graphics tool)
        {
            // this is what we need to keep in mind:
            //       bbbbb				a = pivotSizeY
            //  aaaaaa/\dd				b = pivotSizeY / twoXpivotRatio
            //   cccc/  p				c = pivotSizeY * 0.4
            //   dddd/   \p				d = pivotSizeY * twoXpivotRatio
            //   uuuu|   |d				p = percentage used to correct the overshooting caused by the lineWidth
            //   uuuu|   |d				u = uncaclculated space available
            //   cccc\q  /				q = percentage used to correct the overshooting caused by twiceRatio (it's a harsh justification which means it's not 100% precise)
            //     ccd\ /				r = pivotSizeY * twoXpivotRatio
            //      dd\/d
            //      qqrr

            var pPivotX = (_width * 0.5f);
            // Tracing width 200, a 20 by 20 pointer and thickness 2 gives a tip at (100, 20), base
            // corners at (87.5, 2) and (112.5, 2), and a third point at (100, 25).
            var pPivotY = (_pivotSizeY + _lineThickness);

            var twiceRatio = 1.25f;

            var pFirstX = pPivotX - (_pivotSizeX * twiceRatio * 0.5f);
            var pFirstY = pPivotY - (_pivotSizeY * twiceRatio) + (_pivotSizeY * 0.1f) + (_lineThickness * 1.5f);

            var pSecondX = pFirstX + _pivotSizeX * twiceRatio;
            var pSecondY = pFirstY;

            var pThirdX = pFirstX + _pivotSizeX * twiceRatio * 0.5f;
            var pThirdY = pFirstY + (_pivotSizeY * twiceRatio) - (_pivotSizeY * 0.1f);

            // The path runs from the tip to both base corners, back to the tip, out to the third
            // point and back, so the fill covers the triangle and the last leg adds only a line.
            tool.MoveTo(pPivotX, pPivotY - _lineThickness);
            tool.LineTo(pFirstX, pFirstY);
            tool.LineTo(pSecondX, pSecondY);
            tool.LineTo(pPivotX, pPivotY - _lineThickness);
            tool.LineTo(pThirdX, pThirdY);
            tool.LineTo(pPivotX, pPivotY - _lineThickness);
        }

        private void DrawBottomPivot(Graphics tool)
        {
            var pPivotX = (_width * 0.5f);
            // This mirrors the top pointer, measured up from the bottom edge: with height 100 and
            // the same sizes, the tip is at y 80, the base at y 98 and the third point at y 75.
            var pPivotY = _height - (_pivotSizeY + _lineThickness);

            var twiceRatio = 1.25f;

            var pFirstX = pPivotX - (_pivotSizeX * twiceRatio * 0.5f);
            var pFirstY = pPivotY + (_pivotSizeY * twiceRatio) - (_pivotSizeY * 0.1f) - (_lineThickness * 1.5f);

            var pSecondX = pFirstX + _pivotSizeX * twiceRatio;
            var pSecondY = pFirstY;

            var pThirdX = pFirstX + _pivotSizeX * twiceRatio * 0.5f;
            var pThirdY = pFirstY - (_pivotSizeY * twiceRatio) + (_pivotSizeY * 0.1f);

            tool.MoveTo(pPivotX, pPivotY + _lineThickness);
            tool.LineTo(pFirstX, pFirstY);
            tool.LineTo(pSecondX, pSecondY);
            tool.LineTo(pPivotX, pPivotY + _lineThickness);
            tool.LineTo(pThirdX, pThirdY);
            tool.LineTo(pPivotX, pPivotY + _lineThickness);
        }

        private void DrawLeftPivot(Graphics tool)
        {
            var pPivotY = (_height * 0.5f);
            var pPivotX = (_pivotSizeX + _lineThickness);

            var twiceRatio = 1.25f;

            var pFirstY = pPivotY - (_pivotSizeY * twiceRatio * 0.5f);
            var pFirstX = pPivotX - (_pivotSizeX * twiceRatio) + (_pivotSizeX * 0.1f) + (_lineThickness * 1.5f);

            var pSecondY = pFirstY + _pivotSizeY * twiceRatio;
            var pSecondX = pFirstX;

            var pThirdY = pFirstY + _pivotSizeY * twiceRatio * 0.5f;
            var pThirdX = pFirstX + (_pivotSizeX * twiceRatio) - (_pivotSizeX * 0.1f);

            tool.MoveTo(pPivotX - _lineThickness, pPivotY);
            tool.LineTo(pFirstX, pFirstY);
            tool.LineTo(pSecondX, pSecondY);
            tool.LineTo(pPivotX - _lineThickness, pPivotY);
            tool.LineTo(pThirdX, pThirdY);
            tool.LineTo(pPivotX - _lineThickness, pPivotY);

        }

        private void DrawRightPivot(Graphics tool)
        {
            var pPivotY = (_height * 0.5f);
            var pPivotX = _width - (_pivotSizeX + _lineThickness);

            var twiceRatio = 1.25f;

            var pFirstY = pPivotY - (_pivotSizeY * twiceRatio * 0.5f);
            var pFirstX = pPivotX + (_pivotSizeX * twiceRatio) - (_pivotSizeX * 0.1f) - (_lineThickness * 1.5f);

            var pSecondY = pFirstY + _pivotSizeY * twiceRatio;
            var pSecondX = pFirstX;

            var pThirdY = pFirstY + _pivotSizeY * twiceRatio * 0.5f;
            // Unlike the other helpers, this places the third point on the tip itself; with width
            // 200, height 100 and the same sizes, the tip is (180, 50) and the corners are (198,
            // 37.5) and (198, 62.5).
            var pThirdX = pPivotX + _lineThickness;

            // The path visits the points in reverse order (third, second, first) compared with the
            // other helpers.
            tool.MoveTo(pPivotX + _lineThickness, pPivotY);
            tool.LineTo(pThirdX, pThirdY);
            tool.LineTo(pSecondX, pSecondY);
            tool.LineTo(pPivotX + _lineThickness, pPivotY);
            tool.LineTo(pFirstX, pFirstY);
            tool.LineTo(pPivotX + _lineThickness, pPivotY);
        }

        private void DrawEllipseRegion(float x, float y,
            float width, float height,
            float startAngleDeg, float endAngleDeg,
            bool moveTo)
        {
            Graphics tool = _canvas.Graphics;

            // With a step of 10 degrees and an inclusive bound, a full 0 to 360 sweep gives 37
            // points.
            const float divideAngle = 10f;
            float xRatio = 0f, yRatio = 0f;

            // If the start angle exceeds the end angle, the loop body never runs and nothing is
            // added.
            for (float i = startAngleDeg; i <= endAngleDeg;)
            {
                // Angles are offset by one step, with sine driving x and cosine driving y, so
                // angle 0 maps to the centre at the largest y; the first point sits 10 degrees
                // past it, and the last, at 370, coincides with the first and closes the loop.
                xRatio = (float)Math.Sin((i + divideAngle) * Math.PI / 180.0) * 0.5f + 0.5f;
                yRatio = (float)Math.Cos((i + divideAngle) * Math.PI / 180.0) * 0.5f + 0.5f;

                // Only the first point can start a new subpath; with moveTo false, the curve
                // continues from the pen's current position.
                if (i == startAngleDeg && moveTo)
                {
                    tool.MoveTo(x + width * xRatio, y + height * yRatio);
                }
                else
                {
                    tool.LineTo(x + width * xRatio, y + height * yRatio);
                }

                i += divideAngle;
            }
        }
        #endregion
    }
}
