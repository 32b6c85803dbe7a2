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

        /// <summary>
        /// Releases the native data and nulls the field, so later calls do nothing.
        /// </summary>
        public void Dispose() {
            if (this.nativeData != null) {
                this.nativeData.Dispose();
                this.nativeData = null;
            }
        }
    }
}
