namespace Ixtarex.Engine.UI.Flash.Display {
    using System;
    using System.ComponentModel;

	/// <summary>
	/// Exposes bitmap size, flags, path and native handles; Dispose frees native resources.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
    public class BitmapData : IDisposable {
        private int displayWidth;
        private int displayHeight;
        private bool regionSet;
        private bool disposed;
        private NativeBitmapData nativeData;

        public int Width { get; private set; }

        public int Height { get; private set; }

        public bool Mutable { get; private set; }

        public bool Transparent { get; private set; }

        public string Path { get; }

        public IntPtr TextureHandle { get; }

        internal IntPtr BitmapInfoHandle { get; }

        internal NativeBitmapData NativeBitmapData { get; private set; }

        public static BitmapData OpaqueIcon { get;}

        private static BitmapData pureWhite;

        /// <summary>
        /// A white bitmap, shared: masks are drawn with it.
        /// </summary>
        internal static BitmapData pureWhiteBitmapData {
            get {
                if (pureWhite == null) {
                    pureWhite = new BitmapData(1, 1, false);
                    pureWhite.nativeData.FillRect(0f, 0f, 1f, 1f, new Color32(255, 255, 255, 255));
                }
                return pureWhite;
            }
        }

        /// <summary>
        /// How many bitmaps show this data.
        /// </summary>
        private int links;

        /// <summary>
        /// Drawn into since it was last rendered.
        /// </summary>
        public bool Dirty { get; private set; }

        /// <summary>
        /// A bitmap of the engine, of that size; its size is what the engine gives back.
        /// </summary>
        public BitmapData(int width, int height, bool transparent = true) {
            this.nativeData = new NativeBitmapData();
            this.nativeData.Init(width, height, transparent);
            this.NativeBitmapData = this.nativeData;
            this.Width = this.nativeData.Width;
            this.Height = this.nativeData.Height;
            this.Transparent = transparent;
            this.Mutable = true;
        }

        private BitmapData(NativeBitmapData nativeData, string path) {
            this.nativeData = nativeData;
            this.NativeBitmapData = nativeData;
            this.Path = path;
            this.Width = nativeData.Width;
            this.Height = nativeData.Height;
            this.Transparent = true;
        }

        /// <summary>
        /// The image of a file (found in the data folders), as a bitmap; null when the engine can't
        /// read it.
        /// </summary>
        public static BitmapData FromFile(string path) {
            NativeBitmapData nativeData = new NativeBitmapData();
            if (!nativeData.InitFromFile(path)) {
                nativeData.Dispose();
                return null;
            }
            return new BitmapData(nativeData, path);
        }

        internal void LinkBitmap() {
            this.links++;
        }

        internal void UnlinkBitmap() {
            this.links--;
        }

        /// <summary>
        /// Renders what was drawn into the bitmap since last time.
        /// </summary>
        internal void RenderDraw() {
            if (this.nativeData != null) {
                this.nativeData.RenderList();
            }
            this.Dirty = false;
        }

        /// <summary>
        /// Makes the bitmap the one drawn into: it is queued to be rendered, and cleared first
        /// when asked.
        /// </summary>
        internal void Bind(bool clear) {
            if (clear && this.nativeData != null) {
                this.nativeData.Clear();
            }
            this.Dirty = true;
            FlashEngine.Instance.QueueDirtyBitmapData(this);
        }

        /// <summary>
        /// Draws a rectangle (in pixels) with the transform's bitmap, placed by its matrix: the
        /// bitmap is shown at the rectangle's size and what was drawn into it is rendered.
        /// </summary>
        internal static void DrawRectangle(Ixtarex.Engine.UI.Flash.Geom.Rectangle rect, SwfTransform transform) {
            BitmapData bitmap = transform.BitmapData;
            if (bitmap == null || bitmap.nativeData == null) {
                return;
            }
            Vector2 min = transform.Matrix.TransformPoint(new Vector2(rect.X, rect.Y));
            Vector2 max = transform.Matrix.TransformPoint(new Vector2(rect.Right, rect.Y + rect.Height));
            bitmap.nativeData.SetDisplaySize((int)System.Math.Abs(max.X - min.X), (int)System.Math.Abs(max.Y - min.Y));
            bitmap.RenderDraw();
        }

        /// <summary>
        /// The filters the bitmap is drawn through, from the last Filters call until FiltersReset.
        /// </summary>
        internal Ixtarex.Engine.UI.Flash.Filters.Filter[] DrawFilters { get; private set; }

        internal void Filters(params Ixtarex.Engine.UI.Flash.Filters.Filter[] filters) {
            this.DrawFilters = filters;
        }

        internal void FiltersReset() {
            this.DrawFilters = null;
        }

        internal void UnregisterDirtyBitmap() {
            FlashEngine.Instance.RemoveDirtyBitmapData(this);
        }

        /// <summary>
        /// Releases the native data and nulls the field, so later calls do nothing.
        /// </summary>
        /// <summary>
        /// A new bitmap showing this data.
        /// </summary>
        public Bitmap CreateBitmap() {
            return new Bitmap(this);
        }

        public void Dispose() {
            if (this.nativeData != null) {
                this.nativeData.Dispose();
                this.nativeData = null;
            }
        }
    }
}
