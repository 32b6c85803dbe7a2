using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
namespace UserInterface.Components
{
    /// <summary>
    /// Single-image control. Img and BasePath are setter-only.
    /// </summary>
    public class BitmapBase : Control, global::Ixtarex.Aspects.IFastAccess
    {
        private string _basePath;
        private string _img;
        private Bitmap bitmap;
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// The movie's sprite that this bitmap stands for.
        /// </summary>
        public Sprite Sprite { get; set; }

        public string BasePath
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        /// <summary>
        /// The only accessor is private, so outside code can neither read nor assign Bitmap through
        /// this property.
        /// </summary>
        private Bitmap Bitmap
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        public string Img
        {
            get
            {
                return _img;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _img = value;
                LoadBitmap(value);
            }
        }
        /// <summary>
        /// The bitmap data (a sheet) the image is taken from; Img names the image.
        /// </summary>
        public BitmapData BitmapData { get; set; }
        /// <summary>
        /// Tints the image fully to this colour (0xRRGGBB).
        /// </summary>
        public uint ColorizeToColor
        {
            set { UserInterface.Utilities.Colorize.Tint(this, value, 100); }
        }
        /// <summary>
        /// A new image of type T, to be named and added by the caller.
        /// </summary>
        public static T Instantiate<T>() where T : BitmapBase, new()
        {
            return new T();
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapBase() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BitmapBase(string img) { Img = img; }

        /// <summary>
        /// Whether the bitmap stands in its selected state.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Whether the bitmap's animation is held.
        /// </summary>
        public bool IsPaused { get; private set; }

        /// <summary>
        /// Holds (true) or resumes (false) the bitmap's animation.
        /// </summary>
        public void Pause(bool pause) { IsPaused = pause; }
        /// <summary>
        /// img is optional. Calling LoadBitmap() with no argument passes null.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadBitmap(string img = null)
        {
            // The image named (the one set before when none is): a blank one where its art is
            // missing; no name shows nothing.
            UnloadBitmap();
            img = img ?? _img;
            if (img == null)
                return;
            bitmap = new Bitmap(BitmapData.FromFile(_basePath + img));
            bitmap.Name = img;
            AddChild(bitmap);
        }
        /// <summary>
        /// Shows the image's frame of that number: the picture named as the image with the frame's
        /// number (icon_1, icon_2...).
        /// </summary>
        public void SetFrame(int frame)
        {
            if (_img != null)
                LoadBitmap(_img + "_" + frame);
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UnloadBitmap()
        {
            if (bitmap == null)
                return;
            RemoveChild(bitmap);
            bitmap = null;
        }
        /// <summary>
        /// Unloads the image and disposes of the control.
        /// </summary>
        /// <summary>
        /// Lays the loaded image over the bitmap's size again, once its width or height changed.
        /// </summary>
        public void UpdateSlice9Image()
        {
            if (bitmap == null)
                return;
            bitmap.Width = Width;
            bitmap.Height = Height;
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Sets the picture's width and height.
        /// </summary>
        public void SetSize(float width, float height) { Width = width; Height = height; }

        public void Destroy() { UnloadBitmap(); Dispose(); }
        /// <summary>
        /// Loads the idle animation (the image at path) that PlayIdleAnimation shows.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadIdleAnimation(string path) { LoadBitmap(path); }
        /// <summary>
        /// Shows the loaded idle animation.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PlayIdleAnimation(bool RegisterDrawCallback = true) { Visible = true; }
        /// <summary>
        /// ratio defaults to 0.5f, as it does for CenterV and CenterH.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Center(float ratio = 0.5f) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CenterV(float ratio = 0.5f) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CenterH(float ratio = 0.5f) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
        /// <summary>
        /// The values are implicitly numbered from zero: NoScale 0, NoScaleCentered 1, ExactFit 2.
        /// default(ScaleModeType) is NoScale. Reordering the values changes any number already
        /// stored.
        /// </summary>
        public enum ScaleModeType
        {
            NoScale,
            NoScaleCentered,
            ExactFit
        }
    }
}
