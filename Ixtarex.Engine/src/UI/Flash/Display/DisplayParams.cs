using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// How a display object is blended over what is below it (the values of the SWF format).
    /// </summary>
    public enum BlendMode
    {
        Normal = 1,
        Layer,
        Multiply,
        Screen,
        Lighten,
        Darken,
        Difference,
        Add,
        Subtract,
        Invert,
        Alpha,
        Erase,
        Overlay,
        HardLight,
    }

    internal enum DisplayMode
    {
        Normal,
    }

    /// <summary>
    /// The state a display object is drawn with, composed down the tree: each object concatenates
    /// its matrix onto its parent's, multiplies its alpha and sets its colour transform and blend
    /// mode. A value, as the DisplayParams that hold it: an object handed params composes onto its
    /// own copy, so what it composes reaches neither its parent nor its siblings.
    /// </summary>
    internal struct SwfTransform
    {
        internal Matrix Matrix = Matrix.Identity;
        internal float Alpha = 1f;
        internal ColorTransform? ColorTransform;
        internal BlendMode BlendMode = BlendMode.Normal;
        internal BitmapData Mask;
        internal BitmapData BitmapData;
        internal int idMatrix;
        internal Vector2 minCoords;
        internal Vector2 maxCoords;
        internal bool useState = true;

        /// <summary>
        /// The state at the top of a tree: no transform, opaque, blended normally.
        /// </summary>
        public SwfTransform()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SwfTransform Clone()
        {
            return (SwfTransform)MemberwiseClone();
        }

        /// <summary>
        /// An object's own blend mode wins over the inherited one, unless it is Normal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static BlendMode CombineBlendModes(BlendMode inherited, BlendMode own)
        {
            return own == BlendMode.Normal || own == 0 ? inherited : own;
        }
    }

    internal partial struct DisplayParams
    {
        private Matrix matrix;
        private ColorTransform colorTransform;
        private BlendMode blendMode;
        private bool matrixHasChanged;
        private List<DisplayCallback> displayCallbackList;
        private DisplayMode displayMode;

        internal SwfTransform transform;
        internal bool useBitmapCache;
        internal bool forceRender;

        /// <summary>
        /// The nine-slice grid the object is drawn with (Empty for none).
        /// </summary>
        internal Rectangle Scale9Grid;

        /// <summary>
        /// The colour transforms composed down the tree: the one multiplied onto what is drawn, and
        /// the one added to it.
        /// </summary>
        internal ColorTransform CxMul;
        internal ColorTransform CxAdd;

        /// <summary>
        /// The display object whose shape masks what is drawn; null for none.
        /// </summary>
        internal DisplayObject Mask;

        /// <summary>
        /// The transform from the object's space to the target's: the state's matrix.
        /// </summary>
        internal Matrix Matrix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return transform.Matrix; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { transform.Matrix = value; }
        }

        /// <summary>
        /// The last two parameters default to a null callback list and Normal mode, so callers need
        /// pass only matrix, color transform, blend mode and change flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DisplayParams(Matrix matrix, ColorTransform colorTransform, BlendMode blendMode, bool matrixHasChanged, List<DisplayCallback> displayCallbackList = null, DisplayMode displayMode = DisplayMode.Normal)
        {
            this.matrix = matrix;
            this.colorTransform = colorTransform;
            this.blendMode = blendMode;
            this.matrixHasChanged = matrixHasChanged;
            this.displayCallbackList = displayCallbackList;
            this.displayMode = displayMode;
            this.transform = new SwfTransform { Matrix = matrix, ColorTransform = colorTransform, BlendMode = blendMode };
            this.useBitmapCache = true;
            this.forceRender = false;
        }

        /// <summary>
        /// Params of a child, starting from a copy of its parent's state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DisplayParams(SwfTransform transform) : this(transform.Matrix, transform.ColorTransform ?? default(ColorTransform), transform.BlendMode, false)
        {
            this.transform = transform;
        }

        /// <summary>
        /// A copy of the state, for a child to compose its own onto.
        /// </summary>
        internal SwfTransform Params
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return transform.Clone(); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetMask(BitmapData mask)
        {
            transform.Mask = mask;
        }

        /// <summary>
        /// Masks with the bitmap the mask object's content is cached in (none before it is drawn
        /// through its cache). Generic, so that SetMask(null) stays the bitmap form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetMask<T>(T mask) where T : DisplayObject
        {
            SetMask(mask?.BitmapCache);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetUseBitmapCache(bool useBitmapCache)
        {
            this.useBitmapCache = useBitmapCache;
        }

        /// <summary>
        /// Draws with that bitmap from then on, placed by that matrix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetParameters(BitmapData bitmapData, Matrix matrix)
        {
            transform.BitmapData = bitmapData;
            transform.Matrix = matrix;
        }

        /// <summary>
        /// Whether bounds (in twips) show nothing: they are empty, or fall wholly outside the
        /// bitmap drawn with.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Reject(Rectangle bounds)
        {
            if (bounds.GetArea() <= 0f)
                return true;
            if (transform.BitmapData == null)
                return false;
            Rectangle pixels = Rectangle.TwipsToPixels(bounds);
            return pixels.X >= transform.BitmapData.Width || pixels.Y >= transform.BitmapData.Height || pixels.Right <= 0f || pixels.Y + pixels.Height <= 0f;
        }

        private Stack<SwfTransform> pushed;

        /// <summary>
        /// Saves the state, for Pop to bring it back once the children drew; gives its matrix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Matrix Push()
        {
            if (pushed == null)
                pushed = new Stack<SwfTransform>();
            pushed.Push(transform.Clone());
            return transform.Matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Pop()
        {
            transform = pushed.Pop();
        }

        private static readonly Stack<SwfTransform> renderTransforms = new Stack<SwfTransform>();

        /// <summary>
        /// Params of a render pass of their own (a mask, a cached bitmap), in a fresh state taken
        /// from a pool; FreeRenderParams gives it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DisplayParams GetRenderParams()
        {
            SwfTransform state = renderTransforms.Count > 0 ? renderTransforms.Pop() : new SwfTransform();
            state.Matrix = Matrix.Identity;
            state.Alpha = 1f;
            state.ColorTransform = null;
            state.BlendMode = BlendMode.Normal;
            state.Mask = null;
            state.BitmapData = null;
            state.useState = true;
            return new DisplayParams(state);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void FreeRenderParams()
        {
            renderTransforms.Push(transform);
        }
    }

	internal partial struct DisplayCallback
    {
        private DisplayObject displayObject;
        private DisplayParams displayParams;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DisplayCallback(DisplayObject displayObject, DisplayParams displayParams)
        {
            // DisplayParams is a struct, so this field holds its own copy; later changes to the
            // caller's value do not reach it.
            this.displayObject = displayObject;
            this.displayParams = displayParams;
        }
    }
}
