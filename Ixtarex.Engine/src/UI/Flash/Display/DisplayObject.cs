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
                    TObject template = DrawableTemplateLoader.Instance.GetTemplate(type);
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
        TObject ITemplatable.Template { get { return this.template; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.template = value; } }
        [Browsable(false), TemplateIgnore(true)]
        ITemplateConverter ITemplatable.TemplateConverter { get { return this.templateConverter; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.templateConverter = value; } }
        [Browsable(false), TemplateIgnore(true)]
        string ITemplatable.TemplateLayer { get { return this.templateLayer; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.templateLayer = value; } }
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

        /// <summary>
        /// A display object that a template names as a member of a container becomes its child,
        /// under that name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetAsTemplateChild(string name, ITemplatable child)
        {
            DisplayObject displayObject = child as DisplayObject;
            DisplayObjectContainer container = this as DisplayObjectContainer;
            if (displayObject != null && container != null)
            {
                displayObject.Name = name;
                container.AddChild(displayObject);
            }
        }

        /// <summary>
        /// A new object is visible, opaque, unscaled and at its parent's origin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected DisplayObject()
        {
            this.matrix = Matrix.Identity;
            this.visible = true;
            this.Alpha = 1f;
        }

        public ClassType ClassType { [MethodImpl(MethodImplOptions.NoInlining)]
        get; internal set; }
        private DisplayObjectContainer parent;
        public DisplayObjectContainer Parent { get { return this.parent; } [MethodImpl(MethodImplOptions.NoInlining)]
        internal set { this.parent = value; } }

        /// <summary>
        /// Takes this object off its parent's display list; false when it had none.
        /// </summary>
        public bool RemoveFromParent()
        {
            if (this.parent == null)
                return false;
            this.parent.RemoveChild(this);
            return true;
        }
        private Matrix matrix;
        public Matrix Matrix { get { return this.matrix; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.matrix = value; } }
        public ColorTransform ColorTransform { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        /// <summary>
        /// The colour transforms the object is placed with: the one multiplied onto what it draws,
        /// and the one added to it.
        /// </summary>
        public ColorTransform CxMul { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        public ColorTransform CxAdd { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        private Stage stage;
        public Stage Stage { get { return this.stage; } [MethodImpl(MethodImplOptions.NoInlining)]
        internal set { this.SetStage(value); } }
        /// <summary>
        /// Device pixels a stage pixel covers: the stage's contents scale factor; 1 off a stage.
        /// </summary>
        protected internal float ContentScaleFactor { get { return this.stage != null ? this.stage.ContentsScaleFactor : 1f; } }
        private EventHandler addedToStage;
        public event EventHandler AddedToStage { [MethodImpl(MethodImplOptions.NoInlining)]
        add { this.addedToStage += value; } [MethodImpl(MethodImplOptions.NoInlining)]
        remove { this.addedToStage -= value; } }
        private EventHandler removedFromStage;
        public event EventHandler RemovedFromStage { [MethodImpl(MethodImplOptions.NoInlining)]
        add { this.removedFromStage += value; } [MethodImpl(MethodImplOptions.NoInlining)]
        remove { this.removedFromStage -= value; } }
        /// <summary>
        /// Raised once the object was added to a stage (AddedToStage).
        /// </summary>
        public event EventHandler WasAddedToStage { [MethodImpl(MethodImplOptions.NoInlining)]
        add { this.AddedToStage += value; } [MethodImpl(MethodImplOptions.NoInlining)]
        remove { this.AddedToStage -= value; } }
        /// <summary>
        /// Raised once the object was removed from its stage (RemovedFromStage).
        /// </summary>
        public event EventHandler WasRemovedFromStage { [MethodImpl(MethodImplOptions.NoInlining)]
        add { this.RemovedFromStage += value; } [MethodImpl(MethodImplOptions.NoInlining)]
        remove { this.RemovedFromStage -= value; } }
        /// <summary>
        /// Adds the listener to the event of that type: AddedToStage, RemovedFromStage, or the
        /// frames (ENTER_FRAME: once a frame, on the UI ticker).
        /// </summary>
        public void AddEventListener(EventType type, EventHandler listener)
        {
            switch (type)
            {
                case EventType.ADDED_TO_STAGE:
                    this.AddedToStage += listener;
                    break;
                case EventType.REMOVED_FROM_STAGE:
                    this.RemovedFromStage += listener;
                    break;
                case EventType.ENTER_FRAME:
                    Ixtarex.Engine.UI.Animation.Ticker.Instance.Tick += FrameListener(listener);
                    break;
            }
        }
        /// <summary>
        /// Takes the listener off the event of that type.
        /// </summary>
        public void RemoveEventListener(EventType type, EventHandler listener)
        {
            switch (type)
            {
                case EventType.ADDED_TO_STAGE:
                    this.AddedToStage -= listener;
                    break;
                case EventType.REMOVED_FROM_STAGE:
                    this.RemovedFromStage -= listener;
                    break;
                case EventType.ENTER_FRAME:
                    Ixtarex.Engine.UI.Animation.Ticker.Instance.Tick -= FrameListener(listener);
                    break;
            }
        }
        /// <summary>
        /// The listener as a ticker handler: the same method on the same object, so the one made
        /// to remove it equals the one added.
        /// </summary>
        private static Ixtarex.Engine.UI.Animation.Ticker.TickEventHandler FrameListener(EventHandler listener)
        {
            return (Ixtarex.Engine.UI.Animation.Ticker.TickEventHandler)Delegate.CreateDelegate(typeof(Ixtarex.Engine.UI.Animation.Ticker.TickEventHandler), listener.Target, listener.Method);
        }
        /// <summary>
        /// The handlers run once a frame on the UI ticker, by the name of their animation.
        /// </summary>
        private Dictionary<string, Ixtarex.Engine.UI.Animation.Ticker.TickEventHandler> animationListeners;
        /// <summary>
        /// Runs the handler once a frame under the animation's name, in place of one of that name.
        /// </summary>
        public void SetAnimationListener(string name, Ixtarex.Engine.UI.Animation.Ticker.TickEventHandler handler)
        {
            this.RemoveAnimationListener(name);
            if (this.animationListeners == null)
                this.animationListeners = new Dictionary<string, Ixtarex.Engine.UI.Animation.Ticker.TickEventHandler>();
            this.animationListeners[name] = handler;
            Ixtarex.Engine.UI.Animation.Ticker.Instance.Tick += handler;
        }
        public void RemoveAnimationListener(string name)
        {
            Ixtarex.Engine.UI.Animation.Ticker.TickEventHandler handler;
            if (name == null || this.animationListeners == null || !this.animationListeners.TryGetValue(name, out handler))
                return;
            Ixtarex.Engine.UI.Animation.Ticker.Instance.Tick -= handler;
            this.animationListeners.Remove(name);
        }
        /// <summary>
        /// Stops the animation of that name (none for a null name).
        /// </summary>
        public void StopAnimation(string name)
        {
            this.RemoveAnimationListener(name);
        }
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
        /// <summary>
        /// A value its owner keeps with the object (an id, a record); the display list never reads it.
        /// </summary>
        public object Tag { get; set; }
        private bool visible;
        [Category("Display")]
        public float Alpha { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Category("Display")]
        public float AbsoluteAlpha { [MethodImpl(MethodImplOptions.NoInlining)]
        get { return this.parent == null ? this.Alpha : this.Alpha * this.parent.AbsoluteAlpha; } }
        private bool cacheAsBitmap;
        [Category("Display")]
        public bool Visible { get { return this.visible; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.visible = value; } }
        /// <summary>
        /// Shows or hides the object, as setting Visible does.
        /// </summary>
        public void SetVisible(bool visible) { Visible = visible; }
        /// <summary>
        /// Whether the object is shown (its own Visible).
        /// </summary>
        public bool GetVisible() { return Visible; }
        /// <summary>
        /// An inactive object is out of play: it is not shown (Visible).
        /// </summary>
        public void SetActive(bool active) { Visible = active; }
        /// <summary>
        /// This object as a sprite; null when it is none.
        /// </summary>
        public Sprite AsSprite() { return this as Sprite; }
        /// <summary>
        /// This object as a textfield; null when it is none.
        /// </summary>
        public Ixtarex.Engine.UI.Flash.Text.Textfield AsTextField() { return this as Ixtarex.Engine.UI.Flash.Text.Textfield; }
        /// <summary>
        /// Wakes the object before it is used: the children its symbol's timeline holds are made
        /// now (each empty mc_*, tf_* ... field gets its blank child), as the library does for an
        /// instance it creates.
        /// </summary>
        public void InvokeAwake() { Library.FillSlots(this); }
        [Category("Display")]
        public bool AbsoluteVisible { [MethodImpl(MethodImplOptions.NoInlining)]
        get { return this.visible && (this.parent == null || this.parent.AbsoluteVisible); } }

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
        public float X { get { return this.matrix.Tx; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.matrix.Tx = value; this.InvalidateCache(); } }
        [Browsable(false)]
        public float Y { get { return this.matrix.Ty; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.matrix.Ty = value; this.InvalidateCache(); } }
        /// <summary>
        /// Places the object at x, y.
        /// </summary>
        public void SetPosition(float x, float y) { X = x; Y = y; }
        /// <summary>
        /// The local point that sits at the object's position: the object and its children draw
        /// offset by it.
        /// </summary>
        public IntPoint Pivot { get; set; }
        /// <summary>
        /// This object as the class T that its symbol stands for.
        /// </summary>
        public T Cast<T>() where T : DisplayObject { return (T)this; }
        /// <summary>
        /// Detaches the object from its parent, if it has one.
        /// </summary>
        public void Remove() { if (this.parent != null) this.parent.RemoveChild(this); }
        [Browsable(false)]
        public float Z { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float ScaleX { get { return this.scaleX; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.SetScaleRotation(value, this.scaleY, this.rotationZ); } }
        [Browsable(false)]
        public float ScaleY { get { return this.scaleY; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.SetScaleRotation(this.scaleX, value, this.rotationZ); } }
        [Browsable(false)]
        public float ScaleZ { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float RotationX { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        [Browsable(false)]
        public float RotationY { get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }
        /// <summary>
        /// Degrees, clockwise on the screen (y points down).
        /// </summary>
        [Browsable(false)]
        public float RotationZ { get { return this.rotationZ; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.SetScaleRotation(this.scaleX, this.scaleY, value); } }

        /// <summary>
        /// The scales and rotation as they were set (a mirror keeps its negative scale when the
        /// object then turns); the matrix is made from them.
        /// </summary>
        private float scaleX = 1f, scaleY = 1f, rotationZ;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetScaleRotation(float scaleX, float scaleY, float rotation)
        {
            this.scaleX = scaleX;
            this.scaleY = scaleY;
            this.rotationZ = rotation;
            double radians = rotation * System.Math.PI / 180.0;
            float cos = (float)System.Math.Cos(radians);
            float sin = (float)System.Math.Sin(radians);
            this.matrix.A = scaleX * cos;
            this.matrix.B = scaleX * sin;
            this.matrix.C = -scaleY * sin;
            this.matrix.D = scaleY * cos;
            this.InvalidateCache();
        }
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
        private DisplayObjectBit flagBits;
        /// <summary>
        /// State bits others set on the object (a tween in progress, ...).
        /// </summary>
        public DisplayObjectBit FlagBits { get { return this.flagBits; } [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.flagBits = value; } }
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

            /// <summary>
            /// Draw order: an object comes after its parent, and after everything its lower
            /// siblings hold. Objects of different trees compare equal.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public int Compare(DisplayObject x, DisplayObject y)
            {
                this.indicesCount1 = Fill(x, this.indices1);
                this.indicesCount2 = Fill(y, this.indices2);
                int count = System.Math.Min(this.indicesCount1, this.indicesCount2);
                for (int i = 0; i < count; i++)
                {
                    if (this.indices1[i] != this.indices2[i])
                        return this.indices1[i].CompareTo(this.indices2[i]);
                }
                return this.indicesCount1.CompareTo(this.indicesCount2);
            }

            /// <summary>
            /// The child indices from the top of the tree down to the object.
            /// </summary>
            private static int Fill(DisplayObject obj, int[] indices)
            {
                int depth = 0;
                for (DisplayObject o = obj; o.Parent != null && depth < MaxDepth; o = o.Parent)
                    depth++;
                int i = depth;
                for (DisplayObject o = obj; o.Parent != null && i > 0; o = o.Parent)
                    indices[--i] = o.Parent.GetChildIndex(o);
                return depth;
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

        /// <summary>
        /// The transform set on the object takes effect now rather than at its next drawing: its
        /// matrix is read where it is needed, so what is left is that the bounds and the content
        /// drawn under the old one are worked out afresh.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ValidateTransformNow()
        {
            this.InvalidateCache();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Advance(ref TimeSpan dt)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayBitmapCache(DisplayParams displayParams)
        {
            {
                if (bitmapCache == null)
                {
                    // The cache is sized once, when it is still null, from LocalBounds rounded up.
                    // For example, a width of 10.2 gives 11 pixels. Later bound changes do not
                    // reallocate it here.
                    bitmapCache = new BitmapData((int)System.Math.Ceiling((double)this.LocalBounds.Width), (int)System.Math.Ceiling((double)this.LocalBounds.Height));
                }
                DisplayParams renderParams = DisplayParams.GetRenderParams();
                renderParams.SetParameters(bitmapCache, Matrix.Identity);
                renderParams.SetMask(mask);
                renderParams.transform.ColorTransform = displayParams.transform.ColorTransform;
                // The render target must be set before DisplayRender so the content lands in the
                // cache. Content is redrawn only after InvalidateCache, so an unchanged object
                // reuses the cached pixels.
                {
                    if (bitmapContentChanged != false)
                    {
                        this.DisplayRender(renderParams);
                        bitmapContentChanged = false;
                    }
                }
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
            Matrix world = this.matrix;
            world.Tx -= world.A * Pivot.X + world.C * Pivot.Y;
            world.Ty -= world.B * Pivot.X + world.D * Pivot.Y;
            world.Concat(displayParams.transform.Matrix);
            displayParams.transform.Matrix = world;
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
                Matrix maskMatrix = this.mask.matrix;
                maskMatrix.Concat(displayParams.transform.Matrix);
                renderParams.transform.Matrix = maskMatrix;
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
            if (((displayParams.forceRender != false) || (this.boundChanged != false)) || (((this.BlendMode == 0) || (this.BlendMode != displayParams.transform.BlendMode)) || ((this.Alpha != 1f) || ((this.ColorTransform != default) || ((displayParams.transform.Mask != null) || ((this.mask != null) || ((this.filters != null) && (this.filters.Length != 0))))))))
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
                BitmapData.DrawRectangle(Rectangle.TwipsToPixels(worldBounds), displayParams.transform);
            }
        }

        /// <summary>
        /// The children Trace lists: a plain display object holds none; a container's Children
        /// are its own.
        /// </summary>
        protected IEnumerator Children { get { return Array.Empty<DisplayObject>().GetEnumerator(); } }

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

        /// <summary>
        /// The transform from this object's space to the stage's: its matrix, then each parent's.
        /// </summary>
        protected internal MatrixCache AbsoluteMatrixCache { [MethodImpl(MethodImplOptions.NoInlining)]
        get {
                Matrix world = this.matrix;
                for (DisplayObject p = this.parent; p != null; p = p.parent)
                {
                    world.Concat(p.matrix);
                }
                MatrixCache cache = new MatrixCache();
                cache.Matrix = world;
                return cache;
            } }
        private Matrix AbsoluteMatrixInverseCache { [MethodImpl(MethodImplOptions.NoInlining)]
        get { return this.AbsoluteMatrixCache.Matrix.Invert(); } }

        /// <summary>
        /// The object's own area (at 0, 0 unless Bounds placed it elsewhere; Width by Height) joined
        /// with its children's bounds, in its own space.
        /// </summary>
        [Category("Size")]
        public Rectangle LocalBounds { [MethodImpl(MethodImplOptions.NoInlining)]
        get {
                Rectangle bounds = new Rectangle(this.boundsX, this.boundsY, this.Width, this.Height);
                DisplayObjectContainer container = this as DisplayObjectContainer;
                if (container != null)
                {
                    foreach (DisplayObject child in container.Children)
                    {
                        bounds = Union(bounds, Transform(child.LocalBounds, child.matrix));
                    }
                }
                return bounds;
            } }
        /// <summary>
        /// The object's bounds in its own space (LocalBounds).
        /// </summary>
        public Rectangle GetLocalBounds()
        {
            return this.LocalBounds;
        }

        /// <summary>
        /// The object's bounds in its own space (LocalBounds). Set, the object's own area becomes
        /// that rectangle (its children stay where they are): a menu stack parks the container of a
        /// menu it pops out of the view so.
        /// </summary>
        public Rectangle Bounds { [MethodImpl(MethodImplOptions.NoInlining)]
        get { return this.LocalBounds; } [MethodImpl(MethodImplOptions.NoInlining)]
        set {
                this.boundsX = value.X;
                this.boundsY = value.Y;
                this.Width = value.Width;
                this.Height = value.Height;
                this.InvalidateCache();
            } }
        private float boundsX;
        private float boundsY;

        /// <summary>
        /// LocalBounds on the stage: the box around its four corners once transformed.
        /// </summary>
        public Rectangle WorldBounds { [MethodImpl(MethodImplOptions.NoInlining)]
        get { return Transform(this.LocalBounds, this.AbsoluteMatrixCache.Matrix); } }

        /// <summary>
        /// LocalBounds in the space of targetSpace: the box around its corners once transformed.
        /// </summary>
        public Rectangle GetBounds(DisplayObject targetSpace)
        {
            return Transform(this.WorldBounds, targetSpace.AbsoluteMatrixInverseCache);
        }

        /// <summary>
        /// A stage point in the object's own space.
        /// </summary>
        public Vector2 GlobalToLocal(Vector2 point)
        {
            return this.AbsoluteMatrixInverseCache.TransformPoint(point);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Rectangle Transform(Rectangle r, Matrix m)
        {
            Vector2 p1 = m.TransformPoint(new Vector2(r.X, r.Y));
            Vector2 p2 = m.TransformPoint(new Vector2(r.X + r.Width, r.Y));
            Vector2 p3 = m.TransformPoint(new Vector2(r.X, r.Y + r.Height));
            Vector2 p4 = m.TransformPoint(new Vector2(r.X + r.Width, r.Y + r.Height));
            float minX = System.Math.Min(System.Math.Min(p1.X, p2.X), System.Math.Min(p3.X, p4.X));
            float minY = System.Math.Min(System.Math.Min(p1.Y, p2.Y), System.Math.Min(p3.Y, p4.Y));
            float maxX = System.Math.Max(System.Math.Max(p1.X, p2.X), System.Math.Max(p3.X, p4.X));
            float maxY = System.Math.Max(System.Math.Max(p1.Y, p2.Y), System.Math.Max(p3.Y, p4.Y));
            return new Rectangle(minX, minY, maxX - minX, maxY - minY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Rectangle Union(Rectangle a, Rectangle b)
        {
            if (a.GetArea() == 0f)
                return b;
            if (b.GetArea() == 0f)
                return a;
            float minX = System.Math.Min(a.X, b.X);
            float minY = System.Math.Min(a.Y, b.Y);
            return new Rectangle(minX, minY, System.Math.Max(a.X + a.Width, b.X + b.Width) - minX, System.Math.Max(a.Y + a.Height, b.Y + b.Height) - minY);
        }

        /// <summary>
        /// Whether a stage point falls on the object: inside its bounds, and on its mask when it
        /// has one (an object that masks itself, as a list's holder does, is clipped by nothing
        /// more). A hidden object is never hit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitTestPoint(float x, float y)
        {
            if (!this.AbsoluteVisible)
                return false;
            Vector2 local = this.AbsoluteMatrixInverseCache.TransformPoint(new Vector2(x, y));
            Rectangle bounds = this.LocalBounds;
            if (local.X < bounds.X || local.Y < bounds.Y || local.X > bounds.X + bounds.Width || local.Y > bounds.Y + bounds.Height)
                return false;
            return this.mask == null || this.mask == this || this.mask.HitTestPoint(x, y);
        }

        /// <summary>
        /// A point of the object's space, in the stage's.
        /// </summary>
        public Vector2 LocalToGlobal(Vector2 point)
        {
            return this.AbsoluteMatrixCache.Matrix.TransformPoint(point);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DispatchCaptureEvent(FunctionDelegate captureFunc, FunctionDelegate bubbleFunc, object sender, Event e)
        {
            // The stack holds the ancestors from Parent up to, but excluding, Root. Popping
            // therefore runs capture from the outermost ancestor inward, and the object itself is
            // never dispatched here.
            Stack<DisplayObject> stack = new Stack<DisplayObject>();
            for (DisplayObject ancestor = this.Parent; (ancestor != null) && (ancestor != base.Root); ancestor = ancestor.Parent)
            {
                stack.Push(ancestor);
            }
            try
            {
                while (stack.Count > 0)
                {
                    DisplayObject ancestor = stack.Pop();
                    ancestor.DispatchEvent(captureFunc, sender, e);
                    // If the target is still unset after an ancestor's handler, it becomes that
                    // ancestor, which on the first pop is the outermost one.
                    if (e.Target == null)
                    {
                        e.Target = ancestor;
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
                for (DisplayObject ancestor = this.Parent; (ancestor != null) && (ancestor != base.Root); ancestor = ancestor.Parent)
                {
                    ancestor.DispatchEvent(bubbleFunc, sender, e);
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
                // An object that needs advancing joins the new stage's advancing list.
                if (this.needsAdvance)
                {
                    this.UpdateAdvancing();
                }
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
            bool advancing = (this.needsAdvance != false) || (this.stage != null);
            if (this.shouldAdvance != advancing)
            {
                this.shouldAdvance = advancing;
            }

            if (this.parent != null)
            {
                this.parent.OnChildAdvancingChanged();
            }
        }

        /// <summary>
        /// What the stage draws from now on is clipped to this object's bounds on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetScissorRect()
        {
            if (this.stage != null)
            {
                this.stage.ScissorRect = this.WorldBounds;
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

        /// <summary>
        /// Whether the object is in the tree under a stage.
        /// </summary>
        internal bool IsOnStage { get; set; }

        internal bool IsMask { [MethodImpl(MethodImplOptions.NoInlining)]
        get {
                return this.isMask;
            } }

        /// <summary>
        /// The bitmap the object's content is cached in; null until it is drawn through its cache.
        /// </summary>
        internal BitmapData BitmapCache { [MethodImpl(MethodImplOptions.NoInlining)]
        get {
                return this.bitmapCache;
            } }

        private BitmapData bitmapCache;
        private Rectangle boundCache;
        private Rectangle worldBoundCache;
        private DisplayObject mask;
        private MatrixCache worldMatrixCache;
        private MatrixCache parentWorldMatrixCache;
        private MatrixCache worldMatrixInverseCache;

        /// <summary>
        /// Whether the handler runs once a frame under the animation's name.
        /// </summary>
        public bool HasAnimationListener(string name, Delegate handler)
        {
            Ixtarex.Engine.UI.Animation.Ticker.TickEventHandler listener;
            return name != null && this.animationListeners != null && this.animationListeners.TryGetValue(name, out listener) && listener.Equals(handler);
        }
    }
}
