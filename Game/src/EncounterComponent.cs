/*
 * Runs an encounter as a sequence of waves. OnPostStart collects the wave components under the
 * object in scene order, hooks their completion and pawn events, and hooks child player triggers
 * to WakeUp. StartEncounter stores the initiator and sets the index to -1, so StartNextWave begins
 * at wave 0. Each completion from the running wave starts the next one, and stepping past the last
 * wave raises AllWavesCompletedEvent. Pawn events are re-raised with the encounter as sender. Once
 * every wave reports all dead, the world root's blackboard holds the encounter's name under
 * EncounterOut, and that key is cleared whenever a wave starts; OnDestroy undoes the hooks.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Game
{
    /// <summary>
    /// Encounter Component holds the information of all the waves to be spawned in one encounter.
    /// </summary>
    [Scriptable]
    [Component("Gameplay/Encounter/Encounter")]
    internal class EncounterComponent : PropertyTableComponent, IFactionHealOrReviveCondition, IWakeUpTransmitter, IFastAccess
    {
        #region Scriptable Events
        /// <summary>
        /// Raised for every completion a wave reports, before the check for the running wave, so a
        /// stale or out-of-turn wave still raises it.
        /// </summary>
        [Scriptable]
        public event EventHandler<EventArgs> WaveFinishedEvent;

        /// <summary>
        /// Raised only after Wave[CurrentWaveIndex].StartWave has returned, so handlers can read
        /// the running wave through CurrentWaveIndex.
        /// </summary>
        [Scriptable]
        public event EventHandler<EventArgs> WaveStartedEvent;

        /// <summary>
        /// Raised when the index passes the last wave, and straight from StartEncounter when no
        /// waves were collected.
        /// </summary>
        [Scriptable]
        public event EventHandler<EventArgs> AllWavesCompletedEvent;

        /// <summary>
        /// Re-raised from the wave's event with the encounter as sender and the wave's
        /// PawnEventArgs passed through unchanged.
        /// </summary>
        [Scriptable]
        public event EventHandler<PawnEventArgs> PawnSpawnedEvent;

        [Scriptable]
        public event EventHandler<PawnEventArgs> PawnDamagedEvent;

        [Scriptable]
        public event EventHandler<PawnEventArgs> PawnDeathEvent;

        /// <summary>
        /// Raised by WakeUp, which any child TriggerPlayerComponent's Entered event calls through
        /// OnTriggerEntered.
        /// </summary>
        [Scriptable]
        public event EventHandler WakeUpEvent;
        #endregion

        [LocalizationString]
        public string DefaultEncounterStartStringId
        {
            set
            {
         
            }
        }

        public bool HealPlayerPartyWhenFinished
        {
            get { return healPlayerPartyWhenFinished; }
            set
            {
                healPlayerPartyWhenFinished = value;
            }
        }
        bool healPlayerPartyWhenFinished;

        public bool RevivePlayerPartyWhenFinished
        {
            get { return revivePlayerPartyWhenFinished; }
            set
            {
                revivePlayerPartyWhenFinished = value;
            }
        }
        bool revivePlayerPartyWhenFinished;

        public bool CreateMissingWavesAndSpawnDescriptors
        {
            set
            {

            }
        }

        [VisibleIf("CreateMissingWavesAndSpawnDescriptors")]
        public WaveSpawnFormationZoneComponent DefaultFormationZone
        {
            set
            {
      
            }
        }

        public int EncounterOrder
        {
            set
            {
           
            }
        }

        [Category("Time Slow")]
        public bool SlowTimeOnEncounterFinished
        {
            set
            {
      
            }
        }

        [Category("Time Slow")]
        [VisibleIf("SlowTimeOnEncounterFinished")]
        public float TimeScale
        {
            set
            {
             
            }
        }

        [Category("Time Slow")]
        [VisibleIf("SlowTimeOnEncounterFinished")]
        public float SlowTimeDurationInSeconds
        {
            set
            {
     
            }
        }

        /// <summary>
        /// The encounter package the waves' pawns come from (written by the waves' spawn points).
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public string PackageName { get; set; }

        /// <summary>
        /// The encounter's waves in order, and the index of the running one.
        /// </summary>
        internal List<WaveComponent> Wave { get; } = new List<WaveComponent>();
        /// <summary>
        /// Set to -1 by StartEncounter and stepped by StartNextWave; at Wave.Count or above it no
        /// longer matches any wave, so completion events stop advancing it.
        /// </summary>
        internal int CurrentWaveIndex { get; private set; }

        /// <summary>
        /// The encounter has waves, so a last one to finish.
        /// </summary>
        internal bool HasLastWave { get { return Wave.Count > 0; } }

        /// <summary>
        /// Switches the encounter to that package; false (nothing changed) for no name.
        /// </summary>
        public bool SetPackName(string packName)
        {
            // Null or empty leaves the previous PackageName in place and reports false.
            if (string.IsNullOrEmpty(packName))
                return false;
            PackageName = packName;
            return true;
        }

        [Scriptable]
        public void WakeUp()
        {
            // With no subscribers the null-conditional makes this a no-op.
            WakeUpEvent?.Invoke(this, EventArgs.Empty);
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public bool ShouldWakeUp
        {
            set
            {
            }
        }

        protected override void OnCreate()
        {
        }

        public override void OnStart()
        {
      
        }

        /// <summary>
        /// StartEncounter depends on this having run: with Wave still empty, its first
        /// StartNextWave sees index 0 &gt;= Count 0 and raises AllWavesCompletedEvent at once.
        /// </summary>
        public override void OnPostStart()
        {
            // The encounter's waves are the wave components under it, in scene order.
            foreach (WaveComponent wave in GameObject.GetComponentsInChildren<WaveComponent>())
                AddWave(wave);
            // A player's character entering the encounter's trigger wakes its pawns.
            foreach (TriggerPlayerComponent trigger in GameObject.GetComponentsInChildren<TriggerPlayerComponent>())
                trigger.Entered += OnTriggerEntered;
        }

        /// <summary>
        /// Sender and trigger arguments are ignored; entering any child trigger wakes the whole
        /// encounter.
        /// </summary>
        private void OnTriggerEntered(object sender, TriggerZoneEventArgs e)
        {
            WakeUp();
        }

        protected override void OnDestroy()
        {
            // Detaches the same four handlers AddWave attached, so waves that outlive the
            // encounter no longer call into it; clearing afterwards makes HasLastWave false.
            foreach (WaveComponent wave in Wave)
            {
                wave.CompletionConditionMetEvent -= OnWaveConditionCompletion;
                wave.PawnSpawnedEvent -= OnSpawn;
                wave.PawnDamagedEvent -= OnPawnDamaged;
                wave.PawnDeathEvent -= OnPawnDeath;
            }
            Wave.Clear();
            // Child triggers are looked up again here, so only triggers still under the object at
            // destroy time are detached.
            foreach (TriggerPlayerComponent trigger in GameObject.GetComponentsInChildren<TriggerPlayerComponent>())
                trigger.Entered -= OnTriggerEntered;
        }

        /// <summary>
        /// The object that started the encounter; each wave is started with it.
        /// </summary>
        GameObject initiator;

        [Scriptable]
        public void StartEncounter(GameObject go, bool useDefaultString = true, string stringToDisplay = null)
        {
            // Kept for every later StartNextWave call, including those made by wave completions.
            initiator = go;
            // -1 so the increment in StartNextWave yields 0; calling StartEncounter again replays
            // from the first wave.
            CurrentWaveIndex = -1;
            StartNextWave();
        }

        [Scriptable]
        public void StartNextWave()
        {
            // Past the last wave the encounter is over.
            CurrentWaveIndex++;
            // Example: with 3 waves, completing wave 2 raises the index to 3, 3 >= 3 raises
            // AllWavesCompletedEvent, and no wave or WaveStartedEvent follows.
            if (CurrentWaveIndex >= Wave.Count)
            {
                // The index stays past the end, so each further StartNextWave call increments it
                // again and raises this event again.
                AllWavesCompletedEvent?.Invoke(this, EventArgs.Empty);
                return;
            }
            // The encounter's enemies of the next wave are not out yet.
            BlackBoardComponent.GetBBFor(World.Root)?.SetNil("EncounterOut");
            // Uses the initiator stored by StartEncounter; a script calling StartNextWave before
            // any StartEncounter passes null.
            Wave[CurrentWaveIndex].StartWave(initiator);
            WaveStartedEvent?.Invoke(this, EventArgs.Empty);
        }

        [Scriptable]
        public void SkipSpawnAnimation()
        {
           
        }

        [Scriptable]
        public void SkipSpawnDelays()
        {
      
        }

        [Scriptable]
        public void KillEncounterEnemies()
        {
            // Kills enemies in every collected wave, not only the running one.
            foreach (WaveComponent wave in Wave)
                wave.KillWaveEnemies();
        }

        [Scriptable]
        public void StartTimeSlowdown()
        {
            
        }

        private void AddWave(WaveComponent wave)
        {
            // List order is the GetComponentsInChildren order, which is the order StartNextWave
            // runs the waves in.
            Wave.Add(wave);
            // Gives the wave a back reference before its events are hooked, so it can reach its
            // encounter from the first event on.
            wave.Encounter = this;
            wave.CompletionConditionMetEvent += OnWaveConditionCompletion;
            wave.PawnSpawnedEvent += OnSpawn;
            wave.PawnDamagedEvent += OnPawnDamaged;
            wave.PawnDeathEvent += OnPawnDeath;
        }

        /// <summary>
        /// The running wave is done: the next one starts (or the encounter ends).
        /// </summary>
        private void OnWaveConditionCompletion(object sender, EventArgs e)
        {
            WaveFinishedEvent?.Invoke(this, EventArgs.Empty);
            // Only the running wave advances the encounter; the bounds check covers an index of -1
            // and one past the end. Example: wave 1 running and wave 0 reporting late gives
            // WaveFinishedEvent but no new wave.
            if (CurrentWaveIndex >= 0 && CurrentWaveIndex < Wave.Count && sender == Wave[CurrentWaveIndex])
                StartNextWave();
        }

        private void OnSpawn(object sender, PawnEventArgs e)
        {
            PawnSpawnedEvent?.Invoke(this, e);
        }

        private void OnPawnDamaged(object sender, PawnEventArgs e)
        {
            PawnDamagedEvent?.Invoke(this, e);
        }

        private void OnPawnDeath(object sender, PawnEventArgs e)
        {
            // The death is forwarded before the all-dead check, so handlers run before
            // EncounterOut is written.
            PawnDeathEvent?.Invoke(this, e);
            // The encounter's last pawn is out: the world's blackboard names it for the waves that
            // wait for all of the encounter's enemies.
            if (Wave.TrueForAll(wave => wave.AllDead))
                (BlackBoardComponent.GetBBFor(World.Root) ?? World.Root.AddComponent<BlackBoardComponent>()).set("EncounterOut", GameObject.Name);
        }

        /// <summary>
        /// Maps a property token to the matching setter; Convert handles boxed numbers and strings,
        /// while direct casts throw InvalidCastException on another type. Example: TimeScale with a
        /// boxed double 0.5 is stored through Convert.ToSingle as 0.5f.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch ((PropertyTokens.EncounterFields)token)
            {
                case PropertyTokens.EncounterFields.DefaultEncounterStartStringId:
                    this.DefaultEncounterStartStringId = ((string)(value));
                    return;
                case PropertyTokens.EncounterFields.HealPlayerPartyWhenFinished:
                    this.HealPlayerPartyWhenFinished = Convert.ToBoolean(value);
                    return;
                case PropertyTokens.EncounterFields.RevivePlayerPartyWhenFinished:
                    this.RevivePlayerPartyWhenFinished = Convert.ToBoolean(value);
                    return;
                case PropertyTokens.EncounterFields.CreateMissingWavesAndSpawnDescriptors:
                    this.CreateMissingWavesAndSpawnDescriptors = Convert.ToBoolean(value);
                    return;
                case PropertyTokens.EncounterFields.DefaultFormationZone:
                    this.DefaultFormationZone = ((WaveSpawnFormationZoneComponent)(value));
                    return;
                case PropertyTokens.EncounterFields.EncounterOrder:
                    this.EncounterOrder = Convert.ToInt32(value);
                    return;
                case PropertyTokens.EncounterFields.SlowTimeOnEncounterFinished:
                    this.SlowTimeOnEncounterFinished = Convert.ToBoolean(value);
                    return;
                case PropertyTokens.EncounterFields.TimeScale:
                    this.TimeScale = Convert.ToSingle(value);
                    return;
                case PropertyTokens.EncounterFields.SlowTimeDurationInSeconds:
                    this.SlowTimeDurationInSeconds = Convert.ToSingle(value);
                    return;
                default:
                    // Tokens not listed here go to the base table, so inherited properties stay
                    // settable by token.
                    base.SetFastValue(token, level, value);
                    return;
            }
        }
    }
}
