/*
 * A pick-up on the level moves between three states, Inactive, Active and Cooldown, and passes
 * characters who reach it to a subclass's effect. OnStart records the grid cell under the pick-up
 * and subscribes to trigger entries. OnPostStart makes it Active at once outside multiplayer; in
 * multiplayer it stays Inactive, and a non-headless world also subscribes to initial
 * synchronization requests. While Active, each update scans the recorded cell for characters in
 * range and of a matching faction and hands them to TargetEntered. Every state change goes through
 * the CurrentState setter, which shows or hides the visual, starts or stops the looping sound,
 * destroys a non-respawning pick-up on Cooldown and drives the animator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Util;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Abstract: a subclass supplies the effect through ActivateEffect, and this base handles
    /// state, visuals, sound and synchronization.
    /// </summary>
    [Scriptable]
    abstract class PickUpComponent : TriggerComponent, IMinimapIcon, ITeamComponent
    {
        /// <summary>
        /// Range to apply effect
        /// </summary>
        [Radius]
        public float Range { set => range = value; } private float range;
        /// <summary>
        /// OnUpdate leaves Inactive once SpawnDelay is counting down, and Countdown is called on
        /// SpawnDelay each time the pick-up turns Active.
        /// </summary>
        public Time SpawnDelay { set => spawnDelay = value; }
        /// <summary>
        /// Countdown is called on CooldownDelay at every trigger, and OnUpdate turns Cooldown back
        /// to Active once it stops counting down.
        /// </summary>
        public Time CooldownDelay { set => cooldownDelay = value; }
        /// <summary>
        /// When false, only characters whose faction is FactionToAffect pass; when true, any
        /// character of the visual's faction passes.
        /// </summary>
        public bool AffectAllAllies { set => affectAllAllies = value; }
        /// <summary>
        /// Also exposed as ITeamComponent.Team, which the ping code uses to colour pings aimed at
        /// the pick-up.
        /// </summary>
        public FactionComponent FactionToAffect { set => factionToAffect = value; }
        /// <summary>
        /// Read when the state turns Cooldown: false destroys the pick-up's object, and true keeps
        /// it and only stops the looping sound.
        /// </summary>
        [Scriptable]
        [TemplateIgnore(true)]
        public bool ShouldRespawn { set => shouldRespawn = value; }
        public GameObject Visual { set => visual = value; }
        [Sound]
        public string LoopingActiveSFX { set => loopingActiveSFXName = value; } private string loopingActiveSFXName;
        [Sound]
        public string TriggerSFX { set => triggerSFX = value; } private string triggerSFX;
        private enum State
        {
            Active,
            Cooldown,
            Inactive
        }

        #region Private fields
        private Time spawnDelay, cooldownDelay;
        private bool affectAllAllies;
        private FactionComponent factionToAffect;
        /// <summary>
        /// Lets team-aware code treat the pick-up like a tower, by the faction it affects.
        /// </summary>
        FactionComponent ITeamComponent.Team { get { return factionToAffect; } }
        private bool shouldRespawn;
        private GameObject visual;
        private VfxAnimatorComponent vfxAnimator;
        /// <summary>
        /// A new emitter is made each time the state turns Active while a looping sound name is
        /// set.
        /// </summary>
        private SoundEmitter loopingActiveSFX;
        /// <summary>
        /// Written only inside the CurrentState setter, so the visual, sound and animator stay in
        /// step with it.
        /// </summary>
        private State currentState;
        //Grid
        private GridComponent grid;
        /// <summary>
        /// Holds at most one cell, the one under the pick-up at OnStart. It stays empty without a
        /// grid, and then both the Active scan and GetTargets find nothing.
        /// </summary>
        private List<GridComponent.Cell> cells;
        //Minimap
        private MinimapComponent minimap;
        public string MinimapIconPath { get => minimapIconPath; set => minimapIconPath = value; } private string minimapIconPath;
        //RoleComponent
        private ApplicationRole applicationRole;


        #endregion
        #region Important functions

        public override void OnStart()
        {
            grid = GameObject.FindComponent<GridComponent>(true);
            minimap = GameObject.FindComponent<MinimapComponent>(true);
            cells = new List<GridComponent.Cell>();
            if (grid != null)
                cells.Add(grid.GetCell(GameObject.WorldPosition));
            // Removed again in OnStop.
            Entered += TargetEntered;
        }

        public override void OnPostStart()
        {
            // Starting Inactive hides the visual until the role decides when the pick-up becomes
            // usable.
            CurrentState = State.Inactive;

            // applicationRole is stored only in multiplayer, so later checks read a null role as
            // single-player.
            if (new ApplicationRole(World).IsServerOrClientMultiplayer)
            {
                applicationRole = new ApplicationRole(World);
                // Only a world with a display answers late joiners' synchronization requests;
                // OnStop unsubscribes under the same condition.
                if (!World.Headless)
                {
                    MultiplayerComponent multiplayerComponent = GameObject.FindComponent<MultiplayerComponent>(true);
                    multiplayerComponent.InitialSynchronizationRequested += InitialSynchronizationRequested;
                }
            }
            else
            {
                // Outside multiplayer there is no spawn wait, so the pick-up is usable at once.
                CurrentState = State.Active;
            }
        }

        public override void OnUpdate()
        {
            switch (currentState)
            {
                case State.Inactive:
                    if (spawnDelay.IsCountingDown)
                        CurrentState = State.Active;
                    break;
                case State.Active:
                    // Only characters standing in the recorded cell are considered, then filtered
                    // by distance and faction.
                    foreach (GridComponent.Cell cell in cells)
                    {
                        foreach (GameObject healingTarget in cell.characters.Select(c => c.GameObject))
                        {
                            if (healingTarget == null)
                            {
                                continue;
                            }

                            // Compares squared distances to avoid a square root: with range 3, a
                            // character 4 units away gives 16 > 9 and is skipped.
                            if (Vector3.DistanceSq(healingTarget.WorldPosition, GameObject.WorldPosition) > range * range)
                            {
                                continue;
                            }

                            CharacterComponent character =
                               healingTarget.FindComponent<CharacterComponent>();

                            // A character passes only if it is alive and belongs to the visual's
                            // faction, and either AffectAllAllies is set or its faction is
                            // FactionToAffect.
                            if (character == null || character.Faction != visual.FindComponent<FactionComponent>() ||
                                character.IsDead || (character.Faction != factionToAffect && !affectAllAllies))
                            {
                                continue;
                            }

                            // Exactly one of these two branches runs, because the second condition
                            // is the negation of the first; both reach TargetEntered(GameObject).
                            if (applicationRole != null && applicationRole.IsServerOrClientMultiplayer && !World.Headless)
                                TargetEntered(healingTarget);
                            if (World.Headless || applicationRole == null || !applicationRole.IsServerOrClientMultiplayer)
                                TargetEntered(null, new TriggerZoneEventArgs(healingTarget));
                        }
                    }
                    break;
                case State.Cooldown:
                    // A pick-up that respawns turns Active again once its cooldown has run out.
                    if (!cooldownDelay.IsCountingDown)
                        CurrentState = State.Active;
                    break;
                default:
                    // Reached only for a value outside the three defined states.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void OnStop()
        {
            Entered -= TargetEntered;
            // A non-null role means the pick-up subscribed in OnPostStart if the world is not
            // headless, so this mirrors that subscription.
            if (applicationRole != null && !World.Headless)
            {
                MultiplayerComponent multiplayerComponent = GameObject.FindComponent<MultiplayerComponent>(true);
                multiplayerComponent.InitialSynchronizationRequested -= InitialSynchronizationRequested;
            }
        }

        private void TargetEntered(object sender, TriggerZoneEventArgs e)
        {
            // Adapts the trigger event to the remote-marked overload so both paths share one
            // handler.
            TargetEntered(e.GameObject);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, true)]
        private void TargetEntered(GameObject go)
        {
            CharacterComponent character = go.FindComponent<CharacterComponent>();
            // The subclass effect runs before the animation, cooldown and sound steps below.
            ActivateEffect(character);

            if (go != null)
            {
                if (vfxAnimator != null)
                {
                    vfxAnimator.TriggerEnd();
                }

                cooldownDelay.Countdown();
                if (triggerSFX != null)
                {
                    VoxManager.PlaySound(triggerSFX);
                }

                // An Inactive pick-up keeps its state: the cooldown timer and sound still run, but
                // it is never sent to Cooldown and so is never destroyed here.
                if (currentState == State.Inactive)
                {
                    return;   
                }

                CurrentState = State.Cooldown;
            }
        }
        /// <summary>
        /// The base pick-up adds no effect of its own: a subclass applies its effect, then calls it.
        /// </summary>
        protected virtual void ActivateEffect(CharacterComponent champion)
        {
        }
        #endregion
        #region Private functions

        /// <summary>
        /// Stores newValue as the respawn flag, so it takes effect at the next switch to Cooldown.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, true)]
        public void DisableRespawn(bool newValue)
        {
            ShouldRespawn = newValue;
        }

        private State CurrentState
        {
            set
            {
                // The visual is enabled only in the Active state.
                if(visual != null)
                    visual.Enabled = value == State.Active;

                if (value == State.Active)
                {
                    spawnDelay.Countdown();
                    if (loopingActiveSFXName != null)
                    {
                        loopingActiveSFX = new SoundEmitter(World, new SoundEmitter.EmitterCreationToken(), loopingActiveSFXName, GameObject.WorldPosition);
                        loopingActiveSFX.Play();
                    }
                }
                else if (value == State.Cooldown)
                {
                    if (!shouldRespawn)
                    {
                        GameObject.Destroy();
                    }
                    else if (loopingActiveSFX != null)
                    {
                        loopingActiveSFX.Stop();
                    }
                }

                // Must be set before UpdateVisual, which switches on currentState rather than on
                // value.
                currentState = value;
                UpdateVisual();
            }
        }

        private void InitialSynchronizationRequested(MultiplayerComponent.InitialSynchronizationType syncType, RemoteSource source)
        {
            // The local connection already shares this state, so only remote connections get the
            // snapshot.
            if(source.Connection.IsLocal)
                return;

            SendInitialSynchronizationState();
        }

        public void SendInitialSynchronizationState()
        {
            SetInitialSynchronizationState(currentState, shouldRespawn, spawnDelay.CurrentMilliSeconds);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, true)]
        private void SetInitialSynchronizationState(State state, bool shouldRespawn, float currentMsTime)
        {
            // The respawn flag is restored before the state, so a received Cooldown state destroys
            // or keeps the object by the sender's flag.
            this.shouldRespawn = shouldRespawn;
            CurrentState = state;
            // Restored after the state, because entering Active calls Countdown on this same
            // timer.
            spawnDelay.CurrentMilliSeconds = currentMsTime;
        }

        /// <summary>
        /// The characters standing in the pick-up's grid cells.
        /// </summary>
        protected override IEnumerable<GameObject> GetTargets()
        {
            return cells.SelectMany(cell => cell.characters).Select(c => c.GameObject);
        }

        private void UpdateVisual()
        {
            if (vfxAnimator == null)
            {
                return;
            }

            switch (currentState)
            {
                case State.Active:
                    vfxAnimator.TriggerStart();
                    break;
                case State.Cooldown:
                    vfxAnimator.TriggerEnd();
                    break;
                case State.Inactive:
                    // Inactive leaves the animator as it is.
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion
    }
}
