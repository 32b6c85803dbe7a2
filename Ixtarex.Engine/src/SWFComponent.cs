/*
 * Hosts a Flash movie on an entity: it loads the .swf named by File, creates the root clip from
 * the movie's library and adds it to a screen-sized stage, then advances the movie once per
 * update. Creation is lazy and gated by a flag that File sets; OnStart, each editor tick and each
 * RootCreated subscription try it, and it runs at most once per File assignment. Setters that
 * touch the stage need OnCreate to have run first. Static texture settings apply to every instance
 * at its next root creation. Language changes of the world's localization reach the movie as
 * language tags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
// The buttons of the movies: the UI's button (the base of the game's SimpleButton), whose flag is
// its clips' MULTI_TOUCH.
using SimpleButton = Ixtarex.Engine.UI.Controls.Button;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    [Component("UI/SWF Component", false)]
    public class SWFComponent: Component, ILoadingScreenProvider
    {
        SWFFile swfFile;
        protected Stage stage;
        protected MovieClip root;
        /// <summary>
        /// Set by File and cleared at the end of CreateRoot on every path.
        /// </summary>
        protected bool shouldCreate;

        Task renderTask;

        string file;
        string rootClassName;
        bool multiTouch;
        bool multiThreadedRender;
        bool visibleInAllViews;

        int skipRenderFrames;
        /// <summary>
        /// Zero means CreateRoot derives the size from the stage height.
        /// </summary>
        static int glyphTextureSize;
        static int bitmapTextureSize;
        /// <summary>
        /// Multiplies stage.FontScale at root creation; the default 1 leaves it unchanged.
        /// </summary>
        static float globalFontScale = 1;
        static bool useLowTexture;

        EventHandler rootCreated;
        EventHandler rootDestroyed;

        /// <summary>
        /// The localization whose language changes the movie follows, from OnStart to OnDestroy.
        /// </summary>
        LocalizationComponent localization;

        public SWFComponent() : base()
        {
        }

        protected override void OnCreate()
        {
            swfFile = new SWFFile();
            // The stage is made here, so the stage-backed setters below throw if used before
            // OnCreate.
            stage = new Stage(this);
            stage.EmbedFonts = true;
            // The movie is drawn over the whole screen: the stage takes the screen's size.
            stage.Resize(PlatformInfo.ScreenPixelWidth, PlatformInfo.ScreenPixelHeight);
        }

        /// <summary>
        /// The root leaves the stage with the component.
        /// </summary>
        protected override void OnDestroy()
        {
            // Unsubscribing before DestroyRoot keeps language changes from reaching a stage whose
            // root is going away.
            if (localization != null)
                localization.LanguageChanged -= Localization_LanguageChanged;
            localization = null;
            DestroyRoot();
        }

        /// <summary>
        /// The movie's root is made when the component starts; from then on the movie is told the
        /// language the world's localization switches to.
        /// </summary>
        public override void OnStart()
        {
            // The current language is not sent here; the movie gets a tag only when the language
            // changes later.
            CreateRoot();
            localization = World.Localization;
            if (localization != null)
                localization.LanguageChanged += Localization_LanguageChanged;
        }

        public float CameraDistance
        {
            get { return 1000; }
        }

        public Stage Stage
        {
            get { return stage; }
        }

        /// <summary>
        /// The level the component's entity is in: the one loaded in its world.
        /// </summary>
        public int EntityLevel
        {
            // Level 0 is used while the component has no world.
            get { return World != null ? World.CurrentLevelIndex : 0; }
        }

        [FileName("GameSWF", "*.swf")]
        public string File
        {
            get { return file; }
            set
            {
                if (value == null)
	                return;
                // Null and non-.swf names are ignored and the old file kept; the extension test is
                // case-sensitive, so "menu.SWF" is rejected while "menu.swf" is stored.
                if (Path.GetExtension(value).Equals(".swf") == false)
                    return;

                file = value.ToLowerInvariant();
                // Only flags a pending creation; nothing is loaded until CreateRoot next runs.
                shouldCreate = true;
            }
        }

        public string RootClassName
        {
            get { return rootClassName; }
            set
            {
                rootClassName = value;
            }
        }

        public bool MultiTouch
        {
            set
            {
                multiTouch = value;
            }
        }

        public bool MultiThreadedRender
        {
            set
            {
            }
        }

        public bool VisibleInAllViews
        {
            set
            {
                visibleInAllViews = value;
            }
        }

        public float FontScale
        {
            set
            {
                stage.FontScale = value;
            }
        }

        public int SkipRenderFrames
        {
            set { skipRenderFrames = value; }
        }

        public float FontMaxScale
        {
            set
            {
                stage.FontMaxScale = value;
            }
        }

        public static int GlyphTextureSize
        {
            set
            {
                const int minSize = 128, delta = 128;

                glyphTextureSize = (value < minSize) ? minSize : value;
                // Rounds down to a multiple of 128 with 128 as the floor: 300 gives
                // ((300-128)/128)*128+128 = 256, and 50 gives 128.
                glyphTextureSize = ((glyphTextureSize - minSize) / delta) * delta + minSize;
            }
        }

        public static int BitmapTextureSize
        {
            set
            {
                const int minSize = 128, delta = 128;

                bitmapTextureSize = (value < minSize) ? minSize : value;
                // Rounds down to a multiple of 128 after raising small values to 128: 300 gives
                // (300/128)*128 = 256.
                bitmapTextureSize = (bitmapTextureSize / delta) * delta;
            }
        }

        public static float GlobalFontScale
        {
            set
            {
                globalFontScale = value;
            }
        }

        public static bool UseLowTexture
        {
            set
            {
                // False changes nothing, so sizes set earlier stay.
                if(value)
                {
                    GlyphTextureSize = 256;
                    BitmapTextureSize = 256;
                }
            }
        }

        public Vector2 GlyphTextureCacheSize
        {
            set
            {
                int width = (int)value.X;
                int height = (int)value.Y;

                // A zero vector keeps the stage's current cache size; if either part is nonzero
                // both go through, so (512, 0) passes 512 and 0.
                if (width != 0 || height != 0)
                    stage.SetGlyphTextureCacheSize(width, height);
            }
        }

        public Vector2 BitmapTextureCacheSize
        {
            set
            {
                int width = (int)value.X;
                int height = (int)value.Y;

                if (width != 0 || height != 0)
                    stage.SetBitmapTextureCacheSize(width, height);
            }
        }

        public event EventHandler RootCreated
        {
            add
            {
                // The root is tried first, then the new handler is called at once, with null
                // arguments and whether or not a root exists, before it joins the list; so a root
                // made by this CreateRoot call reaches the new handler only through that direct
                // call.
                CreateRoot();
                value(this, null);
                rootCreated += value;
            }
            remove
            {
                rootCreated -= value;
            }
        }

        private void CreateRoot()
        {
            // Nothing is pending unless File was set since the last attempt.
            if (shouldCreate == false)
                return;

            try
            {
                // If the load fails, no root is made and the flag is still cleared below.
                if (swfFile.Load(file))
                {
                    // Both flags are static, so the last movie created sets multi-touch for all
                    // clips and buttons.
                    MovieClip.MULTI_TOUCH = multiTouch;
                    SimpleButton.MULTI_TOUCH = multiTouch;
                    RecorderController.LoadFlashLogTest(swfFile);

                    // With no size set, the cache follows the stage's pixel height: a stage 720
                    // high with a contents scale of 1.5 gives 1080.
                    SWFResource.GlyphTextureCacheSize = (glyphTextureSize == 0)? (int)(stage.StageHeight * stage.ContentsScaleFactor) : glyphTextureSize;
                    SWFResource.BitmapTextureCacheSize = (bitmapTextureSize == 0)? (int)(stage.StageHeight * stage.ContentsScaleFactor) : bitmapTextureSize;

                    // The scale is multiplied, not assigned: a FontScale of 1.2 with a global
                    // scale of 0.5 becomes 0.6, and each later creation multiplies again.
                    stage.FontScale *= globalFontScale;

                    // A class name left empty falls back to the movie's main class and stays set
                    // for later creations.
                    if (rootClassName == null)
                        rootClassName = swfFile.MainClass;

                    // A library object that is not a MovieClip throws an InvalidCastException
                    // here, which is logged and handled by the catch.
                    root = (MovieClip)Library.CreateInstance(rootClassName, null);
                    if (root != null)
                    {
                        stage.AddChild(root);
                        // A component bound to one level gets that level's layer; one visible in
                        // all views gets no layer here.
                        if (visibleInAllViews == false)
                            stage.AddLevelLayer(EntityLevel);
                       
                        // Subscribers are told only after the root is on the stage.
                        if (rootCreated != null)
                            rootCreated(this, null);
                    }
                    else
                        DestroyRoot();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString(), "Flash");
                DestroyRoot();
            }

            // A failed attempt is not retried until File is set again.
            shouldCreate = false;
        }

        public event EventHandler RootDestroyed
        {
            add
            {
                rootDestroyed += value;
            }

            remove
            {
                rootDestroyed -= value;
            }
        }

        private void DestroyRoot()
        {
            if (root != null)
            {
                // Handlers run before removal, so they still see the root on the stage.
                if (rootDestroyed != null)
                    rootDestroyed(this, null);

                if (stage.Contains(root) == true)
                {
                    stage.RemoveChild(root);
                    stage.RemoveLevelLayer(EntityLevel);
                }
            }

            // AVM resources are released even when no root was made.
            swfFile.ReleaseAvmResources();

            root = null;
        }

        protected void Advance()
        {
            // While the owner is paused, no touches, timers or frame events are processed, but
            // OnUpdate still sets layers and the transform.
            if (Owner.OnPause == true)
                return;

            FlashEngine.Instance.ProcessTouches(this);
            // Timers follow World.DeltaTime, while the stage's elapsed time comes from
            // RealDeltaTime.
            FlashEngine.Instance.UpdateActiveTimers(World.DeltaTime);
            double elapsed = World.RealDeltaTime.Seconds;
            stage.ElapsedTimeInSec = (float)elapsed;
            // ENTER_FRAME goes out last, so scripts see the touches and timers handled in this
            // frame.
            stage.BroadcastEvent(new UI.Flash.Events.Event(UI.Flash.Events.Event.ENTER_FRAME));
        }

        /// <summary>
        /// The movie takes the touches and advances one frame each update.
        /// </summary>
        public override void OnUpdate()
        {
            // The layer is chosen before BeginTransform, so the transform applies to the right
            // level.
            if (visibleInAllViews == true)
                stage.SetAllLevelLayer();
            else
                stage.SetLevelLayer(EntityLevel);
            stage.BeginTransform(Owner);
            stage.SetMultiTouch(multiTouch);
            // High frame rate is the inverse of multiThreadedRender.
            stage.HighFramerate = (multiThreadedRender == true) ? false : true;

            Advance();
        }
        public override void OnEditorUpdate()
        {
            // Runs on each editor tick and costs nothing while no file is pending.
            Create();
        }

        /// <summary>
        /// Makes what the component shows: the movie's root, once a file asks for one.
        /// </summary>
        private void Create()
        {
            CreateRoot();
        }

        public override void OnAfter3DRender(RenderInfo renderInfo)
        {
        }

        private void AppFocusGainedHandler()
        {
        }

        #region Localization
        private void Localization_LanguageChanged(Culture? from, Culture to)
        {
            string tag;

            // Maps the engine's culture to the tag the movie expects; each tag is sent with the
            // exact case written here.
            switch (to)
            {
                case Culture.BRAZILIAN_PORTUGUESE:
                    tag = "pt-BR";
                    break;

                case Culture.CHINESE_SIMPLIFIED:
                    tag = "zh-CN";
                    break;

                case Culture.CROATIAN:
                    tag = "hr-HR";
                    break;

                case Culture.CZECH:
                    tag = "cs-cz";
                    break;

                case Culture.DANISH:
                    tag = "da-DK";
                    break;

                case Culture.DUTCH:
                    tag = "nl-NL";
                    break;

                case Culture.ENGLISH:
                    tag = "en-GB";
                    break;

                case Culture.FINNISH:
                    tag = "fi-FI";
                    break;

                case Culture.FRENCH:
                    tag = "fr-FR";
                    break;

                case Culture.GERMAN:
                    tag = "de-DE";
                    break;

                case Culture.GREEK:
                    tag = "el-gr";
                    break;

                case Culture.HUNGARIAN:
                    tag = "hu-HU";
                    break;

                case Culture.ITALIAN:
                    tag = "it-IT";
                    break;

                case Culture.JAPANESE:
                    tag = "ja-JP";
                    break;

                case Culture.NORWEGIAN:
                    tag = "no-NO";
                    break;

                case Culture.POLISH:
                    tag = "pl-PL";
                    break;

                case Culture.PORTUGUESE:
                    tag = "pt-PT";
                    break;

                case Culture.ROMANIAN:
                    tag = "ro-RO";
                    break;

                case Culture.RUSSIAN:
                    tag = "ru-RU";
                    break;

                case Culture.SIMPLIFIED_CHINESE:
                    tag = "zh-cn";
                    break;

                case Culture.SLOVENIAN:
                    tag = "sl-si";
                    break;

                case Culture.SPANISH:
                    tag = "es-ES";
                    break;

                case Culture.SWEDISH:
                    tag = "sv-SE";
                    break;

                case Culture.TRADITIONAL_CHINESE:
                    tag = "zh-hk";
                    break;

                case Culture.TURKISH:
                    tag = "tr-TR";
                    break;

                default:
                    // A culture not listed trips the assertion in debug builds and then sends
                    // ro-RO.
                    Debug.Assert(false, "Unknown culture");

                    tag = "ro-RO";
                    break;
            }

            // Only the new culture is used; the previous one is ignored.
            stage.SendLanguageTag(tag);
        }
        #endregion
    }
}
