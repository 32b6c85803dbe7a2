/*
 * Extends the engine's game definition component. It writes a log line after the base class
 * finishes creation and another after it finishes activation. It also stores a write-only legacy
 * profile selector string and declares two Chinese splash-screen paths as constants.
 */
namespace Game
{
    using System.Runtime.CompilerServices;
    using Ixtarex.Engine;
    using Ixtarex.Sequences;

    internal class GameGameDefinitionComponent : GameDefinitionComponent
    {
        /// <summary>
        /// These constants hold compile-time paths for the default and wide splash images.
        /// </summary>
        private const string SPLASH_SCREEN_CENSORED = "./Menus/assets/png/_splashScreen/splashScreen_default_chinese.png";
        private const string SPLASH_SCREEN_CENSORED_WIDE = "./Menus/assets/png/_splashScreen/splashScreen_wide_chinese.png";

        private string legacyGameProfileSelector;
        
        public string LegacyGameProfileSelector
        {
            // The value is stored as given, with no null or empty check.
            set { legacyGameProfileSelector = value; }
        }

        /// <summary>
        /// The game's definition is made when the program reads it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // The base runs first, so the log line follows completed base creation.
            base.OnCreate();
            Log.Info("GameGameDefinitionComponent: the game's definition is created");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            // Likewise, the log is written only after base activation returns.
            base.OnActivate();
            Log.Info("GameGameDefinitionComponent: the game's definition is active");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameGameDefinitionComponent() { }
    }
}
