using System;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Collections;
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Flash.Display
{
    // Nearer than Ixtarex.Collections, so HashSet is the plain set here.
    using System.Collections.Generic;

	/// <summary>
	/// Top-level display container. Its constructor is internal, so only code in this assembly can
	/// create it, and it is always tied to one SWFComponent.
	/// </summary>
	public class Stage : DisplayObjectContainer, IFastAccess
	{
        public delegate void StageResizedDelegate(object sender, EventArgs e);
        private StageResizedDelegate mStageResizedDelegate;
        public event StageResizedDelegate StageResized
        {
            add
            {
                mStageResizedDelegate += value;
            }
            remove
            {
                mStageResizedDelegate -= value;
            }
        }

        public delegate void HierarchyChangedDelegate(object sender, HierarchyChangedEventArgs e);
        private HierarchyChangedDelegate mHierarchyChangedDelegate;
        public event HierarchyChangedDelegate HierarchyChanged
        {
            add
            {
                mHierarchyChangedDelegate += value;
            }
            remove
            {
                mHierarchyChangedDelegate -= value;
            }
        }

        #region Properties
        private Rectangle mStageRect;
        /// <summary>
        /// The setter is private, so only Stage itself can replace StageRect.
        /// </summary>
        public Rectangle StageRect
        {
            get;
            private set;
        }

        public int StageWidth
        {
            get;
            private set;
        }

        public int StageHeight
        {
            get;
            private set;
        }

        /// <summary>
        /// Device pixels a unit of the stage covers: the screen's height over the stage's.
        /// </summary>
        public float ContentsScaleFactor
        {
            get { return (float)PlatformInfo.ScreenPixelHeight / StageHeight; }
        }

        /// <summary>
        /// The debug drawings the stage shows (none by default).
        /// </summary>
        public DebugDisplayMask DebugDisplayMask { get; set; }

        public World World
        {
            get { return Component.World; }
        }

        /// <summary>
        /// Set only inside Stage. Outside code can read the owning component but cannot swap it.
        /// </summary>
        public SWFComponent Component
        {
            get;
            private set;
        }

        /// <summary>
        /// A stage is the root of its tree.
        /// </summary>
        public override bool Rooted
        {
            get { return true; }
        }
        #endregion Properties

        /// <summary>
        /// Passes 0 to the DisplayObjectContainer base constructor.
        /// </summary>
        internal Stage(SWFComponent component)
            : base(0)
        {
            Component = component;
            advanceList = new OrderedSet<DisplayObject>(new DisplayObjectOrderComparer());
            preRenderList = new System.Collections.Generic.HashSet<DisplayObject>();
            SetStage(this);
        }

        /// <summary>
        /// Internal, so resizing is driven by engine code in this assembly and not by game code.
        /// </summary>
        internal void Resize(int width, int height)
        {
            StageWidth = width;
            StageHeight = height;
            StageRect = new Rectangle(0, 0, width, height);
            Width = width;
            Height = height;
            mStageResizedDelegate?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The stage's view is drawn again in full: its cached content and bounds are marked
        /// stale.
        /// </summary>
        public void InvalidateView()
        {
            InvalidateCache();
        }

        internal void OnHierarchyChanged(DisplayObject displayObject, bool added)
        {
            mHierarchyChangedDelegate?.Invoke(this, new HierarchyChangedEventArgs(displayObject, added));
        }

        private float fontScale = 1f;
        /// <summary>
        /// Scale of the text of the movie, handed to the player.
        /// </summary>
        public float FontScale
        {
            get { return fontScale; }
            set
            {
                fontScale = value;
                FlashEngine.Instance.SetFontScale(value);
            }
        }

        public float FontMaxScale
        {
            set { FlashEngine.Instance.SetFontMaxScale(value); }
        }

        public void SetGlyphTextureCacheSize(int width, int height)
        {
            FlashEngine.Instance.SetGlyphTextureCacheSize(new Vector2(width, height));
        }

        public void SetBitmapTextureCacheSize(int width, int height)
        {
            FlashEngine.Instance.SetBitmapTextureCacheSize(new Vector2(width, height));
        }

        /// <summary>
        /// Whether the movie's texts are drawn with the fonts the movie embeds.
        /// </summary>
        public bool EmbedFonts { get; set; }

        /// <summary>
        /// Whether the movie plays at the high frame rate (each frame of the application).
        /// </summary>
        public bool HighFramerate { get; set; }

        /// <summary>
        /// Whether every finger is dispatched, or the first one only.
        /// </summary>
        public bool MultiTouch { get; private set; }

        public void SetMultiTouch(bool multiTouch)
        {
            MultiTouch = multiTouch;
        }

        /// <summary>
        /// The language tag ("fr-FR") the movie's texts are in, as the component last sent it;
        /// null before the first.
        /// </summary>
        public string LanguageTag { get; private set; }

        public void SendLanguageTag(string tag)
        {
            LanguageTag = tag;
        }

        /// <summary>
        /// Raised when the touches' focus moves from one object to another.
        /// </summary>
        public event EventHandler FocusChanged
        {
            add { FlashEngine.Instance.TouchManager.FocusChanged += value; }
            remove { FlashEngine.Instance.TouchManager.FocusChanged -= value; }
        }

        /// <summary>
        /// The soft keyboard the stage shows: that of the text field with the focus, SYSTEM_AREA_TOUCH
        /// when none has it.
        /// </summary>
        public NativeTextfield.SoftKeyboardType KeyboardType { get; private set; } = NativeTextfield.SoftKeyboardType.SYSTEM_AREA_TOUCH;

        public void ChangeKeyboard(NativeTextfield.SoftKeyboardType type)
        {
            KeyboardType = type;
        }

        /// <summary>
        /// The rectangle of the stage that what is drawn is clipped to (see SetScissorRect).
        /// </summary>
        public Rectangle ScissorRect { get; internal set; }

        /// <summary>
        /// Seconds since the previous frame of the movie.
        /// </summary>
        public float ElapsedTimeInSec { get; set; }

        /// <summary>
        /// Frames a second the movie plays at: the application's frame rate limit; without one,
        /// from the time since the previous frame (0 before the first frame).
        /// </summary>
        public int FrameRate
        {
            get
            {
                float limit = GameApplication.Instance != null ? GameApplication.Instance.FramerateLimit : 0;
                if (limit > 0)
                    return (int)System.Math.Round(limit);
                return ElapsedTimeInSec > 0 ? (int)System.Math.Round(1f / ElapsedTimeInSec) : 0;
            }
        }

        /// <summary>
        /// Sends an event to the whole tree: ENTER_FRAME advances, by ElapsedTimeInSec, every
        /// object that needs it.
        /// </summary>
        public void BroadcastEvent(Ixtarex.Engine.UI.Flash.Events.Event e)
        {
            if (e.Type == Ixtarex.Engine.UI.Flash.Events.Event.ENTER_FRAME)
            {
                TimeSpan dt = TimeSpan.FromSeconds(ElapsedTimeInSec);
                DoAdvance(ref dt);
            }
        }

        #region Advance
        private OrderedSet<DisplayObject> advanceList;
        /// <summary>
        /// A HashSet holds each display object at most once and has no defined iteration order.
        /// </summary>
        private HashSet<DisplayObject> preRenderList;

        internal void OnDisplayObjectAdvancingStatusChanged(DisplayObject displayObject, bool added)
        {
            if (added)
                advanceList.Add(displayObject);
            else
                advanceList.Remove(displayObject);
        }

        /// <summary>
        /// The object is advanced with the stage's frames from now on.
        /// </summary>
        internal void StartAdvancing(DisplayObject displayObject)
        {
            OnDisplayObjectAdvancingStatusChanged(displayObject, true);
        }

        /// <summary>
        /// The object is no longer advanced with the stage's frames.
        /// </summary>
        internal void StopAdvancing(DisplayObject displayObject)
        {
            OnDisplayObjectAdvancingStatusChanged(displayObject, false);
        }

        /// <summary>
        /// Advances every object that needs it, in draw order; an object that no longer needs
        /// advancing, or that is on this stage no longer, is left out and leaves the list.
        /// dt is passed by ref, so this method can change the caller's time value.
        /// </summary>
        public void DoAdvance(ref TimeSpan dt)
        {
            foreach (DisplayObject displayObject in new List<DisplayObject>(advanceList))
            {
                if (displayObject.NeedsAdvance && displayObject.Stage == this)
                    displayObject.Advance(ref dt);
                else
                    advanceList.Remove(displayObject);
            }
        }
        #endregion Advance

        #region Level layers
        /// <summary>
        /// The levels in whose views the stage is drawn; with none, it is drawn in every view.
        /// </summary>
        private readonly HashSet<int> levelLayers = new HashSet<int>();

        /// <summary>
        /// The level whose views this frame's drawing of the stage goes to; null for every view.
        /// </summary>
        public int? LevelLayer { get; private set; }

        public void AddLevelLayer(int level)
        {
            levelLayers.Add(level);
        }

        public void RemoveLevelLayer(int level)
        {
            levelLayers.Remove(level);
        }

        /// <summary>
        /// This frame, the stage is drawn in the views of that level.
        /// </summary>
        public void SetLevelLayer(int level)
        {
            LevelLayer = level;
        }

        /// <summary>
        /// This frame, the stage is drawn in every view.
        /// </summary>
        public void SetAllLevelLayer()
        {
            LevelLayer = null;
        }

        /// <summary>
        /// The frame's placement of the stage in the scene begins from its owner's: the stage takes
        /// the owner's world position as its 3D translation.
        /// </summary>
        public void BeginTransform(GameObject owner)
        {
            Translation = owner.WorldPosition;
        }
        #endregion Level layers

        /// <summary>
        /// How the stage is scaled onto the screen: evenly, by its contents scale factor, which is
        /// then the smallest scale on either axis.
        /// </summary>
        public StageScaleMode ScaleMode
        {
            get { return new StageScaleMode { MinScaleX = ContentsScaleFactor, MinScaleY = ContentsScaleFactor }; }
        }

        public class StageScaleMode
        {
            public float MinScaleX { get; set; }
            public float MinScaleY { get; set; }
        }

        #region IFastAccess implementation
        /// <summary>
        /// Static, so every Stage shares one token map.
        /// </summary>
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Explicit interface implementation, so it can only be called through an IFastAccess
        /// reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion IFastAccess implementation
    }
}
