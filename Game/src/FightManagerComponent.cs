/*
 * Decides when the level's fight starts and how it ends. At start it either waits for the
 * multiplayer match to begin or starts the fight at once. It then listens for a faction losing all
 * its characters, for an objective completing, and for the player giving up. EndFight runs only
 * once: it destroys both factions and forces forward the objectives that did not complete. After a
 * two-second delay it raises the round-over and fight-over events with the winner. Factions and
 * objectives arrive through the fast-access setter, and the objective setters also subscribe to
 * completion, so objectives must be assigned before they complete.
 */
namespace Game
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Diagnostics;
    using Ixtarex.Sequences;
    using Ixtarex.Templates;
    using Ixtarex.Aspects;
    using System.Collections.Generic;

    //=========================================================================
    [Scriptable]
    [Component("Gameplay/Victory Rule")]
    class FightManagerComponent : Component, IFastAccess
    {
        //---------------------------------------------------------------------
        public FactionComponent PlayerFaction { get { return m_PlayerFaction; } set { m_PlayerFaction = value; } }
        /// <summary>
        /// Assigning also subscribes to the objective's Completed event, which ends the fight with
        /// the enemy as winner; a null value only clears the field.
        /// </summary>
        public ObjectiveComponent PlayerFactionObjective { set { m_PlayerFactionObjective = value; if (value != null) value.Completed += PlayerFactionObjectiveCompleted; } }
        public FactionComponent EnemyFaction { set { m_EnemyFaction = value; } }
        /// <summary>
        /// Assigning subscribes to completion, which ends the fight with the player faction as
        /// winner unless the objective is a checkpoint spawner. An objective can also assign itself
        /// here at its own start.
        /// </summary>
        public ObjectiveComponent EnemyFactionObjective { set { m_EnemyFactionObjective = value; if (value != null) value.Completed += EnemyFactionObjectiveCompleted; } }

        //---------------------------------------------------------------------
        [TemplateIgnore(true)] public bool FightStarted { get; private set; }
        /// <summary>
        /// Set by EndFight and never cleared here, so every later EndFight call returns at once.
        /// </summary>
        [TemplateIgnore(true)] public bool FightOver { get; private set; }
        /// <summary>
        /// Before EndFight has run there is no source and the token is CancellationToken.None,
        /// which can never be cancelled.
        /// </summary>
        public CancellationToken FightCancellationToken { get { return fightCancellationTokenSource != null ? fightCancellationTokenSource.Token : CancellationToken.None; } }

        //---------------------------------------------------------------------
        public event EventHandler<FightStartEventArgs> FightStartEvent { add { fightStartEvent += value; } remove { fightStartEvent -= value; } }
        [Scriptable] public event EventHandler<FightOverEventArgs> FightOverEvent { add { fightOverEvent += value; } remove { fightOverEvent -= value; } }
        public event EventHandler GiveUpOverrideEvent { add { this.giveUpOverrideEvent += value; } remove { this.giveUpOverrideEvent -= value; } }

        /// <summary>
        /// Death handler the spawners chain in front of their own for the characters they spawn
        /// (read when the party spawns).
        /// </summary>
        public EventHandler<DamageReceivedEventArgs> onDeath;

        /// <summary>
        /// The running level's victory rule (set while it exists), or null.
        /// </summary>
        public static FightManagerComponent Instance { get; private set; }

        /// <summary>
        /// A set, so adding the same object twice keeps a single entry.
        /// </summary>
        private readonly HashSet<GameObject> activationBlockers = new HashSet<GameObject>();

        /// <summary>
        /// The objects that registered themselves as holding back the fight's activation (the
        /// level's towers add themselves when they start).
        /// </summary>
        [TemplateIgnore(true)]
        public IReadOnlyCollection<GameObject> ActivationBlockers { get { return activationBlockers; } }

        /// <summary>
        /// Adds an object to the activation blockers; an object already there is kept once.
        /// </summary>
        public void AddActivationBlocker(GameObject blocker)
        {
            activationBlockers.Add(blocker);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // The most recently created manager becomes the static instance.
            Instance = this;
        }

        protected override void OnDestroy()
        {
            // Cleared only when this manager is still the registered one, so a newer manager
            // registered since keeps its place.
            if (Instance == this)
                Instance = null;
            base.OnDestroy();
        }

        //---------------------------------------------------------------------
        public override void OnStart()
        {
            base.OnStart();

            // Looks through every object in the world for the first multiplayer component; finding
            // one means the fight follows the match's start.
            MultiplayerComponent multiplayer = World.Root.AllChildren.SelectMany(go => go.GetComponents<MultiplayerComponent>()).FirstOrDefault();
            if (multiplayer != null)
            {
                // If the match began before this start, the start handler runs straight away;
                // otherwise it runs on the match's start event.
                if (multiplayer.IsGameStarted)
                    OnStartMOBAGame(this, null);
                else
                    multiplayer.OnStartMultiplayerGame += OnStartMOBAGame;
            }
            else
            {
                // Without a multiplayer component the fight starts immediately, with no room id.
                FightStarted = true;
                fightStartEvent?.Invoke(this, new FightStartEventArgs(null));
            }

            // The victory rule: a side with no character left alive loses the fight to the other;
            // a level's encounters, when it has some, decide when its foes are beaten (EncounterManager).
            if (m_PlayerFaction != null)
                m_PlayerFaction.AllCharactersDead += PlayerFactionAllCharactersDead;
            // Enemy wipe-out ends the fight only in levels with no EncounterComponent; otherwise
            // the encounters decide when the foes are beaten.
            if (m_EnemyFaction != null && !World.Root.GetComponentsInChildren<EncounterComponent>(true).Any())
                m_EnemyFaction.AllCharactersDead += EnemyFactionAllCharactersDead;
        }

        private void PlayerFactionAllCharactersDead(object sender, EventArgs e)
        {
            // Losing every player character hands the win to the enemy faction, with no completed
            // objective.
            EndFight(m_EnemyFaction, null);
        }

        private void EnemyFactionAllCharactersDead(object sender, EventArgs e)
        {
            EndFight(m_PlayerFaction, null);
        }

        private void OnStartMOBAGame(object sender, EventArgs e)
        {
            // FightStarted becomes true before the checks, so it stays true even when a missing
            // faction throws below.
            FightStarted = true;

            if (m_PlayerFaction == null)
                throw new Exception("PlayerFaction component is not set.");
            if (m_EnemyFaction == null)
                throw new Exception("EnemyFaction component is not set.");
            // The match names no room here: the handlers get none.
            fightStartEvent?.Invoke(this, new FightStartEventArgs(null));
        }

        //---------------------------------------------------------------------
        public override void OnStop()
        {
            base.OnStop();
            if (m_PlayerFaction != null)
                m_PlayerFaction.AllCharactersDead -= PlayerFactionAllCharactersDead;
            if (m_EnemyFaction != null)
                m_EnemyFaction.AllCharactersDead -= EnemyFactionAllCharactersDead;
        }

        //---------------------------------------------------------------------
        // Call this function when the player gives up fighting
        public void PlayerGiveUp()
        {
            // Any handler on the override event replaces the default outcome entirely, and then
            // the fight does not end here.
            if (this.giveUpOverrideEvent != null)
                this.giveUpOverrideEvent(this, EventArgs.Empty);
            else
                this.EndFight(this.m_EnemyFaction, null);
        }

        private void PlayerFactionObjectiveCompleted(object sender, EventArgs e)
        {
            EndFight(m_EnemyFaction, m_PlayerFactionObjective);
        }

        private void EnemyFactionObjectiveCompleted(object sender, EventArgs e)
        {
            // A checkpoint spawner completing as the enemy objective leaves the fight running.
            if (m_EnemyFactionObjective is CheckPointSpawnerComponent)
            {
                return;
            }

          EndFight(m_PlayerFaction, m_EnemyFactionObjective);
        }

        /// <summary>
        /// EndFight starts this task without awaiting it, so the events arrive after EndFight has
        /// returned.
        /// </summary>
        async Task FightOverDelay(int delay, CancellationToken ct, FactionComponent winningFaction, ObjectiveComponent completedObjective)
        {
            // If the token is cancelled during the wait, Task.Delay ends with a cancellation and
            // nothing below runs; the check also covers a cancellation that lands as the delay
            // completes.
            await Task.Delay(delay, ct);
            if (ct.IsCancellationRequested)
                return;

            //===============================================================
            FightOverEventArgs eventArgs = new FightOverEventArgs();
            eventArgs.WinningFaction = winningFaction;
            eventArgs.ObjectiveCompleted = completedObjective;

            // The fight is played as one round: its round ends with it.
            if (FightRoundOverEvent != null)
                FightRoundOverEvent(this, eventArgs);
            // Round-over handlers always run before fight-over handlers and see the same
            // arguments.
            if (fightOverEvent != null)
                fightOverEvent(this, eventArgs);
        }

        /// <summary>
        /// Raised when a round of the fight is over, just before FightOverEvent.
        /// </summary>
        public event EventHandler<FightOverEventArgs> FightRoundOverEvent;

        /// <summary>
        /// The fight's local human player (the running match's own player), null without a match.
        /// </summary>
        public PlayerComponent GetHumanPlayer()
        {
            // Null when no multiplayer component is found.
            return MultiplayerComponent.Get()?.MyPlayer;
        }

        [Remote]
        public void EndFight(FactionComponent winningFaction, ObjectiveComponent completedObjective)
        {

            // Makes the end happen once, whatever path (wipe-out, objective, give-up, remote call)
            // asks first.
            if (FightOver)
                return;

            FightOver = true;
            Ixtarex.Log.Info("The fight is over: " + (winningFaction != null ? winningFaction.GameObject.Name + " wins" : "no winner"));
            // Both factions are destroyed before the announcement, two seconds ahead of the
            // fight-over event.
            if (m_PlayerFaction != null)
                m_PlayerFaction.Destroy();
            // The objective that ended the fight is not forced again. For example, when the player
            // objective completes only the enemy objective is forced forward.
            if (m_PlayerFactionObjective != null && m_PlayerFactionObjective != completedObjective)
                m_PlayerFactionObjective.ForceForward();

            if (m_EnemyFaction != null)
                m_EnemyFaction.Destroy();
            if (m_EnemyFactionObjective != null && m_EnemyFactionObjective != completedObjective)
                m_EnemyFactionObjective.ForceForward();

            //===============================================================
            if (fightCancellationTokenSource != null)
                fightCancellationTokenSource.Cancel();
            // The delay's token comes from this new source, and FightCancellationToken returns it
            // from here on.
            fightCancellationTokenSource = new CancellationTokenSource();

            // The delay is 2000 milliseconds.
            FightOverDelay(2000, fightCancellationTokenSource.Token, winningFaction, completedObjective);
        }

        /// <summary>
        /// Kills every live character of a faction but the exceptions (forced, through
        /// invulnerability). The health component plays no death animation, so
        /// leaveDeathAnimation asks for none.
        /// </summary>
        public void KillAllEnemyCharacters(FactionComponent faction, IEnumerable<CharacterComponent> exceptions, int leaveDeathAnimation)
        {
            // A null faction kills nobody.
            if (faction == null)
                return;
            // Works on a copy of the alive characters taken before any kill, so the loop does not
            // walk the faction's live collection while it changes.
            foreach (CharacterComponent character in faction.AliveCharactersInTheFaction.ToList())
            {
                // With no exceptions given, every alive character is killed.
                if (exceptions != null && exceptions.Contains(character))
                    continue;
                character.Health.Kill(true);
            }
        }

        //---------------------------------------------------------------------
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Only level 0 is handled, and tokens 0 to 3 map to the four properties. Values go
            // through the setters, so objectives get their completion subscription here. Other
            // tokens do nothing.
            if (level == 0)
                switch (token)
                {
                    case 0:
                        {
                            PlayerFaction = (value as FactionComponent);
                            return;
                        }
                    case 1:
                        {
                            PlayerFactionObjective = (value as ObjectiveComponent);
                            return;
                        }
                    case 2:
                        {
                            EnemyFaction = (value as FactionComponent);
                            return;
                        }
                    case 3:
                        {
                            EnemyFactionObjective = (value as ObjectiveComponent);
                            return;
                        }
                }
        }

        /// <summary>
        /// Private backing fields; only PlayerFaction has a public getter.
        /// </summary>
        FactionComponent m_PlayerFaction = null;
        ObjectiveComponent m_PlayerFactionObjective = null;

        FactionComponent m_EnemyFaction = null;
        ObjectiveComponent m_EnemyFactionObjective = null;

        private EventHandler<FightStartEventArgs> fightStartEvent;
        private EventHandler<FightOverEventArgs> fightOverEvent;
        private EventHandler giveUpOverrideEvent;

        CancellationTokenSource fightCancellationTokenSource;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
} // Game
