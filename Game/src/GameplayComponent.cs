using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.OnlinePlatform;
using Ixtarex.Logs;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Diagnostics;
using Game.Util;

namespace Game
{
    /// <summary>
    /// Manages level/gameplay logic
    /// </summary>
    [Scriptable]
    [Component("Gameplay/Gameplay")]
    public partial class GameplayComponent : Component, IFastAccess
        #region Fields
    {
        #region Private
        private bool levelStarted = false;
        private bool isActionPhase = true;
        private float globalImpulseModifier = 42.5f;

        // Gameplay constants
        private float defaultHitboxRadius = 0f;

        private GridComponent grid;
        private MainCharacterManagerComponent mainCharacterManager;
        private MainCharacterControlsComponent mainCharacterControls;
        private TopDownCameraComponent topDownCamera;

        private float countDownElapsed;

        private EventHandler LevelStartedHandler;
        private EventHandler LevelStoppedHandler;
        private GameMode gameMode;
        private bool balanceTestNoHud = false;
        private static bool enableMoba;
        private bool gamePlayInitializedOnServer;
        #endregion

        #region Debug
        private static bool disableLogs = false;
        private static bool enableInfoLog = false;
        private static  bool enableErrorLog = true;
        private static bool enableWarningLog = false;
        private static bool enableDebugLog = false;
        private static bool muteSounds = false;
        private static float masterVolume = 1;
        private static float uiVolume = 1;
        private static float characterSkillVolume = 1;
        private static float environmentVolume = 1;
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// The AI type the bot of this gameplay activates (its AI controller keeps it).
        /// </summary>
        [TemplateIgnore]
        internal AIType BotType { get; set; }

        /// <summary>
        /// The team slot of the player this gameplay runs for (the matchmaking's network player).
        /// </summary>
        [TemplateIgnore]
        public int GameplayTeamID { get; set; }

        /// <summary>
        /// The message (Component.ReceiveMessage) telling the gameplay's aiming to drop a character.
        /// </summary>
        public const string RemoveCharacterMessageID = "RemoveCharacterMessageID";

        /// <summary>
        /// How a go-to point is checked against the level's permitted area: Unchecked (0) lets any
        /// point through, Checked keeps only points inside it.
        /// </summary>
        public enum DemarcationLayerType
        {
            Unchecked,
            Checked
        }

        /// <summary>
        /// The running level's data (its go-to demarcation setting), as the level's template gives
        /// it; a default level's data otherwise.
        /// </summary>
        public LevelData levelData { get; set; } = new LevelData();

        /// <summary>
        /// The level's shared random source, for whatever draws without one of its own (a
        /// character with no RandomGeneratorComponent).
        /// </summary>
        [TemplateIgnore]
        public GameRandom globalRandom { get; } = new GameRandom();

        /// <summary>
        /// Is level started?
        /// </summary>
        [TemplateIgnore]
        public bool LevelStarted
        {
            get { return levelStarted; }
            private set { levelStarted = value; }
        }

        /// <summary>
        /// Are we in battle, if false we are in transient phase
        /// </summary>
        public bool IsActionPhase
        {
            get { return isActionPhase; }
            set { isActionPhase = value; }
        }

        /// <summary>
        /// What is the impulse modifier for
        /// Blessing of Lifting and Blessing of Crushing
        /// </summary>
        public float GlobalImpulseModifier
        {
            set { globalImpulseModifier = value; }
        }

        public float DefaultHitboxRadius
        {
            set { defaultHitboxRadius = value; }
        }

        /// <summary>
        /// Occurs when the level/gameplay has started/resumed
        /// </summary>
        [Scriptable]
        public event EventHandler OnLevelStarted
        {
            add { LevelStartedHandler += value; }
            remove { LevelStartedHandler -= value; }
        }

        /// <summary>
        /// Occurs when the level/gameplay has stopped/paused
        /// </summary>
        [Scriptable]
        public event EventHandler OnLevelStopped
        {
            add { LevelStoppedHandler += value; }
            remove { LevelStoppedHandler -= value; }
        }

        /// <summary>
        /// What mode we are currently playing.
        /// </summary>
        [SyncReliable]
        public GameMode GameMode
        {
            set { gameMode = value; }
        }

        public bool BalanceTestNoHud
        {
            set
            {
                balanceTestNoHud = value;
            }
        }

        public static bool EnableMoba
        {
            set
            {
                enableMoba = value;
            }
        }

        #endregion

        protected override void OnCreate()
        {
            GameManager.GameMode = GameMode.LegacySinglePlayer;

            LMAIHelper.StopListeningEventIfInVector(this, "OnCreate");
            LMAIHelper.ListenEventIfNotInVector(this, "OnCreate");

            // Both subscriptions are undone in OnDestroy; any new subscription here needs a
            // matching removal there.
            GameManager.PreferencesManager.SavePreferences += SavePreferences;

            GameManager.LoadingScreen.OnFadeOutLoading += GarbageCollect;
            GridComponent.Initialize(GameObject);

            // The world instance is loaded only when a child named PoolManagerInWorld exists. That
            // child must carry a WorldInstanceComponent, because the GetComponent result is used
            // unchecked.
            if (GameObject.Find("PoolManagerInWorld") != null)
            {
                WorldInstanceComponent poolManagerInWorld = GameObject.Find("PoolManagerInWorld").GetComponent<WorldInstanceComponent>();
                poolManagerInWorld.LoadWorldInstance();
            }
        }

        /// <summary>
        /// GameObject is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            GameManager.PreferencesManager.SavePreferences -= SavePreferences;

            GameManager.LoadingScreen.OnFadeOutLoading -= GarbageCollect;

            GridComponent.Uninitialize();
        }

        /// <summary>
        /// Static, so the OnCreate subscription does not hold this instance. The work runs as a
        /// coroutine on the scene manager.
        /// </summary>
        private static void GarbageCollect(object sender, System.EventArgs e)
        {
            // Force garbage collector and unload unused assets
            GameManager.SceneManager.StartCoroutine(ForceGCAndUnLoad());
        }

        /// <summary>
        /// Collects the garbage, lets the finalizers run over the next frame, then collects what
        /// they released.
        /// </summary>
        private static System.Collections.IEnumerator ForceGCAndUnLoad()
        {
            GC.Collect();
            yield return null;
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Stores the debug sound settings with the user preferences.
        /// </summary>
        private void SavePreferences(object sender, EventArgs e)
        {
            AppPreferences.SetPreference("Gameplay.MuteSounds", muteSounds);
            AppPreferences.SetPreference("Gameplay.MasterVolume", masterVolume);
            AppPreferences.SetPreference("Gameplay.UIVolume", uiVolume);
            AppPreferences.SetPreference("Gameplay.CharacterSkillVolume", characterSkillVolume);
            AppPreferences.SetPreference("Gameplay.EnvironmentVolume", environmentVolume);
        }

        /// <summary>
        /// Marks the level as started
        /// </summary>
        public override void OnStart()
        {
            levelStarted = true;
        }

        [SyncReliable]
        public bool GamePlayInitializedOnServer
        {
            set
            {
                gamePlayInitializedOnServer = value;
            }
        }

        public override void OnPostStart()
        {
            // Does nothing unless OnStart has run. References are resolved here, and the started
            // event is raised only after they are set.
            if (levelStarted)
            {
                mainCharacterManager = GameObject.GetComponent<MainCharacterManagerComponent>();
                mainCharacterControls = GameObject.GetComponent<MainCharacterControlsComponent>();
                // gameMode must already hold its synced value here, or the top-down camera stays
                // null.
                if (gameMode == GameMode.MOBA)
                    topDownCamera = World.Root.GetComponent<TopDownCameraComponent>(true);


                LevelStartedHandler.Raise(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Update countdown
        /// </summary>
        public override void OnUpdate() 
        {
            if (levelStarted)
            {
                // Recomputed every frame only while the level is started; after OnStop it keeps
                // its last value.
                countDownElapsed = World.TotalTime;
            }
        }

        /// <summary>
        /// Marks the level as stopped
        /// </summary>
        public override void OnStop()
        {
            // The flag is cleared before the event, so stop handlers already see LevelStarted as
            // false.
            levelStarted = false;
            LevelStoppedHandler.Raise(this, EventArgs.Empty);
		}

        public void LockCharacter(CharacterComponent character, bool setInvulnerable, bool forceIdle)
        {
            // Only locks owned by this component count, so locks added by other components can
            // coexist with this one. Locking the same character twice from here only logs a
            // warning.
            if (AnimatorController.HasHandlerWithFilter(character, typeof(LockCharacterUpdateHandler), x => ((LockCharacterUpdateHandler)x).LockedComponent == this))
            {
                Ixtarex.Log.Warning("This character is already locked by this component");
            }
            else
            {
                // The handler carries setInvulnerable and forceIdle; removing it in
                // UnlockCharacter is what ends the lock.
                AnimatorController.AddHandler(character, new LockCharacterUpdateHandler(this, setInvulnerable, forceIdle));
            }
        }

        public void UnlockCharacter(CharacterComponent character, bool setVulnerable)
        {
            // Unlocking a character this component never locked only logs a warning and leaves it
            // untouched.
            if (AnimatorController.HasHandlerWithFilter(character, typeof(LockCharacterUpdateHandler), x => ((LockCharacterUpdateHandler)x).LockedComponent == this))
            {
                AnimatorController.RemoveHandlerWithFilter(character, typeof(LockCharacterUpdateHandler), x => ((LockCharacterUpdateHandler)x).LockedComponent == this);
            }
            else
            {
                Ixtarex.Log.Warning("This character is currently not locked by this component");
            }
        }

        [Scriptable]
        public void LockCharacter(GameObject character, bool setInvulnerable = true, bool forceIdle = false)
        {
            // The GameObject must have a CharacterComponent, because the result is passed on
            // unchecked.
            CharacterComponent charComponent = character.GetComponent<CharacterComponent>();
            LockCharacter(charComponent, setInvulnerable, forceIdle);
        }

        [Scriptable]
        public void UnlockCharacter(GameObject character, bool setVulnerable = true)
        {
            CharacterComponent charComponent = character.GetComponent<CharacterComponent>();
            UnlockCharacter(charComponent, setVulnerable);
        }

        [Scriptable]
        public void LockAllCharacters(bool setAllCharactersInvulnerable = true, bool forceIdle = false)
        {
            // Only factions on this component's own GameObject are scanned, and within them only
            // the player's characters are locked.
            FactionComponent[] factions = GameObject.GetComponents<FactionComponent>().ToArray();
            foreach (FactionComponent faction in factions)
            {
                foreach (CharacterComponent character in faction.CharactersInTheFaction.Where(x=>x.Role == CharacterRole.Player))
                {
                    this.LockCharacter(character, setAllCharactersInvulnerable, forceIdle);
                }
            }
        }

        [Scriptable]
        public void UnlockAllCharacters(bool setAllCharactersVulnerable = true)
        {
            // Mirrors LockAllCharacters; characters locked by other components stay locked.
            FactionComponent[] factions = GameObject.GetComponents<FactionComponent>().ToArray();
            foreach (FactionComponent faction in factions)
            {
                foreach (CharacterComponent character in faction.CharactersInTheFaction.Where(x => x.Role == CharacterRole.Player))
                {
                    this.UnlockCharacter(character, setAllCharactersVulnerable);
                }
            }
        }

        [Scriptable]
        public void KillAllEnemies()
        {
            GameManager.GameplayManager.KillAllEnemies(GameObject);
        }

        [Scriptable]
        public void KillAllCharacters(bool disableFade = false)
        {
            GameManager.GameplayManager.KillAllCharacters(GameObject, disableFade);
        }
        
        /// <summary>
        /// The zone that owns the object (a zone on the object or its parents), or null.
        /// </summary>
        internal ZoneComponent GetProjectileOwningZone(GameObject gameObject)
        {
            return gameObject.GetNearestComponent<ZoneComponent>();
        }

        /// <summary>
        /// The projectile that owns the object (a projectile on the object or its parents), or null.
        /// </summary>
        internal SkillProjectileComponent GetProjectileOwningProjectile(GameObject gameObject)
        {
            return gameObject.GetNearestComponent<SkillProjectileComponent>();
        }

        /// <summary>
        /// The burst effects by name (such as "BLOCKED"): the template each one spawns (template-set).
        /// </summary>
        public Dictionary<string, string> BurstEffectTemplates { get; set; }

        /// <summary>
        /// Spawns the template of the named burst effect in the world at the position, turned to the
        /// direction when one is given; nothing when the name has no template.
        /// </summary>
        public void SpawnBurstEffect(Vector3 position, string effectName, Vector3 direction)
        {
            string template;
            if (BurstEffectTemplates == null || effectName == null || !BurstEffectTemplates.TryGetValue(effectName, out template))
                return;

            string file = GameApplication.FindDataFile(template);
            if (file == null)
                return;

            GameObject effect;
            using (var stream = System.IO.File.OpenRead(file))
                effect = World.Instantiate(World.ReadTemplate(stream, file), World.Root);
            effect.WorldPosition = position;
            if (direction.LengthSq > 0f)
                effect.WorldRotation = Quaternion.LookAt(direction.Normalized);
        }

        [Scriptable]
        public void RespawnPlayerParty()
        {
            // mainCharacterManager is assigned only in OnPostStart while the level is started, so
            // calling this earlier dereferences null.
            mainCharacterManager.RespawnPlayerParty();
        }

        [Scriptable]
        public void SetRoundsCompleted(int completedRounds)
        {
        }

        [Scriptable]
        public void DestroyAllGoldDrops()
        {
            DestroyAllGoldDropsOnLevel();
            DestroyAllGoldDropsOnPlayers();
        }

        /// <summary>
        /// The gold drops lying in the level, outside any character.
        /// </summary>
        private void DestroyAllGoldDropsOnLevel()
        {
            foreach (GoldDropComponent drop in World.Root.GetComponentsInChildren<GoldDropComponent>(true).Where(d => d.GameObject.Parents.All(p => p.GetComponent<CharacterComponent>() == null)).ToArray())
                drop.GameObject.Destroy();
        }

        /// <summary>
        /// The gold drops that characters carry.
        /// </summary>
        private void DestroyAllGoldDropsOnPlayers()
        {
            foreach (GoldDropComponent drop in World.Root.GetComponentsInChildren<GoldDropComponent>(true).Where(d => d.GameObject.Parents.Any(p => p.GetComponent<CharacterComponent>() != null)).ToArray())
                drop.GameObject.Destroy();
        }


        #region Debug

        [Debug("Debug")]
        public static void ToggleInfoBar()
        {
            GameManager.GameplayManager.InfoBar.Enabled = !GameManager.GameplayManager.InfoBar.Enabled;
        }

        [Debug("Debug")]
        public static void Crash()
        {
            // c starts at 1 and subtracting 0 never changes it, so the loop never ends and the
            // game hangs.
            float a = 1f, b = 1f, c = a / b;

            while (c > 0)
            {
                c -= 0;
            }
        }

        /// <summary>
        /// The log levels on when the program starts (the log's own default set).
        /// </summary>
        static readonly LogLevel[] InitialLogLevels = { LogLevel.Fatal, LogLevel.Error, LogLevel.Warning, LogLevel.Info, LogLevel.Debug };

        /// <summary>
        /// Turns a log level on, or back to its state at the start when on is false.
        /// </summary>
        static void SetLogLevel(LogLevel level, bool on)
        {
            if (on || InitialLogLevels.Contains(level))
                Ixtarex.Log.EnableLogCategory(level);
            else
                Ixtarex.Log.DisableLogCategory(level);
        }

        [Debug("Debug")]
        public static bool DisableLogs
        {
            set
            {
                disableLogs = value;
                // Turning this off restores the initial states rather than forcing every log on.
                if (disableLogs) Ixtarex.Log.DisableAllLogCategoryFilter(); else Ixtarex.Log.SetLogCategoryFilter(string.Join("|", InitialLogLevels));
            }
        }

        [Debug("Debug")]
        public static bool EnableInfoLog
        {
            set
            {
                enableInfoLog = value;
                // true forces info logs on, while false returns to the initial state, which may
                // still be on. The error, warning and debug switches below follow the same rule.
                SetLogLevel(LogLevel.Info, enableInfoLog);
            }
        }

        [Debug("Debug")]
        public static bool EnableErrorLog
        {
            set
            {
                enableErrorLog = value;
                SetLogLevel(LogLevel.Error, enableErrorLog);
            }
        }

        [Debug("Debug")]
        public static bool EnableWarningLog
        {
            set
            {
                enableWarningLog = value;
                SetLogLevel(LogLevel.Warning, enableWarningLog);
            }
        }

        [Debug("Debug")]
        public static bool EnableDebugLog
        {
            set
            {
                enableDebugLog = value;
                SetLogLevel(LogLevel.Debug, enableDebugLog);
            }
        }

        [Debug("Gameplay")]
        public static bool CollisionBetweenCharacters
        {
            set
            {
            }
        }

        /// <summary>
        /// LoadLevel refers to this property by name in DebugMethodParam, so the two must stay in
        /// step. Each level path maps to itself.
        /// </summary>
        private static Dictionary<string, object> AvailableLevelPaths
        {
            get
            {
                return GameManager.GameplayManager.LevelInfoDictionary.Keys.ToDictionary(x => x, x => (object)x);
            }
        }

        [Debug("Gameplay")]
        public static void LoadLevel([DebugMethodParam("AvailableLevelPaths")] string levelPath)
        {
            // Does nothing when there is no gameplay manager.
            if (GameManager.GameplayManager != null)
            {
                GameManager.GameplayManager.LoadLevel(levelPath);
            }
        }

        [Debug("Gameplay")]
        public static void WinCurrentLevel()
        {
            FightManagerComponent.Instance?.EndFight(FightManagerComponent.Instance.PlayerFaction, null);
        }

        [Debug("Gameplay")]
        public static void LoseCurrentLevel()
        {
            FightManagerComponent.Instance?.PlayerGiveUp();
        }

        [Debug("Sounds")]
        public static bool MuteSounds
        {
            set
            {
                muteSounds = value;
                // Unmuting restores masterVolume, the value last stored through MasterVolume.
                VoxManager.SetGroupVolume("Master", muteSounds ? 0 : masterVolume);
            }
        }

        /// <summary>
        /// DebugRange allows values up to 2, above the default of 1.
        /// </summary>
        [Debug("Sounds"), DebugRange(0, 2)]
        public static float MasterVolume
        {
            set
            {
                // While muted, the stored volume itself becomes 0, so it stays 0 after unmuting.
                // The three volumes below behave the same way.
                masterVolume = muteSounds ? 0 : value;
                VoxManager.SetGroupVolume("Master", masterVolume);
            }
        }

        [Debug("Sounds"), DebugRange(0, 2)]
        public static float UIVolume
        {
            set
            {
                uiVolume = muteSounds ? 0 : value;
                VoxManager.SetGroupVolume("UI", uiVolume);
            }
        }

        [Debug("Sounds"), DebugRange(0, 2)]
        public static float CharacterSkillVolume
        {
            set
            {
                characterSkillVolume = muteSounds ? 0 : value;
                VoxManager.SetGroupVolume("CharacterSkill", characterSkillVolume);
            }
        }

        [Debug("Sounds"), DebugRange(0, 2)]
        public static float EnvironmentVolume
        {
            set
            {
                environmentVolume = muteSounds ? 0 : value;
                VoxManager.SetGroupVolume("Environment", environmentVolume);
            }
        }
        #endregion

        /// <summary>
        /// An enemy player's character made in that world from its character template, standing
        /// at that place and rotation, in the faction; null when the template does not ship. The
        /// HUD shows it as it shows the faction's other characters.
        /// </summary>
        internal System.Threading.Tasks.Task<GameObject> CreateEnemyPlayerCharacter(World world, HudComponent hud, string characterScene, FactionComponent faction, Vector3 position, Quaternion rotation)
        {
            GameObject character = PawnSpawner.SpawnPawn(world, null, characterScene, position);
            if (character != null)
            {
                character.WorldRotation = rotation;
                CharacterComponent characterComponent = character.GetComponent<CharacterComponent>(true);
                if (characterComponent != null && faction != null)
                    characterComponent.SetFaction(faction);
            }
            return System.Threading.Tasks.Task.FromResult(character);
        }

        /// <summary>
        /// No fast tokens are supported, so every token throws.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    throw new AspectException(token);
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();
    }
}
