using Game;
using Ixtarex.Engine;
using System;

namespace Game
{
    /// <summary>
    /// Exposes whether the boot level is loading and whether the first streaming synchronization is
    /// pending, driven by static events.
    /// </summary>
    class PoolManagerComponent : Component
    {
        bool inLoading = false;

        bool inSynchronizing = false;

        [Ixtarex.Templates.TemplateIgnore(true)]
        public bool InLoading
        {
            get { return inLoading; }
            private set { inLoading = value; }
        }
        
        public bool InSynchronizeMOBAFirstStream
        {
            get { return inSynchronizing; }
            private set { inSynchronizing = value; }
        }

        /// <summary>
        /// The static events keep a reference to this component until the same four handlers are
        /// removed in OnDestroy.
        /// </summary>
        protected override void OnCreate()
        {
            LevelStreamerEvents.FirstSynchronizationRequested += PoolManagerComponent_FirstSynchronizationRequested;
            LevelStreamerEvents.FirstSynchronizationProcessed += PoolManagerComponent_FirstSynchronizationProcessed;
            InLoadingEvents.BootLevelLoading += LoadingLevel;
            InLoadingEvents.BootLevelLoaded += LoadedLevel;
        }
        
        /// <summary>
        /// A plain flag with no counting: the first processed event clears it even if several
        /// requests overlapped.
        /// </summary>
        private void PoolManagerComponent_FirstSynchronizationRequested()
        {
            inSynchronizing = true;
        }

        private void PoolManagerComponent_FirstSynchronizationProcessed()
        {
            inSynchronizing = false;
        }

        protected override void OnDestroy()
        {
            LevelStreamerEvents.FirstSynchronizationRequested -= PoolManagerComponent_FirstSynchronizationRequested;
            LevelStreamerEvents.FirstSynchronizationProcessed -= PoolManagerComponent_FirstSynchronizationProcessed;
            InLoadingEvents.BootLevelLoading -= LoadingLevel;
            InLoadingEvents.BootLevelLoaded -= LoadedLevel;
        }

        void LoadingLevel(object sender, EventArgs e)
        {
            // Set true on BootLevelLoading and false on BootLevelLoaded, so it is false before any
            // load starts.
            InLoading = true;
        }

        void LoadedLevel(object sender, EventArgs e)
        {
            InLoading = false;
        }
    }

    /// <summary>
    /// The level streamer's first synchronization, as static events: raised with Raise* by the
    /// code that requests and processes that synchronization.
    /// </summary>
    static class LevelStreamerEvents
    {
        public static event Action FirstSynchronizationRequested;

        public static event Action FirstSynchronizationProcessed;

        public static void RaiseFirstSynchronizationRequested()
        {
            FirstSynchronizationRequested?.Invoke();
        }

        public static void RaiseFirstSynchronizationProcessed()
        {
            FirstSynchronizationProcessed?.Invoke();
        }
    }

    /// <summary>
    /// The boot level's loading, as static events: raised with Raise* by the code that loads it.
    /// </summary>
    static class InLoadingEvents
    {
        public static event EventHandler BootLevelLoading;

        public static event EventHandler BootLevelLoaded;

        public static void RaiseBootLevelLoading(object sender)
        {
            BootLevelLoading?.Invoke(sender, EventArgs.Empty);
        }

        public static void RaiseBootLevelLoaded(object sender)
        {
            BootLevelLoaded?.Invoke(sender, EventArgs.Empty);
        }
    }
}
