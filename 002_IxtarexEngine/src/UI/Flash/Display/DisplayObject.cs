namespace Ixtarex.Engine.UI.Flash.Display
{
    using Ixtarex.Aspects;
    using Ixtarex.Templates;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Geom;
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Ixtarex.Engine.UI.Flash.Filters;
    using System.ComponentModel;

    [FastAccess(), DebuggerDisplay("{Path}")]
    public abstract class DisplayObject : EventDispatcher, ITemplatable
    {
        internal int cachedIndex = -1;
        private const int MaxDepth = 0x80;
        private TObject template;
        private ITemplateConverter templateConverter;
        private string templateLayer;
        [Browsable(false)]
        public TObject Template
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.template;
            }
        }

        [Browsable(false), TemplateIgnore(true)]
        TObject ITemplatable.DefaultTemplate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Templates are cached per concrete runtime type, which all instances of that type
                // share. A null result from the loader is not cached, so the loader is asked again
                // on the next call.
                Type type = base.GetType();
                if (!defaultTemplates.ContainsKey(type))
                {
                    TObject template = DrawableTemplateLoader.Intance.GetTemplate(type);
                    if (template != null)
                    {
                        defaultTemplates.Add(type, template);
                    }
                    else
                    {
                        return null;
                    }
                }
                return defaultTemplates[type];
            }
        }

        [Browsable(false), TemplateIgnore(true)]
        TObject ITemplatable.Template { [MethodImpl(MethodImplOptions.NoInlining)] set { this.template = value; } }
        [Browsable(false), TemplateIgnore(true)]
        ITemplateConverter ITemplatable.TemplateConverter { [MethodImpl(MethodImplOptions.NoInlining)] set { this.templateConverter = value; } }
        [Browsable(false), TemplateIgnore(true)]
        string ITemplatable.TemplateLayer { [MethodImpl(MethodImplOptions.NoInlining)] set { this.templateLayer = value; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTemplateOverride(TName name, bool value)
        {
            // The override set is created only when the first name is added. Removing a name with
            // no set, or one not present, does nothing.
            if (value)
            {
                if (this.overrides == null)
                {
                    this.overrides = new HashSet<TName>();
                }
                this.overrides.Add(name);
            }
            else if (this.overrides != null)
            {
                this.overrides.Remove(name);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ITemplatable.SetTemplateChild(string name, ITemplatable child)
        {
            this.SetAsTemplateChild(name, child);
        }

        public ClassType ClassType { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }
        private DisplayObjectContainer parent;
        public DisplayObjectContainer Parent { get { return this.parent; } [MethodImpl(MethodImplOptions.NoInlining)]
        internal set { this.parent = value; } }
        private Matrix matrix;
        public Matrix Matrix { get { return this.matrix; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.matrix = value; } }
        public ColorTransform ColorTransform { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        private Stage stage;
        public Stage Stage { get { return this.stage; } [MethodImpl(MethodImplOptions.NoInlining)]
        internal set { this.SetStage(value); } }
        private EventHandler addedToStage;
        public event EventHandler AddedToStage { [MethodImpl(MethodImplOptions.NoInlining)]
        add { this.addedToStage += value; } [MethodImpl(MethodImplOptions.NoInlining)]
        remove { this.addedToStage -= value; } }
        private EventHandler removedFromStage;
        public event EventHandler RemovedFromStage { [MethodImpl(MethodImplOptions.NoInlining)]
        add { this.removedFromStage += value; } [MethodImpl(MethodImplOptions.NoInlining)]
        remove { this.removedFromStage -= value; } }
        private int id;
        public int ID { get { return this.id; } [MethodImpl(MethodImplOptions.NoInlining)]
        internal set { this.id = value; } }
        private int depth;
        public int Depth { get { return this.depth; } [MethodImpl(MethodImplOptions.NoInlining)]
        internal set { this.depth = value; } }
        private int clipDepth;
        public int ClipDepth { get { return this.clipDepth; } [MethodImpl(MethodImplOptions.NoInlining)]
        internal set { this.clipDepth = value; } }
        private string name;
        public string Name { get { return this.name; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.name = value; } }
        private bool visible;
        [Category("Display")]
        public float Alpha { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Category("Display")]
        public float AbsoluteAlpha { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }
        private bool cacheAsBitmap;
        [Category("Display")]
        public bool Visible { get { return this.visible; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.visible = value; } }
        [Category("Display")]
        public bool AbsoluteVisible { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        [Category("Size")]
        public virtual float Width { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Category("Size")]
        public virtual float Height { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Category("Size")]
        public Vector2 Size { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }

        internal bool ImplementsAdvance { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }
        internal bool ImplementsPreRender { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }
        [Browsable(false)]
        public float X { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float Y { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float Z { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float ScaleX { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float ScaleY { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float ScaleZ { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float RotationX { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float RotationY { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float RotationZ { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Category("Transform")]
        public Vector3 Translation { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Category("Transform")]
        public Vector3 Scale { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Category("Transform")]
        public Vector3 Rotation { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Category("Display")]
        public DisplayObject Mask { get { return this.mask; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.SetMask(value); } }
        [Category("Display")]
        public bool CacheAsBitmap { get { return this.cacheAsBitmap; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.cacheAsBitmap = value; } }
        private BlendMode blendMode;
        [Category("Display")]
        public BlendMode BlendMode { get { return this.blendMode; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.blendMode = value; } }
        protected Filter[] filters;
        [Category("Display")]
        public virtual Filter[] Filters { get { return this.filters; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.filters = value; } }
        private HashSet<TName> overrides;
        private static Dictionary<Type, TObject> defaultTemplates = new Dictionary<Type, TObject>();

        public class DisplayObjectOrderComparer : IComparer<DisplayObject>
        {
            private int indicesCount1;
            private int[] indices1;
            private int indicesCount2;
            private int[] indices2;

            /// <summary>
            /// Each comparer owns two index buffers of MaxDepth (128) entries, allocated once and
            /// reused for every comparison.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public DisplayObjectOrderComparer()
            {
                this.indicesCount1 = 0;
                this.indices1 = new int[0x80];
                this.indicesCount2 = 0;
                this.indices2 = new int[0x80];
            }
        }

        private class PositionParams
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public PositionParams()
            {
            }
        }

        /// <summary>
        /// These are bit flags, so Advance and PreRender can combine, giving 3.
        /// </summary>
        [Flags]
        private enum ImplementedCallbacks : byte
        {
            None = 0,
            Advance = 1,
            PreRender = 2
        }

        protected internal struct MatrixCache
        {
            /// <summary>
            /// The version increments only on the clean-to-dirty transition, so repeated
            /// invalidations before the next recompute count once. Because this is a struct,
            /// calling it on a copy, such as a property's returned value, leaves the stored cache
            /// unchanged.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Invalidate()
            {
                if (this.IsDirty != true)
                {
                    this.IsDirty = true;
                    this.VersionID++;
                }
            }

            public int VersionID { get { return this.versionID; } [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.versionID = value; } }
            private Matrix matrix;
            public Matrix Matrix { get { return this.matrix; } [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.matrix = value; } }
            private int versionID;
            private bool isDirty;
            public bool IsDirty { get { return this.isDirty; } [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.isDirty = value; } }
        }
        private static ConcurrentDictionary<Type, ImplementedCallbacks> implementsAdvanceCache = new ConcurrentDictionary<Type, ImplementedCallbacks>();
        private ImplementedCallbacks implementedCallbacks;

        /// <summary>
        /// Cached bitmap content, local bounds and world bounds are marked stale together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvalidateCache()
        {
            this.bitmapContentChanged = true;
            this.boundChanged = true;
            this.worldBoundChanged = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Advance(ref TimeSpan dt)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayBitmapCache(DisplayParams displayParams)
        {
            GLManager manager = GLManager.GLMana;
            if (manager != null)
            {
                if (bitmapCache == null)
                {
                    // The cache is sized once, when it is still null, from LocalBounds rounded up.
                    // For example, a width of 10.2 gives 11 pixels. Later bound changes do not
                    // reallocate it here.
                    bitmapCache = new BitmapData((int)Math.Ceiling((double)this.LocalBounds.width), (int)Math.Ceiling((double)this.LocalBounds.height));
                }
                DisplayParams renderParams = DisplayParams.GetRenderParams();
                renderParams.SetParameters(bitmapCache, Matrix.Identity);
                renderParams.SetMask(mask);
                renderParams.transform.ColorTransform = displayParams.transform.ColorTransform;
                // The render target must be set before DisplayRender so the content lands in the
                // cache. Content is redrawn only after InvalidateCache, so an unchanged object
                // reuses the cached pixels.
                manager.SetRenderTarget(bitmapCache);
                {
                    if (bitmapContentChanged != false)
                    {
                        this.DisplayRender(renderParams);
                        bitmapContentChanged = false;
                    }
                }
                manager.UnsetRenderTarget(bitmapCache);
                // The caller's params are pointed at the cache bitmap with this object's matrix.
                // The pooled renderParams is returned only after this step.
                displayParams.SetParameters(bitmapCache, this.matrix);
                renderParams.FreeRenderParams();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Display(DisplayParams displayParams)
        {
            // The transform is composed before the mask and draw steps so that both use the
            // accumulated parent-times-own transform.
            this.matrix.Concat(displayParams.transform.Matrix);
            displayParams.transform.Matrix = this.matrix;
            // Alpha multiplies down the tree. For example, a parent at 0.5 and a child at 0.5 draw
            // at 0.25. The color transform replaces the inherited one instead of combining with
            // it.
            displayParams.transform.Alpha *= this.Alpha;
            displayParams.transform.ColorTransform = this.ColorTransform;
            BlendMode num = SwfTransform.CombineBlendModes(displayParams.transform.BlendMode, this.BlendMode);
            // The inherited blend mode is replaced only when the combined mode has the Overlay bit
            // set.
            if ((num & BlendMode.Overlay) != 0)
            {
                displayParams.transform.BlendMode = num;
            }

            // An own mask takes two passes against the pure white target, with bitmap caching off
            // so neither pass goes through DisplayBitmapCache. The first pass draws this object.
            // The second draws the mask with its own matrix concatenated onto this object's
            // already composed one, plus its own color transform, alpha and blend mode. The mask
            // is cleared from displayParams at the end.
            if (this.mask != null)
            {
                DisplayParams renderParams = DisplayParams.GetRenderParams();
                renderParams.SetParameters(BitmapData.pureWhiteBitmapData, Matrix.Identity);
                renderParams.SetUseBitmapCache(false);
                renderParams.SetMask(displayParams.transform.Mask);
                displayParams.SetMask(renderParams.transform.BitmapData);
                DisplayRender(renderParams);

                renderParams.SetParameters(BitmapData.pureWhiteBitmapData, Matrix.Identity);
                renderParams.SetUseBitmapCache(false);
                renderParams.SetMask(null);
                this.mask.matrix.Concat(displayParams.transform.Matrix);
                renderParams.transform.Matrix = this.mask.matrix;
                renderParams.transform.ColorTransform = this.mask.ColorTransform;
                renderParams.transform.Alpha *= this.mask.Alpha;

                BlendMode maskBlendMode = SwfTransform.CombineBlendModes(displayParams.transform.BlendMode, this.mask.BlendMode);
                if ((maskBlendMode & BlendMode.Overlay) != 0)
                {
                    renderParams.transform.BlendMode = maskBlendMode;
                }

                mask.DisplayRender(renderParams);
                renderParams.FreeRenderParams();
                displayParams.SetMask(null);
            }
            else
            {
                // An inherited mask is drawn through a separate pass only for an object with no
                // filters, no bitmap cache and no role as a mask. In every other case the
                // inherited mask is dropped from displayParams before this object draws.
                if (((displayParams.transform.Mask != null) && (this.filters == null)) && ((this.bitmapCache == null) && (this.IsMask == false)))
                {
                    displayParams.transform.BitmapData.Bind(false);
                    DisplayParams renderParams = DisplayParams.GetRenderParams();
                    renderParams.SetParameters(BitmapData.pureWhiteBitmapData, Matrix.Identity);
                    renderParams.SetUseBitmapCache(false);
                    renderParams.SetMask(displayParams.transform.Mask);
                    DisplayRender(renderParams);
                    renderParams.FreeRenderParams();
                }
                else
                {
                    displayParams.transform.Mask = null;
                }
            }

            // The cache path is taken only if the caller allows caching and a cache already exists
            // or CacheAsBitmap is set. The early return stops the object being drawn a second time
            // directly.
            if (displayParams.useBitmapCache != false)
            {
                if ((this.bitmapCache != null) || (this.cacheAsBitmap != false))
                {
                    this.DisplayBitmapCache(displayParams);
                    return;
                }
            }
            DisplayRender(displayParams);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DisplayRender(DisplayParams displayParams)
        {
            // The full DoDisplay path runs when rendering is forced, bounds changed, the blend
            // mode is 0 or differs from the inherited one, alpha is not 1, a color transform is
            // set, any mask applies, or filters are non-empty. Otherwise only DoHitShape runs,
            // with useState switched off for that call and switched back on afterwards.
            if (((displayParams.forceRender != false) || (this.boundChanged != false)) || (((this.BlendMode == 0) || (this.BlendMode != displayParams.transform.BlendMode)) || ((this.Alpha != 1f) || ((this.ColorTransform != null) || ((displayParams.transform.Mask != null) || ((this.mask != null) || ((this.filters != null) && (this.filters.Length != 0))))))))
            {
                this.DoDisplay(displayParams);
            }
            else
            {
                displayParams.transform.useState = false;
                this.DoHitShape(displayParams);
                displayParams.transform.useState = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void DoHitShape(DisplayParams displayParams)
        {
            // This only updates the GL transform state for bounds that are not rejected. Nothing
            // is drawn.
            Rectangle worldBounds = this.WorldBounds;
            if (displayParams.Reject(worldBounds) == false)
            {
                GLRenderer.ModifyTransform(Nice30.DisplayState.GetState(), displayParams.transform);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void DoDisplay(DisplayParams displayParams)
        {
            Rectangle worldBounds = this.WorldBounds;
            // The base draws its world bounds converted from twips to pixels. Rejected bounds draw
            // nothing.
            if (displayParams.Reject(worldBounds) == false)
            {
                GLRenderer.ModifyTransform(Nice30.DisplayState.GetState(), displayParams.transform);
                BitmapData.DrawRectangle(Rectangle.TwipsToPixels(worldBounds), displayParams.transform);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void Trace(string padding)
        {
            // Each tree level adds four spaces of indent.
            IEnumerator enumerator = this.Children;
            try
            {
                while (enumerator.MoveNext() != false)
                {
                    ((DisplayObject)enumerator.Current).Trace(padding + "    ");
                }
            }
            finally
            {
            }
        }

        protected internal MatrixCache AbsoluteMatrixCache { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }
        private Matrix AbsoluteMatrixInverseCache { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        [Category("Size")]
        public Rectangle LocalBounds { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }
        public Rectangle WorldBounds { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DispatchCaptureEvent(FunctionDelegate captureFunc, FunctionDelegate bubbleFunc, object sender, Event e)
        {
            // The stack holds the ancestors from Parent up to, but excluding, Root. Popping
            // therefore runs capture from the outermost ancestor inward, and the object itself is
            // never dispatched here.
            Stack<DisplayObject> stack = new Stack<DisplayObject>();
            for (DisplayObject obj2 = this.Parent; (obj2 != null) && (obj2 != base.Root); obj2 = obj2.Parent)
            {
                stack.Push(obj2);
            }
            try
            {
                while (stack.Count > 0)
                {
                    DisplayObject obj3 = stack.Pop();
                    obj3.DispatchEvent(captureFunc, sender, e);
                    // If the target is still unset after an ancestor's handler, it becomes that
                    // ancestor, which on the first pop is the outermost one.
                    if (e.target == null)
                    {
                        e.target = obj3;
                    }
                }
            }
            finally
            {
            }
            // Bubbling runs from Parent outward and again stops before Root. A null bubbleFunc
            // gives capture only.
            if (bubbleFunc != null)
            {
                for (DisplayObject obj4 = this.Parent; (obj4 != null) && (obj4 != base.Root); obj4 = obj4.Parent)
                {
                    obj4.DispatchEvent(bubbleFunc, sender, e);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void DispatchEvent(FunctionDelegate func, object sender, Event e)
        {
            base.DispatchEvent(func, sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void SetStage(Stage value)
        {
            // Assigning the current stage again does nothing. The new stage's view is invalidated
            // before AddedToStage fires. RemovedFromStage fires only when the stage becomes null,
            // so a direct move between two stages raises AddedToStage alone.
            if (this.stage != value)
            {
                this.stage = value;
                this.advancingStage = value;
                this.OnAdvancingChanged();
                if (this.stage != null)
                {
                    this.Stage.InvalidateView();
                    if (this.addedToStage != null)
                    {
                        this.addedToStage(this, EventArgs.Empty);
                    }
                }
                else if (this.removedFromStage != null)
                {
                    this.removedFromStage(this, EventArgs.Empty);
                }
            }
        }

        private bool needsAdvance;
        private bool advancing;

        public bool NeedsAdvance { get { return this.needsAdvance; } [MethodImpl(MethodImplOptions.NoInlining)]
        set {
                if (this.needsAdvance != value)
                {
                    this.needsAdvance = value;
                    this.UpdateAdvancing();
                }
            }
        }

        public bool Advancing { get { return this.advancing; } [MethodImpl(MethodImplOptions.NoInlining)]
        private set {
                if (this.advancing != value)
                {
                    this.advancing = value;
                    this.OnAdvancingChanged();
                }
            }
        }

        private bool rooted;
        private Stage advancingStage;

        public virtual bool Rooted { get { return this.rooted; } [MethodImpl(MethodImplOptions.NoInlining)]
        set {
                if (this.rooted != value)
                {
                    this.rooted = value;
                    // An object without a stage takes Root as its stage whenever Rooted changes.
                    // An object already on a stage is detached only when un-rooted and that stage
                    // has no Root.
                    if (this.stage == null)
                    {
                        this.SetStage(base.Root);
                    }
                    else if ((this.stage.Root == null) && (value == false))
                    {
                        this.SetStage(null);
                    }
                }
            }
        }

        private bool shouldAdvance;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAdvancing()
        {
            // This acts only when Advancing disagrees with whether an advancing stage is held. It
            // either unregisters from the held stage or registers with the current stage, if there
            // is one.
            if (this.Advancing != (this.advancingStage != null))
            {
                if (this.Advancing != false)
                {
                    this.advancingStage.StopAdvancing(this);
                    this.advancingStage = null;
                }
                else
                {
                    this.advancingStage = this.stage;
                    if (this.advancingStage != null)
                    {
                        this.advancingStage.StartAdvancing(this);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAdvancingChanged()
        {
            // The flag is true while advance is requested or the object is on a stage. The parent
            // is notified on every call, even when the flag did not change.
            bool flag = (this.needsAdvance != false) || (this.stage != null);
            if (this.shouldAdvance != flag)
            {
                this.shouldAdvance = flag;
            }

            if (this.parent != null)
            {
                this.parent.OnChildAdvancingChanged();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetMask(DisplayObject newMask)
        {
            // The old mask is unflagged before reassignment, so only the current mask has IsMask
            // set. Reassigning the same object leaves it flagged, and null just clears the flag.
            // Bounds and cached content depend on the mask, so the cache is invalidated.
            if (this.mask != null)
            {
                this.mask.isMask = false;
            }
            this.mask = newMask;
            if (this.mask != null)
            {
                this.mask.isMask = true;
            }
            this.InvalidateCache();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void InnerPropertyChanged(object innerObject)
        {
        }

        /// <summary>
        /// Calls to this method and its arguments are compiled away unless DEBUG_ADVANCE_LIST is
        /// defined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), Conditional("DEBUG_ADVANCE_LIST")]
        protected static void CheckAdvanceList(DisplayObject displayObject)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining), Conditional("DEBUG_ADVANCE_LIST")]
        protected static void SetIsInAdvanceList(DisplayObject displayObject, bool isInAdvanceList)
        {
        }

        public string Path { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }
        internal bool AddedByPlaylist { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }

        private PositionParams posParams;
        private bool bitmapContentChanged;
        private bool boundChanged;
        private bool worldBoundChanged;
        private bool matrixIsDirty;
        private bool isMask;

        internal bool IsMask { [MethodImpl(MethodImplOptions.NoInlining)]
        get {
                return this.isMask;
            } }

        private BitmapData bitmapCache;
        private Rectangle boundCache;
        private Rectangle worldBoundCache;
        private DisplayObject mask;
        private MatrixCache worldMatrixCache;
        private MatrixCache parentWorldMatrixCache;
        private MatrixCache worldMatrixInverseCache;
    }
}
