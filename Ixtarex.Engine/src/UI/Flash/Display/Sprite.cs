using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Linq;
using Newtonsoft.Json;
using Ixtarex.Aspects;


namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// This is the class of the instances returned by the framework when a MovieClip instances is requested to be created.
    /// </summary>
    public class Sprite : DisplayObjectContainer, IFastAccess
    {
        #region Nested Structures
        /// <summary>
        /// A value type: assigning or passing it copies both fields, so changing a copy never moves
        /// another pointer. A default value has frame 0 and index 0.
        /// </summary>
        private struct PlaylistDataPtr
        {
            public int frame;
            public int index;
        }
        #endregion Nested Structures

        /// <summary>
        /// Names of the scale members, for tweens that name the member they move.
        /// </summary>
        public const string SCALE_X = "ScaleX";
        public const string SCALE_Y = "ScaleY";

        /// <summary>
        /// The rectangle that splits the sprite into the nine regions it scales apart (the movie's
        /// scale-9 grid).
        /// </summary>
        public Rectangle Scale9Grid { get; set; }

        /// <summary>
        /// The sprite that takes the touches for this one (the movie's hit area); null: its own shape.
        /// </summary>
        public Sprite HitArea { get; set; }

        private TouchEventHandler touchEndCallback;

        /// <summary>
        /// The one handler the sprite's touch end calls: set again, it takes the place of the one
        /// before; null stops it.
        /// </summary>
        public TouchEventHandler TouchEndCallback
        {
            set
            {
                if (touchEndCallback != null) TouchEnd -= touchEndCallback;
                touchEndCallback = value;
                if (value != null) TouchEnd += value;
            }
        }
        /// <summary>
        /// Graphics object used to draw on this sprite
        /// </summary>
        private Graphics graphics;
            
        /**
         * Members
         * 
         */
              

        /// <summary>
        /// Graphics object used to draw on this sprite
        /// </summary>
        public Graphics Graphics {
            // The private graphics field is a separate store. Assigning it does not change what
            // this get-only property returns, and the property can be set only in a Sprite
            // constructor.
            get;
        }

        /// <summary>
        /// Private to Sprite: MovieClip hands its definition to the base constructor and cannot
        /// read this field itself.
        /// </summary>
        private MovieClipDefinition movieDef;

        /// <summary>
        /// How the UI treats this sprite (a UIActions value).
        /// </summary>
        protected int _uiType;

        /// <summary>
        /// Display Destructor
        /// </summary>
        public override void Dispose()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public Sprite()
        {
            Graphics = new Graphics(this);
            // A class whose members the loader keeps in step with its symbol (UI_VarSyncPrimitive) has its
            // symbol's children set before its own constructor's body runs, which may use them.
            if (GetType().GetCustomAttributes(true).Any(attribute => attribute.GetType().Name == "UI_VarSyncPrimitiveAttribute"))
                Library.FillSlots(this);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="movieDef">Movie definition they should use</param>
        public Sprite(MovieClipDefinition movieDef)
        {
            Graphics = new Graphics(this);
            InitializeMovieDef(movieDef);
        }

        /// <summary>
        /// The listeners a part of a screen adds while the screen has the focus, and takes off when
        /// it loses it (a plain sprite has none of its own).
        /// </summary>
        public virtual void RegisterFocusedListeners()
        {
        }

        public virtual void UnregisterFocusedListeners()
        {
        }

        /// <summary>
        /// Sets up the children the symbol's timeline holds (each empty mc_*, tf_* ... field gets
        /// its blank child), as the library does for an instance it creates.
        /// </summary>
        protected void InitSymbols()
        {
            Library.FillSlots(this);
        }

        /// <summary>
        /// A copy of the sprite: a new one of its class, named, placed and looking as it does
        /// (scale, alpha, visibility), not yet on any parent.
        /// </summary>
        public Sprite Clone()
        {
            Sprite copy = (Sprite)System.Activator.CreateInstance(GetType());
            copy.Name = Name;
            copy.X = X;
            copy.Y = Y;
            copy.ScaleX = ScaleX;
            copy.ScaleY = ScaleY;
            copy.Alpha = Alpha;
            copy.Visible = Visible;
            return copy;
        }

        /// <summary>
        /// The member of the symbol's timeline with that instance name: its child so named. With no
        /// movie to have placed it, a blank one of that type is made, named so, as the timeline
        /// would have held it.
        /// </summary>
        protected T GetAS3Member<T>(string name) where T : DisplayObject
        {
            DisplayObject member = GetChildByName(name) ?? Library.AddBlankMember(this, typeof(T), name);
            return member as T;
        }

        /// <summary>
        /// The loading level the UI must have reached before this sprite is built.
        /// </summary>
        public LoadingLevel MinimumLoadingLevel { get; private set; }

        protected void SetMinimumLoadingLevel(LoadingLevel level)
        {
            MinimumLoadingLevel = level;
        }

        /// <summary>
        /// A sprite named after the symbol it stands for.
        /// </summary>
        public Sprite(string name)
        {
            Graphics = new Graphics(this);
            Name = name;
        }
        /// <summary>
        /// Sets a movieDef
        /// </summary>
        internal MovieClipDefinition MovieDef
        {
            set
            {
                InitializeMovieDef(value);
            }
        }

        void InitializeMovieDef(MovieClipDefinition movieDef)
        {
            this.movieDef = movieDef;
        }

        /// <summary>
        /// Executes the display operations for the given frame
        /// </summary>
        /// <param name="frame">Frame to execute</param>
        /// <param name="stateOnly">Flag to update the state only, set to true when going forward post advance</param>
        protected void ExecuteFrameTags(int frame, bool stateOnly = false)
        {
        }

        /// <summary>
        /// Execute all the frame from the first to the given one in reversed order to get the state of a movieclip.
        /// </summary>
        /// <param name="frame">The frame to execute up to.</param>
        protected void ExecuteFrameTagsReverse(int frame)
        {
        }

        /// <summary>
        /// Executes the given playlist data
        /// </summary>
        /// <param name="tag">Playlisdt Data</param>
        protected void Execute(PlaylistData tag)
        {
        }

        /// <summary>
        /// Execute part of the given tag to update the state from one frame to another
        /// </summary>
        /// <param name="tag">Playlisdt Data</param>
        protected void ExecuteState(PlaylistData tag)
        {
        }

        /// <summary>
        /// Execute part of the given tag to update the state from one frame to another
        /// </summary>
        /// <param name="tag">PlaylistData</param>
        /// <param name="frame">Desired frame</param>
        protected void ExecuteStateReverse(PlaylistData tag, int frame)
        {
        }

        // PlaceObject2 and PlaceObject3
        //
        // Together these tags are a superset of the previous PlaceObject tags and are used in addition to them
        private void PlaceObjectExecute(PlaylistData tag)
        {
        }


        /// <summary>
        /// Execute part of the given tag to update the state from one frame to another
        /// </summary>
        /// <param name="tag">PlaylistData</param>
        /// <param name="frame">Desired frame</param>
        protected void PlaceObjectExecuteStateReverse(PlaylistData tag, int frame)
        {
        }


        /// <summary>
        /// Adds a new display object
        /// </summary>
        /// <param name="characterID">Character ID</param>
        /// <param name="className">Class name</param>
        /// <param name="name">Name</param>
        /// <param name="depth">Depth</param>
        /// <param name="replace">Replaces preexisting character</param>
        /// <param name="matrix">Matrix</param>
        /// <param name="cxform">CXForm</param>
        /// <param name="blendMode">Blend mode</param>
        /// <param name="ratio">Ratio</param>
        /// <param name="clipDepth">Clipping depth</param>
        /// <param name="cacheAsBitmap">True to cache as bitmap</param>
        protected void AddDisplayObject(int characterID, string className, string name, int depth, bool replace, Matrix? matrix, ColorTransform? cxform, BlendMode blendMode, float ratio, int clipDepth, bool cacheAsBitmap)
        {
        }

        /// <summary>
        /// Replaces an existing display object
        /// </summary>
        /// <param name="characterID">Character ID</param>
        /// <param name="className">Class name</param>
        /// <param name="name">Name</param>
        /// <param name="depth">Depth</param>
        /// <param name="replace">Replaces preexisting character</param>
        /// <param name="matrix">Matrix</param>
        /// <param name="cxform">CXForm</param>
        /// <param name="blendMode">Blend mode</param>
        /// <param name="ratio">Ratio</param>
        /// <param name="clipDepth">Clipping depth</param>
        protected void ReplaceDisplayObject(int characterID, string className, string name, int depth, bool replace, Matrix? matrix, ColorTransform? cxform, BlendMode blendMode, float ratio, int clipDepth)
        {
        }

        /// <summary>
        /// Performs the display.
        /// </summary>
        /// <param name="displayParams">Display parameters.</param>
        internal override void DoDisplay(DisplayParams displayParams)
        {
            base.DoDisplay(displayParams);
        }

        /// <summary>
        /// The clip's animation at that path of child names ("root": this sprite), by its label: Play
        /// plays it and then onEnd runs (at once for a clip without the label); Idle stops the clip on
        /// the label (its first frame when none is given) and onEnd runs.
        /// </summary>
        public void PlayAnimation(string path, AnimationController controller, string label = null, System.Action onEnd = null)
        {
            MovieClip clip = path == "root" ? this as MovieClip : GetElement<MovieClip>(path);
            if (clip == null)
            {
                onEnd?.Invoke();
                return;
            }
            clip.PlayClipAnimation(controller, label, onEnd);
        }

        /// <summary>
        /// This sprite's own animation (its whole timeline, a clip's): Play plays it from its start,
        /// Idle stops it there; onEnd runs then. The arguments go with the animation while it plays
        /// (its Tag).
        /// </summary>
        public void PlayAnimation(AnimationController controller, System.Action onEnd = null, object args = null)
        {
            Tag = args ?? Tag;
            MovieClip clip = this as MovieClip;
            if (clip != null && controller == AnimationController.Play)
                clip.GotoAndPlay(1);
            else if (clip != null)
                clip.GotoAndStop(1);
            onEnd?.Invoke();
        }

        private void PlayClipAnimation(AnimationController controller, string label, System.Action onEnd)
        {
            MovieClip clip = (MovieClip)this;
            if (controller == AnimationController.Play && label != null)
            {
                clip.gotoAndPlayFrame(label, m => onEnd?.Invoke());
                return;
            }
            if (controller == AnimationController.Play)
                clip.Play();
            else if (label != null)
                clip.gotoAndStopFrame(label);
            else
                clip.GotoAndStop(1);
            onEnd?.Invoke();
        }

        /// <summary>
        /// Runs the action beside the sprite's own animation, with the sprite and the arguments given.
        /// </summary>
        public void Parallel(System.Action<object> action, params object[] args)
        {
            object[] all = new object[args.Length + 1];
            all[0] = this;
            args.CopyTo(all, 1);
            action(all);
        }

        /// <summary>
        /// The motion of the sprite's clips, which pauses and resumes them.
        /// </summary>
        public MotionEngine MotionEngine
        {
            get { return new MotionEngine(this); }
        }

        /// <summary>
        /// The scene (its id: the model) the sprite shows.
        /// </summary>
        public string SceneId { get; private set; }

        public void SetSceneId(string sceneId)
        {
            SceneId = sceneId;
        }

        /// <summary>
        /// Where the win (true) or lose animation starts, as a part of its length (0: its start).
        /// </summary>
        public float WinAnimationInitialValue { get; private set; }
        public float LoseAnimationInitialValue { get; private set; }

        public void SetAnimationInitialValue(bool win, float value)
        {
            if (win)
                WinAnimationInitialValue = value;
            else
                LoseAnimationInitialValue = value;
        }

        /// <summary>
        /// Sprite lists IFastAccess in its own base list, so interface calls on a Sprite map here.
        /// MovieClip lists it again, so MovieClip instances use MovieClip's implementation instead.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
