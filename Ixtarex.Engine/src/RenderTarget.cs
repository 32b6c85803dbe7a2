using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A texture that the engine renders into: post processes read one target and draw into
    /// another. The native side knows it by its texture's handle.
    /// </summary>
    public class RenderTarget : IDisposable
    {
        private string name;
        private int levels;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenderTarget(Texture texture)
        {
            AttachedTexture = texture;
        }

        /// <summary>
        /// A named target made for the views: kept in Named (found by RenderInfo.FindRenderTarget)
        /// until it is disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenderTarget(int width, int height, PixelFormat format, string name)
            : this(Texture.Create(name, width, height, format, false))
        {
            this.name = name;
            this.levels = 1;
            HasDepth = true;
            Named.Add(this);
        }

        /// <summary>
        /// The named targets made for the views, in the order they were made.
        /// </summary>
        internal static readonly System.Collections.Generic.List<RenderTarget> Named = new System.Collections.Generic.List<RenderTarget>();

        /// <summary>
        /// The target's name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// A new target of the given size and colour format; more than one level gives mipmaps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RenderTarget Create(string name, int width, int height, PixelFormat format, int levels, bool depth)
        {
            RenderTarget target = new RenderTarget(Texture.Create(name, width, height, format, levels > 1));
            target.name = name;
            target.levels = levels;
            target.HasDepth = depth;
            return target;
        }

        public Texture AttachedTexture { get; private set; }

        public int Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return AttachedTexture.Width; }
        }

        public int Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return AttachedTexture.Height; }
        }

        public PixelFormat ColorFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return AttachedTexture.Format; }
        }

        public bool HasDepth { get; set; }

        /// <summary>
        /// Set when the target no longer fits what it is used for and has to be acquired again.
        /// </summary>
        public bool IsDirty { get; set; }

        public float AspectRatio { get; set; }

        public bool Forced { get; set; }

        /// <summary>
        /// Makes the texture again at a new size; the same size keeps the texture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDimensions(int width, int height)
        {
            if (width == Width && height == Height)
                return;

            PixelFormat format = ColorFormat;
            AttachedTexture.Dispose();
            AttachedTexture = Texture.Create(name, width, height, format, levels > 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            AttachedTexture?.Dispose();
            AttachedTexture = null;
            Named.Remove(this);
        }
    }
}
