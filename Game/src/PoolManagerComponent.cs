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

        System.Collections.Generic.Dictionary<string, GameObjectPool> pools = new System.Collections.Generic.Dictionary<string, GameObjectPool>();

        /// <summary>
        /// The template this manager pools, when it is registered for one (PoolHelper.AddPoolManager).
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Loaded once a refine of this manager has made its instances.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        public LoadingState LoadingState { get; private set; }

        /// <summary>
        /// The world's pool of the template (one of the data files) holds at least count instances.
        /// </summary>
        public void Refine(string templatePath, int count, bool gameplay)
        {
            GameObjectPool pool;
            lock (pools)
            {
                if (!pools.TryGetValue(templatePath, out pool))
                {
                    using (var stream = new AssetStream(templatePath))
                        pool = World.GetPool(World.ReadTemplate(stream, templatePath), count, 0);
                    pools.Add(templatePath, pool);
                }
            }
            pool.MinSize = count;
        }

        /// <summary>
        /// Refine on the world's thread; the callback gets the template's pool once it is made.
        /// </summary>
        public void RefineTemplateAsync(string templatePath, int count, bool gameplay, TObjectProcessingCompletedCallback callback)
        {
            LoadingState = LoadingState.Loading;
            World.Context.Post(_ =>
            {
                try
                {
                    Refine(templatePath, count, gameplay);
                    LoadingState = LoadingState.Loaded;
                    callback?.Completed?.Invoke(pools[templatePath].Template);
                }
                catch (Exception e)
                {
                    // A waiting PrePoolTemplate must not spin forever on a template that failed.
                    LoadingState = LoadingState.Loaded;
                    callback?.Failed?.Invoke(templatePath, e);
                }
            }, null);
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

    /// <summary>
    /// Where a pool manager's refine is.
    /// </summary>
    enum LoadingState
    {
        NotLoaded,
        Loading,
        Loaded
    }

    /// <summary>
    /// What to run when a template's processing (its pool's refine) is done, or fails.
    /// </summary>
    class TObjectProcessingCompletedCallback
    {
        public readonly Action<Ixtarex.Templates.TObject> Completed;

        public readonly Action<string, Exception> Failed;

        public TObjectProcessingCompletedCallback(Action<Ixtarex.Templates.TObject> completed, Action<string, Exception> failed)
        {
            Completed = completed;
            Failed = failed;
        }
    }
}
