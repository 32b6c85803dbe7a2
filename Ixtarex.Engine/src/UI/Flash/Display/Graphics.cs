namespace Ixtarex.Engine.UI.Flash.Display {
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Geom;
    using System;
    using System.ComponentModel;

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Graphics : IDisposable {
        private NativeGraphics graphics;
        /// <summary>
        /// Weak reference, so the graphics never keeps its owning display object alive.
        /// </summary>
        private WeakReference<DisplayObject> owner;
        private Ixtarex.Engine.UI.Flash.Geom.Rectangle bounds; 

        public Ixtarex.Engine.UI.Flash.Geom.Rectangle LocalBounds { get;}

        /// <summary>
        /// The fill being drawn (colour and alpha), between BeginFill and EndFill.
        /// </summary>
        private uint fillColor;
        private float fillAlpha;
        private bool filling;

        /// <summary>
        /// The graphics of a display object, which it draws on.
        /// </summary>
        internal Graphics(DisplayObject owner) {
            this.owner = new WeakReference<DisplayObject>(owner);
        }

        /// <summary>
        /// The display object the graphics draws on (null once it is gone).
        /// </summary>
        public DisplayObject DisplayObject {
            get {
                DisplayObject target = null;
                this.owner?.TryGetTarget(out target);
                return target;
            }
        }

        /// <summary>
        /// Forgets what was drawn.
        /// </summary>
        public void Clear() {
            this.bounds = default(Ixtarex.Engine.UI.Flash.Geom.Rectangle);
            this.filling = false;
        }

        /// <summary>
        /// Draws a rectangle with rounded corners (ellipseWidth by ellipseHeight); its bounds are the rectangle's.
        /// </summary>
        public void DrawRoundRect(float x, float y, float width, float height, float ellipseWidth, float ellipseHeight) {
            DrawRect(x, y, width, height);
        }

        public void BeginFill(uint color, float alpha = 1f) {
            this.fillColor = color;
            this.fillAlpha = alpha;
            this.filling = true;
        }

        /// <summary>
        /// Begins a fill of the style's colour.
        /// </summary>
        public void BeginFill(FillStyle fillStyle) {
            BeginFill(fillStyle.color);
        }

        /// <summary>
        /// The bitmap the next shapes are filled with, placed by its matrix.
        /// </summary>
        private BitmapData fillBitmap;
        private Matrix fillMatrix;

        /// <summary>
        /// Begins a fill of bitmap, moved by matrix (none: as it is).
        /// </summary>
        public void BeginBitmapFill(BitmapData bitmap, Matrix? matrix = null) {
            this.fillBitmap = bitmap;
            this.fillMatrix = matrix ?? Matrix.Identity;
            this.filling = true;
        }

        /// <summary>
        /// Draws a rectangle; the drawn bounds grow to hold it.
        /// </summary>
        public void DrawRect(float x, float y, float width, float height) {
            if (this.bounds == null) {
                this.bounds = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(x, y, width, height);
                return;
            }
            float right = System.Math.Max(this.bounds.X + this.bounds.Width, x + width);
            float bottom = System.Math.Max(this.bounds.Y + this.bounds.Height, y + height);
            this.bounds.SetTo(System.Math.Min(this.bounds.X, x), System.Math.Min(this.bounds.Y, y), 0f, 0f);
            this.bounds.Width = right - this.bounds.X;
            this.bounds.Height = bottom - this.bounds.Y;
        }

        public void DrawRect(Ixtarex.Engine.UI.Flash.Geom.Rectangle rect) {
            DrawRect(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Fills a rectangle with a colour at alpha (alpha 0: nothing shows, the bounds grow to hold it).
        /// </summary>
        public void FillRect(Ixtarex.Engine.UI.Flash.Geom.Rectangle rect, uint color, float alpha) {
            BeginFill(color, alpha);
            DrawRect(rect.X, rect.Y, rect.Width, rect.Height);
            EndFill();
        }

        /// <summary>
        /// The pen: MoveTo puts it at a point, LineTo draws a line from it to a point (the drawn
        /// bounds grow to hold the line) and leaves it there.
        /// </summary>
        private float penX;
        private float penY;

        public void MoveTo(float x, float y) {
            this.penX = x;
            this.penY = y;
        }

        public void LineTo(float x, float y) {
            DrawRect(System.Math.Min(this.penX, x), System.Math.Min(this.penY, y), System.Math.Abs(x - this.penX), System.Math.Abs(y - this.penY));
            this.penX = x;
            this.penY = y;
        }

        /// <summary>
        /// Draws a rectangle with rounded corners (ellipse wide); its bounds are the rectangle's.
        /// </summary>
        public void DrawRoundRect(float x, float y, float width, float height, float ellipse) {
            DrawRect(x, y, width, height);
        }

        public void EndFill() {
            this.filling = false;
        }

        /// <summary>
        /// The line the next shapes are outlined with (thickness and colour).
        /// </summary>
        private float lineThickness;
        private uint lineColor;
        private float lineAlpha;

        public void LineStyle(float thickness, uint color, float alpha = 1f) {
            this.lineThickness = thickness;
            this.lineColor = color;
            this.lineAlpha = alpha;
        }

        /// <summary>
        /// Frees the native graphics once; repeat calls only reset bounds and owner again.
        /// </summary>
        public void Dispose() {
            if (this.graphics != null) {
                this.graphics.Dispose();
                this.graphics = default(NativeGraphics);
            }
            this.bounds = default(Ixtarex.Engine.UI.Flash.Geom.Rectangle);
            this.owner = default(WeakReference<DisplayObject>);
        }
    }
}
