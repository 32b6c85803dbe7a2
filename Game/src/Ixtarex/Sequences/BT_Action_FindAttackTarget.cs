/*
 * Behaviour-tree action that picks an attack target for its character and orders the attack, with
 * a destination chosen around zones to avoid. It reports Success while a target is held and
 * Failure otherwise. Init and OnCharacterSpawned attach handlers to the character, its grid, its
 * skills and the world root, and OnStop detaches them. Those handlers keep the flags targetValid,
 * mustRetarget and taunted and the grid character count up to date. Run searches only when
 * targetValid is false, the count is above zero, no skill is in progress and enough time has
 * passed since this instance last searched; once a search settles on a target, later runs return
 * Success at once until a handler clears targetValid. Every instance shares static timing counters
 * and two static priority lists, which Reset and RemoveFromQueues act on.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Native;
using Ixtarex.Util;
using Character = Game.Character;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Find attack target", "Behaviour Tree/Actions/Combat")]
    class BT_Action_FindAttackTarget : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public int OneInXCharactersExecuted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [BlockPropertyAttribute]
        public float MinDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [BlockPropertyAttribute]
        public float MaxDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [BlockPropertyAttribute]
        public bool MobaChampionRestrictions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [BlockPropertyAttribute]
        public bool RandomTargets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        int m_OneInXCharactersExecuted = 0;
        float m_MinDelay = 0.1f;
        float m_MaxDelay = 0.5f;
        bool m_MobaChampionRestrictions = false;
        bool m_RandomTargets = false;

        BlackBoardComponent BB;
        CharacterComponent charComp;
        CharacterInputComponent charInput;
        GameObject gameObject;
        /// <summary>
        /// The state machine of the tree this block runs in.
        /// </summary>
        IStateMachine fsm;
        /// <summary>
        /// Found among the world root's children in Init; when present, its EventAllyAttacked is
        /// subscribed until OnStop.
        /// </summary>
        MainCharacterManagerComponent mainCharacterManager;
        AITargetingComponent aiTargeting;
        HealthComponent health;
        FormationCalculationComponent formationCalculation;
        GridComponent grid;
        TowerComponent tower;
        /// <summary>
        /// The character the last search acted on. Finding that character again, with more than one
        /// grid character and no pending retarget, skips the movement step and only revalidates.
        /// </summary>
        CharacterComponent lastTargetedCharacter = null;
        /// <summary>
        /// True while the character carries the Provoked flag, and Run then takes BB.ChampionTarget
        /// instead of asking AITargetingComponent. It is set in OnCharacterSpawned and re-read
        /// whenever the Provoked flag changes.
        /// </summary>
        bool taunted = false;
        /// <summary>
        /// While true, Run does not search and returns Success. InvalidateTarget clears it, and
        /// each path in Run that accepts a target sets it.
        /// </summary>
        bool targetValid = false;
        /// <summary>
        /// Forces a search to take the movement step even when it finds the same character as last
        /// time. The first search that takes the step clears it.
        /// </summary>
        bool mustRetarget = false;

        /// <summary>
        /// World time of this instance's last search, compared in Run against a 0.2 second gap, or
        /// no gap for members of highPriorityQueue. It starts at 0, so the first search needs
        /// TotalTime above 0.2.
        /// </summary>
        float lastExecution;

        /// <summary>
        /// Shared by every instance: the world time of the latest search by any instance, and a
        /// search count that Run increments and only Reset zeroes.
        /// </summary>
        static float lastOverallExecution = 0f;
        static int nbExecutionsThisFrame = 0;
        /// <summary>
        /// Kept by the grid's CharacterAdded and CharacterRemoved handlers. Run searches only while
        /// it is above 0, and a value of 1 makes every search take the movement step.
        /// </summary>
        int nbCharacters = 0;

        /// <summary>
        /// Static lists shared by all instances. Run only checks membership in highPriorityQueue,
        /// which waives the 0.2 second gap; OnStop and RemoveFromQueues take objects out of both
        /// lists.
        /// </summary>
        static List<GameObject> highPriorityQueue = new List<GameObject>();
        static List<GameObject> lowPriorityQueue = new List<GameObject>();

        static bool canUseSkills;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_FindAttackTarget()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
            charComp = context.runtime.GetComponent<CharacterComponent>();
            charInput = context.runtime.GetComponent<CharacterInputComponent>();
            health = context.runtime.GetComponent<HealthComponent>();
            gameObject = ((GameObject)context.GetScriptOwner().GetGameObject());
            fsm = context.GetScriptOwner().GetStateMachine();

            // Only the character's own spawn and death are hooked here. The handlers that depend
            // on the character's grid, skills, states, faction and input are attached in
            // OnCharacterSpawned.
            charComp.EventCharacterSpawned += OnCharacterSpawned;
            charComp.Health.DeathEvent += OnDeath;
            // Any character's death (raised at the world's root) makes the next run search again.
            gameObject.World.Root.AddHandler<CharacterDeathEventArgs>(CharacterComponent.CharacterDeathEvent, OnCharacterDeathEvent);

            // OnStop fetches this component again to detach OnAIRemoved, the handler that clears
            // the blackboard's main target.
            AITargetingComponent aiTargeting = context.runtime.GetComponent<AITargetingComponent>();
            if (aiTargeting != null)
            {
                aiTargeting.AIRemoved += OnAIRemoved;
            }

            // Without a manager, allied-attack notifications are simply not subscribed.
            mainCharacterManager = gameObject.World.Root.GetComponentInChildren<MainCharacterManagerComponent>();

            if (mainCharacterManager != null)
            {
                mainCharacterManager.EventAllyAttacked += OnAlliedChampionAttacked;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop(IScriptContext context)
        {
            // Detaches the handlers attached in Init and OnCharacterSpawned and clears the
            // blackboard's main target.
            charComp.EventCharacterSpawned -= OnCharacterSpawned;
            BB.MainTarget = null;
            charComp.Health.DeathEvent -= OnDeath;
            gameObject.World.Root.RemoveHandler<CharacterDeathEventArgs>(CharacterComponent.CharacterDeathEvent, OnCharacterDeathEvent);

            if (grid != null)
            {
                grid.CharacterAdded -= OnCharacterAdded;
                grid.CharacterRemoved -= OnCharacterRemoved;
            }

            if (charComp.SkillManager != null)
            {
                foreach (var skill in charComp.SkillManager.AllSkills)
                {
                    SkillComponent baseSkill = skill;
                    if (baseSkill != null)
                    {
                        baseSkill.OnSkillReady_CallDeferred -= OnSkillReady;
                    }
                }
            }

            charComp.UnexpectedHarmfulZoneEnteredEvent -= OnUnexpectedHarmfulZoneEntered;
            if (charComp.StateMachine != null)
            {
                charComp.StateMachine.CurrentStateChanged -= OnCharacterStateChanged;
            }
            if (charComp != null)
            {
                charComp.Input.PropertyChanged -= CharacterPropertyChanged;
                charComp.Faction.EventFactionChanged -= OnFactionChanged;
                charComp.StateFlags.StateFlagChanged -= OnCharacterStateFlagChanged;
            }

            AITargetingComponent aiTargeting = context.runtime.GetComponent<AITargetingComponent>();
            if (aiTargeting != null)
            {
                aiTargeting.AIRemoved -= OnAIRemoved;
            }

            if (mainCharacterManager != null)
            {
                mainCharacterManager.EventAllyAttacked -= OnAlliedChampionAttacked;
            }

            // The priority lists are static and outlive this instance, so its object is taken out
            // of both here.
            highPriorityQueue.Remove(gameObject);
            lowPriorityQueue.Remove(gameObject);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCharacterAdded(CharacterComponent character)
        {
            ++nbCharacters;
            // Each arrival on the grid re-checks that a path still leads from this character to
            // its current target. Without a NavQueryComponent on this character, the target counts
            // as unreachable. An unreachable target is cleared, a retarget is forced and the next
            // Run searches.
            NavQueryComponent navmesh = charComp.GameObject.GetComponent<NavQueryComponent>();

            if (null != BB.MainTarget && BB.MainTarget.GameObject != null)
            {
                CharacterComponent targetCmp = BB.MainTarget.GameObject.GetComponent<CharacterComponent>();

                if (null != targetCmp)
                {
                    if (null == navmesh || !navmesh.ComputePath(gameObject.WorldPosition, targetCmp.GameObject.WorldPosition))
                    {
                        BB.MainTarget = null;
                        mustRetarget = true;
                        InvalidateTarget();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCharacterRemoved(CharacterComponent character)
        {
            --nbCharacters;

            // Only the removal of the current main target's character clears it; any other removal
            // just lowers the count.
            if (BB.MainTarget != null)
            {
                var targetCharComp = BB.MainTarget.GameObject.GetComponent<CharacterComponent>();

                if (targetCharComp == character)
                {
                    BB.MainTarget = null;
                    mustRetarget = true;
                    InvalidateTarget();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCharacterSpawned(IRoutedEventNode sender, CharacterSpawnedEventArgs e)
        {
            // Handlers move from the previous grid to the new character's grid. Detaching first
            // keeps a returning grid from calling OnCharacterAdded twice for one arrival, which
            // would double the count.
            if (grid != null)
            {
                grid.CharacterAdded -= OnCharacterAdded;
                grid.CharacterRemoved -= OnCharacterRemoved;
            }

            grid = e.Character.grid;
            if (grid != null)
            {
                grid.CharacterAdded += OnCharacterAdded;
                grid.CharacterRemoved += OnCharacterRemoved;
            }

            if (charComp.SkillManager != null)
            {
                foreach (var skill in charComp.SkillManager.AllSkills)
                {
                    SkillComponent baseSkill = skill;
                    if (baseSkill != null)
                    {
                        baseSkill.OnSkillReady_CallDeferred += OnSkillReady;
                    }
                }
            }

            charComp.UnexpectedHarmfulZoneEnteredEvent += OnUnexpectedHarmfulZoneEntered;
            if (charComp.StateMachine != null)
            {
                charComp.StateMachine.CurrentStateChanged += OnCharacterStateChanged;
            }

            charComp.Input.PropertyChanged += CharacterPropertyChanged;
            charComp.Faction.EventFactionChanged += OnFactionChanged;
            charComp.StateFlags.StateFlagChanged += OnCharacterStateFlagChanged;
            // taunted starts from the Provoked flag the character spawns with. Clearing
            // targetValid makes the first Run after spawning search.
            taunted = charComp.StateFlags.HasAnyFlag(CharacterStates.Provoked);
            targetValid = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCharacterDeathEvent(object sender, CharacterDeathEventArgs e)
        {
            // Only targetValid is cleared, not mustRetarget. If the search then finds the same
            // character while more than one is on the grid, Run just revalidates it without the
            // movement step.
            InvalidateTarget();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnFactionChanged(IRoutedEventNode sender, FactionChangedEventArgs e)
        {
            // targetValid is left alone, so the forced retarget waits for the next search, which
            // runs only once something else clears targetValid.
            mustRetarget = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnSkillReady(object sender, System.EventArgs e)
        {
            CanUseSkills = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnUnexpectedHarmfulZoneEntered(object sender, System.EventArgs e)
        {
            // Entering a harmful zone both forces and triggers a new search, so Run rebuilds the
            // zones to avoid from the character's HarmfulZonesEntered list.
            mustRetarget = true;
            InvalidateTarget();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCharacterStateChanged(Character.CharacterState oldState, Character.CharacterState newState)
        {
            // A held target is dropped when the character has the Pushed or Stunned flag, or when
            // the new state is named Stunned. With no target held, nothing changes.
            if (targetValid && (charComp.StateFlags.HasAnyFlag(CharacterStates.Pushed, CharacterStates.Stunned)
                || newState.Name == nameof(CharacterStates.Stunned)))
            {
                InformSkillOfTargetLoss();
                mustRetarget = true;
                InvalidateTarget();
            }

            // The argument is true when the state machine has entered Pushed while the Pushed flag
            // is absent.
            XDebug.PrintError(newState.Name == nameof(CharacterStates.Pushed)
                && !charComp.StateFlags.HasAnyFlag(CharacterStates.Pushed));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCharacterStateFlagChanged(object sender, Character.CharacterState e)
        {
            // taunted is re-read from the flags rather than toggled, so it is correct whether
            // Provoked was added or removed.
            if (e.Name == nameof(CharacterStates.Provoked))
            {
                taunted = charComp.StateFlags.HasAnyFlag(CharacterStates.Provoked);
            }

            // Only the flag's name is checked. A held target is therefore dropped on any Pushed or
            // Stunned change, whether the flag was added or removed.
            if (targetValid && (e.Name == nameof(CharacterStates.Pushed) || e.Name == nameof(CharacterStates.Stunned)))
            {
                InformSkillOfTargetLoss();
                mustRetarget = true;
                InvalidateTarget();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InvalidateTarget()
        {
            // Clearing this flag is all that makes the next Run search, subject to the throttle in
            // Run.
            targetValid = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnAIRemoved(object sender, System.EventArgs e)
        {
            // Only the blackboard's target is cleared; targetValid keeps its value.
            BB.MainTarget = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlliedChampionAttacked(object sender, CharacterComponent.CharacterAffectedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MakeTowerTargetChampion(CharacterComponent champion)
        {
            // The champion becomes the main target only when the tower lacks standard priority
            // targeting. The inner check avoids reassigning the same target.
            if (!tower.HasPriorityTargetingStandard)
            {
                if (BB.MainTarget != champion)
                {
                    BB.MainTarget = champion;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CharacterPropertyChanged(Component sender, string propertyName)
        {
            // Like a faction change, this only marks a retarget for the next search without
            // invalidating the current target.
            mustRetarget = true;
        }

        [Debug("AI")]
        public static bool CanUseSkills
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Reset()
        {
            // Only the counters shared by all instances are zeroed. Each instance's lastExecution
            // is untouched, so its own 0.2 second gap still applies.
            lastOverallExecution = 0.0f;
            nbExecutionsThisFrame = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveFromQueues(GameObject objectToRemove)
        {
            // Covers an object held in either list; List.Remove does nothing when the object is
            // absent.
            highPriorityQueue.Remove(objectToRemove);
            lowPriorityQueue.Remove(objectToRemove);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            // Don't ask to look for new target if we already found a target or we are casting a skill
            // (only exception being when the old target has died).

            AITargetingComponent aiTargeting = context.runtime.GetComponent<AITargetingComponent>();
            
            // Example: last search at 10.0 and TotalTime 10.15 gives 0.15, below 0.2, so there is
            // no search. A member of highPriorityQueue only needs time to have moved past 10.0.
            if (targetValid == false && nbCharacters > 0
                && (charComp.SkillManager == null || !charComp.SkillManager.SkillsInProgress)
                && (float)charComp.World.TotalTime - lastExecution > (highPriorityQueue.Contains(gameObject) ? 0f : 0.2f))
            {
                // The stamps are taken before searching, so a search that finds nothing still
                // waits out the full gap.
                ++nbExecutionsThisFrame;
                lastExecution = (float)charComp.World.TotalTime;
                lastOverallExecution = (float)charComp.World.TotalTime;

                // Without a CharacterInputComponent nothing is searched, and the run ends in
                // Failure because targetValid is still false.
                if (charInput != null)
                {
                    CharacterComponent comp = null;

                    // A provoked character goes for BB.ChampionTarget. Otherwise
                    // AITargetingComponent chooses, and comp stays null, so the run fails, when
                    // that component is absent.
                    if (taunted == false)
                    {
                        if (aiTargeting != null)
                        {
                            comp = aiTargeting.FindTarget(BB);
                        }
                    }
                    else
                    {
                        comp = BB.ChampionTarget;
                    }

                    if (comp != null)
                    {
                        // Finding the last character again, with more than one grid character and
                        // no pending retarget, goes to the else branch: it revalidates without a
                        // new attack order.
                        if (comp != lastTargetedCharacter || nbCharacters == 1 || mustRetarget)
                        {
                            mustRetarget = false;

                            lastTargetedCharacter = comp;

                            // The movement step runs only if the target has a NavQueryComponent
                            // and either that component reports a DistanceToStaticTerrain of 0 for
                            // this character's position, or this character moves through ground or
                            // has a non-zero dynamic zone tag. Otherwise the target is accepted as
                            // it is.
                            if (null != comp.GameObject.GetComponent<NavQueryComponent>() &&
                                (comp.GameObject.GetComponent<NavQueryComponent>().DistanceToStaticTerrain(gameObject.WorldPosition) == 0
                                || charComp.throughGround || charComp.dynamicZonesNavTag != 0))
                            {
                                // Direction to the target in the ground plane: Y is zeroed before
                                // normalizing. For example, an offset of (3,5,4) becomes (3,0,4)
                                // and then (0.6,0,0.8).
                                Vector3 direction = (comp.GameObject.WorldPosition - gameObject.WorldPosition);
                                direction.Y = 0.0f;
                                direction.Normalize();

                                direction = comp.SimplifiedLinearMotor(direction);

                                // dest is this position plus the direction times this character's
                                // Speed. With direction (0.6,0,0.8) and Speed 5, it lies (3,0,4)
                                // away.
                                Vector3 dest = gameObject.WorldPosition + direction
                                                * (charComp.GameObject.GetComponent<NavQueryComponent>().Speed);


                                List<ZoneComponent> zonesToAvoid = BB.IgnoredZones;
                                // A snapshot of the harmful zones the character has entered, so
                                // the loop below works on a fixed list.
                                List<ZoneComponent> unexpectedZonesEntered = new List<ZoneComponent>(charComp.HarmfulZonesEntered);

                                if (unexpectedZonesEntered.Count > 0)
                                {
                                    // Keeps the avoid list as it was before it is cleared and
                                    // rebuilt, for the newness check below.
                                    List<ZoneComponent> alreadyAvoidedZones = new List<ZoneComponent>(zonesToAvoid);
                                    List<ZoneComponent> unexpectedZonesThisUpdate = new List<ZoneComponent>();
                                    zonesToAvoid.Clear();
                                    foreach (ZoneComponent unexpectedZoneEntered in unexpectedZonesEntered)
                                    {
                                        // An entered zone is kept if it is not among the
                                        // blackboard's ignored zones, or if it is a priority zone
                                        // to protect.
                                        if (BB.IgnoredZones.Contains(unexpectedZoneEntered) == false
                                            || aiTargeting != null && aiTargeting.PriorityZonesToProtect.Contains(unexpectedZoneEntered))
                                        {
                                            unexpectedZonesThisUpdate.Add(unexpectedZoneEntered);
                                            zonesToAvoid.Add(unexpectedZoneEntered);
                                        }
                                    }

                                    // Only "recalculate" the zones to avoid if there are any new zones that AREN'T in the previously calculated zones to avoid!
                                    bool bCalculateZonesToAvoid = false;
                                    foreach (ZoneComponent unexpectedZone in unexpectedZonesThisUpdate)
                                    {
                                        if (!alreadyAvoidedZones.Contains(unexpectedZone))
                                        {
                                            bCalculateZonesToAvoid = true;
                                        }
                                    }

                                    // The wider search runs only when some kept zone is new. Its
                                    // direction has X and Z negated, so it points away from the
                                    // target, and the zones it returns in radius are appended.
                                    if (bCalculateZonesToAvoid && aiTargeting != null)
                                    {
                                        Vector3 zoneDirection = direction;
                                        zoneDirection.Z = -zoneDirection.Z;
                                        zoneDirection.X = -zoneDirection.X;
                                        zonesToAvoid.AddRange(aiTargeting.FindUnexpectedZones(gameObject.WorldPosition, zoneDirection).InRadius);
                                    }

                                    // Any entered harmful zone forces the movement step on the
                                    // next search too, even against the same target.
                                    mustRetarget = true;
                                }

                                ZoneComponent aggroZone = aiTargeting != null ? aiTargeting.RunThroughZone : null;
                                // The avoidance branch is taken when there are zones to avoid and
                                // either no RunThroughZone exists, or that zone is not itself
                                // avoided and contains neither this character nor the objective's
                                // position. Otherwise any RunThroughZone is handled in the branch
                                // further down.
                                if (zonesToAvoid.Count > 0
                                    && (aggroZone == null
                                        || (zonesToAvoid.Contains(aggroZone) == false
                                            && aggroZone.Contains(gameObject.WorldPosition) == false
                                            && aggroZone.Contains(BB.Objective.Position) == false)))
                                {
                                    zonesToAvoid.AddRange(aiTargeting.ZonesToProtect);
                                    bool forcedFail = false;
                                    List<ZoneComponent> casterReleasedZones = aiTargeting.CasterReleasedZones;
                                    Vector3? navDest = null;

                                    // Ignore blocking zones that have been set on a "forced skill use" basis.
                                    if (casterReleasedZones.Count > 0)
                                    {
                                        // Zones released for forced skill use are taken out before
                                        // dest is tested.
                                        foreach (ZoneComponent releasedZone in casterReleasedZones)
                                        {
                                            zonesToAvoid.Remove(releasedZone);
                                        }

                                        // Zones are dropped from the front of the list while dest
                                        // lies in one and no skill is in use. forcedFail is set
                                        // when dest is in a zone that this character is not in.
                                        // Example: with list [A, B], dest in B and the character
                                        // in neither, A is removed with forcedFail set, then B,
                                        // and no destination outside the zones is requested.
                                        while (charComp.GameObject.GetComponent<NavQueryComponent>().IsPositionInOneOfZonesWorld(dest, zonesToAvoid)
                                               && !charInput.IsUsingSkill)
                                        {
                                            if (!charComp.GameObject.GetComponent<NavQueryComponent>().IsPositionInOneOfZonesWorld(gameObject.WorldPosition, zonesToAvoid))
                                            {
                                                forcedFail = true;
                                            }

                                            zonesToAvoid.RemoveAt(0);
                                            dest = gameObject.WorldPosition + direction * (charComp.GameObject.GetComponent<NavQueryComponent>().Speed);
                                        }

                                        if (!forcedFail)
                                        {
                                            navDest = aiTargeting.AddDestinationOutsideZone(dest, zonesToAvoid);
                                        }
                                    }
                                    else
                                    {
                                        // Make sure we still consider the original dest we planned to go to after we checked the zonesToAvoid!
                                        while (BB.Objective != null 
                                                && BB.Objective.Health.Alive && !BB.Objective.IsCastingEffectiveSkill
                                                && (charComp.GameObject.GetComponent<NavQueryComponent>().IsPositionInOneOfZonesWorld(dest, zonesToAvoid)
                                                   || charComp.GameObject.GetComponent<NavQueryComponent>().IsPositionInOneOfZonesWorld(BB.Objective.Position, zonesToAvoid)))
                                        {
                                            // Each pass mirrors the loop above. This loop also
                                            // continues while the objective's position is in an
                                            // avoided zone, but only while the objective is alive
                                            // and not casting an effective skill.
                                            if (!charComp.GameObject.GetComponent<NavQueryComponent>().IsPositionInOneOfZonesWorld(gameObject.WorldPosition, zonesToAvoid))
                                            {
                                                forcedFail = true;
                                            }

                                            zonesToAvoid.RemoveAt(0);
                                            dest = gameObject.WorldPosition + direction * (charComp.GameObject.GetComponent<NavQueryComponent>().Speed);
                                        }

                                        if (!forcedFail)
                                        {
                                            navDest = aiTargeting.AddDestinationOutsideZone(dest, zonesToAvoid);
                                        }
                                    }

                                    // With no destination and no RunThroughZone, the character
                                    // either stays put with Success when it already stands in an
                                    // ignored zone, or takes its own position as the destination.
                                    if (navDest == null && aggroZone == null)
                                    {
                                        // No need to move if we are already in danger
                                        if (BB.IgnoredZones.Exists(c => c.Contains(gameObject.WorldPosition)))
                                        {
                                            KeepTargetAndReturn(result, true);
                                            return;
                                        }

                                        navDest = gameObject.WorldPosition;
                                    }

                                    // navDest can be null here only when a RunThroughZone exists,
                                    // because the block above fills it otherwise.
                                    if (navDest != null)
                                    {
                                        aiTargeting.ExecutionsCount = 0;
                                        // The destination is passed only if it differs from this
                                        // character's position in X or Z. A destination on the
                                        // current spot is sent as null.
                                        context.runtime.GetComponent<AttackComponent>().AttackTarget(comp.GameObject, navDest.Value.X != gameObject.WorldPosition.X || navDest.Value.Z != gameObject.WorldPosition.Z ? navDest : null);

                                        targetValid = true;

                                        KeepTargetAndReturn(result, true);
                                        return;
                                    }
                                    else
                                    {
                                        // The AI will not be executed again until the path is free!
                                        aiTargeting.ExecutionsCount = 15;
                                    }
                                }
                                else if (aggroZone != null)
                                {
                                    // This branch always ends in Failure with targetValid still
                                    // false, so later runs keep searching while the character
                                    // heads for the zone's closest point.
                                    Vector3? pos = charComp.GameObject.GetComponent<NavQueryComponent>().FindClosestPointOnZone(aggroZone);

                                    if (pos == null)
                                    {
                                        InformSkillOfTargetLoss();
                                        KeepTargetAndReturn(result, false);
                                        return;
                                    }
                                    else
                                    {
                                        aiTargeting.ExecutionsCount = 0;
                                        context.runtime.GetComponent<AttackComponent>().AttackTarget(comp.GameObject, pos);
                                        InformSkillOfTargetLoss();

                                        KeepTargetAndReturn(result, false);
                                        return;
                                    }
                                }

                                // Reached when neither zone branch returned. With no zones and no
                                // RunThroughZone the count rises by one; after the blocked-path
                                // case above it goes from 15 to 16 before the target is accepted.
                                ++aiTargeting.ExecutionsCount;
                            }

                            // The target is accepted without an attack order from this method when
                            // it failed the terrain test or the zone handling above fell through.
                            targetValid = true;

                            KeepTargetAndReturn(result, true);
                            return;
                        }
                        else
                        {
                            targetValid = true;

                            KeepTargetAndReturn(result, true);
                            return;
                        }
                    }
                }
            }

            // Reached when no search ran or a search found no target. The run reports Success only
            // while targetValid still holds from before.
            if (targetValid)
            {
                KeepTargetAndReturn(result, true);
                return;
            }

            result.Return(RunResult.Failure);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDeath(object sender, DamageReceivedEventArgs e)
        {
            // This character's own death switches the tree's state machine to the BT_Death state.
            fsm.ChangeState("BT_Death");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void KeepTargetAndReturn(RunResult result, bool targetNowValid)
        {
            // Only maps the flag to Success or Failure; the caller sets targetValid, not this
            // method.
            if (targetNowValid == false)
            {
                result.Return(RunResult.Failure);
            }
            else
            {
                result.Return(RunResult.Success);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InformSkillOfTargetLoss()
        {
        }
    }
}
