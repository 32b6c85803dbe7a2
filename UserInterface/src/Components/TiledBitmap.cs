/*
 * An internal Control, usable only within its own assembly, that holds a three-part image: a begin
 * image, a tiled middle image and an end image. It keeps each part's path under a base path, a
 * BitmapData for each part, the original size as ints, and the resized size and centre size as
 * floats. The same five arguments (three image names, a width and a height) go both to a
 * constructor and to LoadBitmap.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
namespace UserInterface.Components
{
    internal class TiledBitmap : Control, global::Ixtarex.Aspects.IFastAccess
    {
        private string _basePath;
        private string _beginImagePath;
        private string _tiledImagePath;
        private string _endImagePath;
        /// <summary>
        /// Floats, while the original size below is ints, so arithmetic that mixes the two promotes
        /// the ints to float.
        /// </summary>
        private float _resizedWidth;
        private float _resizedHeight;
        private BitmapData _leftBitmapData;
        private BitmapData _tiledBitmap;
        private BitmapData _rightBitmapData;
        private int _originalWidth;
        private int _originalHeight;
        private float _centerSize;
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Write-only, with no getter, so the base path cannot be read back from outside.
        /// </summary>
        public string BasePath
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        /// <summary>
        /// The width and height here are ints, unlike the float resized fields.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TiledBitmap(string firstImage, string tiledImage, string endImage, int width, int height) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TiledBitmap() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetImage(string filename1, string filename2, string filename3) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Draw() { }
        /// <summary>
        /// Takes the same arguments as the five-argument constructor.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadBitmap(string firstImage, string tiledImage, string endImage, int width, int height) { }
        /// <summary>
        /// Explicit interface member, callable only through an IFastAccess reference.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
