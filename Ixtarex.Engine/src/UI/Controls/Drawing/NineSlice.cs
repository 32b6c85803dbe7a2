/*
 * A Control for a nine-slice image. It holds the original and resized width and height, the image
 * path and its BitmapData, and the centre region given either as a Rectangle or as a single size.
 * Constructors come in two families, taking the image as a file name or as a Type, each with just
 * a size, a centre size or a centre Rectangle.
 */
using System;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Controls.Drawing
{
    public class NineSlice : Control
    {

        float _originalWidth;

        float _originalHeight;

        BitmapData _bitmapData;

        float _resizedWidth;

        float _resizedHeight;

        string _imagePath;

        Rectangle _centerRect;

        float _centerSize;

        /// <summary>
        /// The setters write their fields directly and call nothing else, so setting a size does
        /// not by itself call Resize or Draw.
        /// </summary>
        public float ResizedWidth {[MethodImpl(MethodImplOptions.NoInlining)] set { _resizedWidth = value; }}

        public float ResizedHeight {[MethodImpl(MethodImplOptions.NoInlining)] set { _resizedHeight = value; }}

        public string ImagePath {[MethodImpl(MethodImplOptions.NoInlining)] set { _imagePath = value; }}

        /// <summary>
        /// CenterRect is the only property here that can also be read back.
        /// </summary>
        public Rectangle CenterRect { get { return _centerRect; } [MethodImpl(MethodImplOptions.NoInlining)] set { _centerRect = value; }}

        public float CenterSize {[MethodImpl(MethodImplOptions.NoInlining)] set { _centerSize = value; }}

        /// <summary>
        /// A nine-slice of a screen's timeline, its image and size set later.
        /// </summary>
        public NineSlice()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NineSlice(string filename, float width, float height)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NineSlice(string filename, float width, float height, float centerSize)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NineSlice(string filename, float width, float height, Rectangle rect)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NineSlice(Type className, float width, float height)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NineSlice(Type className, float width, float height, float centerSize)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NineSlice(Type className, float width, float height, Rectangle rect)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Resize(float width, float height)
        {
        }

        /// <summary>
        /// SetImage is overloaded to match the two constructor families: one takes a file name, the
        /// other a Type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetImage(string filename)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetImage(Type className)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Draw()
        {
        }
    }
}
