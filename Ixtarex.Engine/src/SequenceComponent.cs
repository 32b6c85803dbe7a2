/*
 * Loads a sequence file for its game object when the object starts, runs it in a SequenceHost that
 * shares this component's state machine, and advances it each unpaused frame by the world's delta
 * time until OnStop disposes the host. The order is OnStart, then Load, LoadSequence and
 * CreateHost, then SetSequence; OnUpdate then ticks the host. The host field stays null until a
 * file is found and is null again after Dispose, so every call that forwards to it uses a null
 * check and does nothing when no sequence is loaded. Each state entry resets a per-state clock and
 * draws a per-state random number. Scripts reach their own and other game objects through lookup
 * methods. SequenceCacheComponent holds per-world cache fields that its shown members do not read.
 */
namespace Ixtarex.Engine {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Ixtarex.Collections;
    using Ixtarex.Util;
    using Ixtarex.Aspects;
    using static Ixtarex.Engine.Math;
    using Ixtarex.Sequences;
    using Ixtarex.Templates;

    [Scriptable]
    [Component("Scripting/Sequence", false)]
    public class SequenceComponent : Component, Ixtarex.Sequences.IScriptComponent, System.IDisposable, Ixtarex.Aspects.IFastAccess {
        /// <summary>
        /// Combined with the game's data path in LoadSequence; null or empty means no sequence is
        /// loaded.
        /// </summary>
        private string sequencePath;
        private bool keepInHeadless;
        /// <summary>
        /// Read in Load: when true, a process that has a client world and no server world loads
        /// nothing.
        /// </summary>
        private bool keepOnServerOnly;
        private int stateNumber;
        /// <summary>
        /// Seconds since the current state was entered; zeroed on EnterState and advanced only on
        /// frames where OnUpdateSequence ticks the host.
        /// </summary>
        private float stateTime;
        /// <summary>
        /// Drawn once per state entry in [0, 1) and held until the next entry.
        /// </summary>
        private float stateRandomNumber;
        /// <summary>
        /// One generator per component, shared by RandomNumber and the state-entry draw, so reading
        /// RandomNumber also advances the sequence of numbers later states get.
        /// </summary>
        private Random random;
        private EventHandler sequenceEnabledHandlers;
        private EventHandler sequenceDisabledHandlers;
        /// <summary>
        /// Null until LoadSequence finds a file, and reset to null by Dispose.
        /// </summary>
        protected SequenceHost host;
        /// <summary>
        /// Created once and passed to each new host, so handlers added through the state events
        /// below stay attached to the same machine.
        /// </summary>
        private StateMachine stateMachine;
        private System.EventHandler sequenceStartHandlers;
        protected SequenceCacheComponent sequenceCache;
        /// <summary>
        /// Seconds the sequence has run, paused frames left out.
        /// </summary>
        private float time;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [FileName("Sequence", "*.seq")]
        public virtual string SequencePath {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
                { sequencePath = value; }
        }

        public bool KeepInHeadless {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
                { keepInHeadless = value; }
        }

        public bool KeepOnServerOnly {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
                { keepOnServerOnly = value; }
        }

        [Scriptable]
        [System.ComponentModel.Browsable(false)]
        public int stateNum {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
                { stateNumber = value; }
        }

        [Scriptable]
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public float StateTime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
                { return stateTime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
                { stateTime = value; }
        }

        [Scriptable]
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public float StateRandomNumber {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
                { return stateRandomNumber; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
                { stateRandomNumber = value; }
        }

        [Scriptable]
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public float RandomNumber {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return (float)random.NextDouble(); }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        static SequenceComponent()
        {   
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SequenceComponent()
        {   
            // Must exist before the EnterState subscription below, since that handler draws from
            // it.
            random = new Random();
            stateMachine = new StateMachine(this);
            // Added before any host or script exists, so it is on the machine's list ahead of
            // handlers added later through the EnterState event.
            stateMachine.EnterState += stateMachine_EnterState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void LoadSequence()
        {
            // An early return here leaves host null, so updates, Resume and variable calls then do
            // nothing.
            if (String.IsNullOrEmpty(sequencePath))
                return;
            // A relative path is read under the game's data path. A missing file is reported and
            // runs nothing; the object's other components start as usual.
            string file = System.IO.Path.Combine(((IGame)GameApplication.Instance).GetDataPath(), sequencePath);
            if (!System.IO.File.Exists(file))
            {
                base.Log.Error("Sequence file not found: " + file);
                return;
            }
            // The host field is assigned before SetSequence runs, so code reached while the
            // sequence is being set already sees a non-null host.
            CreateHost();
            host.SetSequence(SequenceLoader.LoadSequence(file));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateHost()
        {
            host = new SequenceHost(this, stateMachine);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Host_CurrentSequenceExecutedChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void host_BreakpointReached(object sender, InstanceEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Sequence_Continue(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Sequence_Step(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets a variable of the sequence (the host's scope), as its blocks read it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetVariable(string name, object value)
        {
            // With no host the value is dropped.
            host?.SetVariable(name, value);
        }

        /// <summary>
        /// A variable of the sequence (the host's scope), null when there is none or no sequence.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetVariable(string name)
        {
            return host?.GetVariable(name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Resume()
        {
            host?.Resume();
        }

        /// <summary>
        /// Runs the sequence again from its start once its last run has ended.
        /// </summary>
        public void Restart()
        {
            host?.Restart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Setting host to null afterwards means a second Dispose finds null and does not
            // dispose the host again, and later updates return at once.
            host?.Dispose();
            host = null;
        }

        /// <summary>
        /// A new state starts its clock at zero and draws its own random number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void stateMachine_EnterState(object sender, StateChangedEventArgs e)
        {
            // Runs on every entry, including re-entering a state, so each entry restarts StateTime
            // at 0 and draws a new StateRandomNumber.
            StateTime = 0f;
            StateRandomNumber = (float)random.NextDouble();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void Log(string message)
        {
            // Tags the message with the game object's name; GameLog writes the same message with
            // no name.
            Ixtarex.Log.Info(message, GameObject.Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GameLog(string message)
        {
            Ixtarex.Log.Info(message);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void PlaySound(string label)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            // Kept as a thin call so subclasses change per-frame behaviour by overriding
            // OnUpdateSequence.
            OnUpdateSequence();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Loading here, not in the constructor, lets SequencePath and KeepOnServerOnly be set
            // after construction.
            Load();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Load()
        {
            // A sequence kept on the server only does not run on a match's client.
            if (keepOnServerOnly && World.Server == null && World.Client != null)
                return;
            LoadSequence();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            // Raised on activation whether or not a sequence was loaded.
            sequenceEnabledHandlers?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
            sequenceDisabledHandlers?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnUpdateSequence()
        {
            // On paused frames neither clock advances and the host is not updated.
            if (host == null || IsPaused)
                return;
            // Example: with dt 0.016, time and stateTime both grow by 0.016 before host.Update, so
            // blocks see the new StateTime; a state entered during Update zeroes stateTime after
            // the addition.
            float dt = World.DeltaTime.Seconds;
            time += dt;
            stateTime += dt;
            host.Update(dt);
        }

        /// <summary>
        /// Subscriptions go straight to the state machine's own event, not to a field of this
        /// component.
        /// </summary>
        public event StateChangedDelegate EnterState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
                { stateMachine.EnterState += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
                { stateMachine.EnterState -= value; }
        }

        public event StateChangedDelegate PostEnterState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
                { stateMachine.PostEnterState += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
                { stateMachine.PostEnterState -= value; }
        }

        public event StateChangedDelegate ChangingState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
                { stateMachine.ChangingState += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
                { stateMachine.ChangingState -= value; }
        }

        public event StateChangedDelegate ExitState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
                { stateMachine.ExitState += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
                { stateMachine.ExitState -= value; }
        }

        /// <summary>
        /// Kept on this component and raised by ScriptComponentInitialized.
        /// </summary>
        [Scriptable]
        public event EventHandler SequenceStart
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
                { sequenceStartHandlers += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
                { sequenceStartHandlers -= value; }
        }

        [Scriptable]
        public event System.EventHandler OnSequenceEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
                { sequenceEnabledHandlers += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
                { sequenceEnabledHandlers -= value; }
        }

        [Scriptable]
        public event System.EventHandler OnSequenceDisabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
                { sequenceDisabledHandlers += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
                { sequenceDisabledHandlers -= value; }
        }

        [Scriptable]
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public string State {
            // Reads the state machine's current state each time rather than caching it.
            [MethodImpl(MethodImplOptions.NoInlining)] get { return stateMachine.State; }
        }

        [Scriptable]
        public event EventHandler UpdateState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
                {}
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
                {}
        }

        public float Time {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return time; }
        }
        
        public bool IsPaused {
            // Follows the world's pause flag, so pausing the world pauses every sequence at once.
            [MethodImpl(MethodImplOptions.NoInlining)] get { return World.Paused; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IStateMachine GetStateMachine()
        {
            return stateMachine;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetGameObject()
        {
            return GameObject;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetGameObjectName()
        {
            return GameObject.Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object[] GetGameObjectComponents()
        {
            // ToArray copies the list, so components added later do not appear in the returned
            // array.
            return GameObject.Components.ToArray<object>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetGameObjectComponent(string type)
        {
            return GetGameObjectComponent(GameObject, type);
        }

        /// <summary>
        /// The object is found by its path from the world's root.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetGameObjectComponent(string gameObjectName, string type)
        {
            // A path that finds no object gives null instead of throwing.
            GameObject gameObject = World.Root.Find(gameObjectName);
            return gameObject == null ? null : GetGameObjectComponent(gameObject, type);
        }

        /// <summary>
        /// type is the component class's name, short or full.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetGameObjectComponent(object gameObject, string type)
        {
            // Matches the exact runtime type name with case-sensitive equality, so
            // "SequenceComponent" or "Ixtarex.Engine.SequenceComponent" both work, but a subclass
            // is not found by its base class name; the first match in component order wins.
            return ((GameObject)gameObject).Components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
        }

        /// <summary>
        /// The host calls this once the sequence is set: its run starts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScriptComponentInitialized()
        {
            // Does nothing when no handler is attached.
            sequenceStartHandlers?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitLoadingCacheEvents()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Passes the value to the base Component unchanged.
            base.SetFastValue(token, level, value);
        }
    }

    /// <summary>
    /// Holds caches for loading sequences: game objects resolved by name, XML documents kept in a
    /// concurrent dictionary, and a static table of caches.
    /// </summary>
    public class SequenceCacheComponent : Component, Ixtarex.Aspects.IFastAccess {
        private Dictionary<string, GameObject> resolvedGameObjects;
        private System.Collections.Concurrent.ConcurrentDictionary<string, System.Xml.Linq.XDocument> preloadedXmlDocs;
        /// <summary>
        /// Static and keyed by World, so all instances share it with one entry per world.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<World, SequenceCacheComponent> loadingCaches;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SequenceCacheComponent()
        {   
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SequenceCacheComponent()
        {   
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Passes the value to the base Component unchanged.
            base.SetFastValue(token, level, value);
        }
    }
}
