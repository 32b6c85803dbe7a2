/*
 * Runs one encounter spawner that, while looping, spawns waves of pawns using the wave spawn
 * descriptors, spawn points and formation zones returned by GameObject.FindComponents. OnStart and
 * OnPostStart gather points, zones and fight-manager hooks. Looping begins through WakeUp,
 * StartSpawn, or fight start when the spawner is flagged to wake. Each OnUpdate advances Timer
 * and, depending on the WaveSpawnCondition, may call SpawnWave, which picks the current descriptor
 * group by WaveIdentifier, summons its pawns and subscribes to their health. Pawn deaths lower
 * numberOfPawnSpawned or mark the wave dead, which reopens the spawn conditions, and OnStop and
 * StopSpawn reset the shared counters and lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Math = System.Math;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    /// <summary>
    /// Uses IWave's static CanContinuousSpawn in SpawnWave and raises WakeUpEvent on each wake-up
    /// that has subscribers.
    /// </summary>
    [ScriptableAttribute]
    [Component("Gameplay/Encounter/Looping Spawner", false)]
    class LoopingSpawnerComponent : Component, IWave, IWakeUpTransmitter
    {
        /// <summary>
        /// Chooses which test OnUpdate applies before calling SpawnWave; Manual never spawns from
        /// OnUpdate, so ManualSpawn is its only trigger.
        /// </summary>
        public enum WaveSpawnCondition
        {
            /// <summary>
            /// Spawns whenever numberOfPawnSpawned is zero, with no Timer window.
            /// </summary>
            PreviousWaveSpawned,
            /// <summary>
            /// Spawns when nothing counts as spawned or a death has set isWaveDead, but only inside
            /// the Timer window.
            /// </summary>
            PreviousWaveDead,
            /// <summary>
            /// Spawns only when numberOfPawnSpawned is back to zero, inside the Timer window.
            /// </summary>
            EachPawnDead,
            Manual
        }

        public class PawnEventArgs : EventArgs
        {
            GameObject pawn;
            public GameObject Pawn { get { return pawn; } set { pawn = value; } }
        }
        public class PawnDeathEventArgs : PawnEventArgs
        {
            GameObject inflictor;
            public GameObject Inflictor { set { inflictor = value; } }
        }

        WaveSpawnCondition spawnCondition = WaveSpawnCondition.EachPawnDead;
        public WaveSpawnCondition SpawnCondition { set { spawnCondition = value; } }

        bool onlyRespawnDeadPawns;
        /// <summary>
        /// Counts waves passed by CanContinuousSpawn; while a maximum is in use, OnUpdate spawns
        /// only while this stays below maximumNumberOfPawns, and each death lowers it by one.
        /// </summary>
        int loopingSpawnerCounter;
        int LoopingSpawnerMaxCount;
        /// <summary>
        /// -1 means no maximum; above zero it caps loopingSpawnerCounter and splits per-descriptor
        /// counts by weight; zero turns both off.
        /// </summary>
        int maximumNumberOfPawns;
        /// <summary>
        /// Shared progress count: SpawnWave raises it once per summon call, deaths lower or zero
        /// it, and zero opens the spawn conditions.
        /// </summary>
        int numberOfPawnSpawned;
        int numberOfEachInstanceToPrePool;
        /// <summary>
        /// Index into the descriptor groups keyed by WaveIdentifier; it advances modulo the group
        /// count at the end of each SpawnWave.
        /// </summary>
        int currentSpawnDescriptor;
        /// <summary>
        /// Width of the Timer window in which the timed conditions may spawn.
        /// </summary>
        Time spawnDelay = 1.0f;
        public Time SpawnDelay { set { spawnDelay = value; } }
        public bool OnlyRespawnDeadPawns { set { onlyRespawnDeadPawns = value; } }

        [TemplateIgnore(true)]
        [Scriptable]
        public Time Timer { get; private set; } = new Time();
        [Scriptable]
        public event EventHandler<PawnEventArgs> PawnSpawnedEvent;
        [Scriptable]
        public event EventHandler<PawnDeathEventArgs> PawnDeathEvent;
        [Scriptable]
        public event EventHandler<PawnEventArgs> PawnDamagedEvent;

        [TemplateIgnore(true)]
        public bool Looping { get; private set; }
        [Scriptable]
        public event EventHandler WakeUpEvent;

        int order;
        public int Order { get { return order; } set { order = value; } }
        [TemplateIgnore(true)]
        bool shouldWakeUp;
        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool ShouldWakeUp { set { shouldWakeUp = value; } }

        GameRandom random;

        List<WaveSpawnPointComponent> waveSpawnPoints;
        List<WaveSpawnFormationZoneComponent> waveSpawnFormationZones;

        MainCharacterManagerComponent mainCharacterManager;

        bool isWaveDead;

        /// <summary>
        /// Health of every pawn this spawner summoned; its first entry is highlighted during linked
        /// spawns, and OnStop unsubscribes each one and clears the list.
        /// </summary>
        List<HealthComponent> spawnedHealth;

        /// <summary>
        /// Runs before OnPostStart and allocates the lists that OnPostStart fills. It subscribes to
        /// FightOverEvent only when a MainCharacterManagerComponent exists, matching the guarded
        /// unsubscribe in OnStop.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            random = new GameRandom();
            loopingSpawnerCounter = 0;
            waveSpawnPoints = new List<WaveSpawnPointComponent>();
            waveSpawnFormationZones = new List<WaveSpawnFormationZoneComponent>();
            mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
            if (mainCharacterManager != null)
            {
                if (World.Root.GetComponent<FightManagerComponent>(true) is FightManagerComponent fightManager)
                    fightManager.FightOverEvent += OnFightOver;
            }
            spawnedHealth = new List<HealthComponent>();

            // Count units per spawn descriptor type
            foreach (var x in GameObject.FindComponents<WaveSpawnDescriptor>().GroupBy(x => x.CharacterIdentifier).ToArray())
            {
                // Descriptors sharing a CharacterIdentifier form one group, and only the first of
                // each group receives the group size; for example, three descriptors for one
                // character give the first a value of 3.
                x.First().NumberOfEachInstanceToPrePool = x.Count();
            }
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            // Only an enabled spawner collects points and zones, and it keeps only the enabled
            // ones; SpawnWave cycles through these lists round-robin.
            if (Enabled)
            {
                foreach (var point in GameObject.FindComponents<WaveSpawnPointComponent>())
                {
                    if (point.Enabled)
                        waveSpawnPoints.Add(point);
                }

                foreach (var zone in GameObject.FindComponents<WaveSpawnFormationZoneComponent>())
                {
                    if (zone.Enabled)
                        waveSpawnFormationZones.Add(zone);
                }
            }

            // The spawner its group wakes first starts looping when the fight starts.
            if (World.Root.GetComponent<FightManagerComponent>(true) is FightManagerComponent fightManager)
            {
                // If the fight has already started, the handler runs at once so a late spawner
                // still wakes; otherwise it waits for FightStartEvent.
                if (fightManager.FightStarted)
                    OnFightStart(fightManager, null);
                else
                    fightManager.FightStartEvent += OnFightStart;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Waking here needs a WakeUpEvent subscriber; without one the flag stays set and
            // Looping stays false until WakeUp runs, directly or through OnFightStart.
            if (shouldWakeUp && WakeUpEvent != null)
            {
                WakeUpEvent(this, new EventArgs());
                shouldWakeUp = false;
                Looping = true;
            }

            if (!Looping)
                return;

            Timer += World.DeltaTime;

            // With no maximum in use this gate is always open; for example, a maximum of 5 allows
            // spawning while loopingSpawnerCounter is 0 to 4.
            if (!UseMaximumNumberOfPawns || loopingSpawnerCounter < maximumNumberOfPawns)
            {
                switch (spawnCondition)
                {
                    // There is no Timer check, so a wave can start on any frame the count is zero;
                    // SpawnWave is async void and not awaited, so the count rises only as summons
                    // complete.
                    case WaveSpawnCondition.PreviousWaveSpawned:
                        {
                            if (NumberOfPawnSpawned == 0)
                            {
                                SpawnWave();
                            }

                            break;
                        }

                    case WaveSpawnCondition.PreviousWaveDead:
                        {
                            if (NumberOfPawnSpawned == 0 || isWaveDead)
                            {
                                // After a spawn, Timer is set to -1, so with spawnDelay 1 the next
                                // spawn needs Timer in [0, 1), after it has gained 1 to 2 units.
                                // If Timer passes spawnDelay without a spawn, this test stays
                                // false until StartSpawn sets Timer back to 0.
                                if (Timer >= 0.0f && Timer < spawnDelay)
                                {
                                    // Cleared before spawning, so only a later death reopens the
                                    // condition.
                                    isWaveDead = false;
                                    SpawnWave();
                                    Timer = -1.0f;
                                }
                            }

                            break;
                        }

                    case WaveSpawnCondition.EachPawnDead:
                        {
                            // Unlike PreviousWaveDead, this ignores isWaveDead; only
                            // numberOfPawnSpawned reaching zero opens it.
                            if (NumberOfPawnSpawned == 0 && Timer >= 0.0f && Timer < spawnDelay)
                            {
                                SpawnWave();
                                Timer = -1.0f;
                            }

                            break;
                        }
                    case WaveSpawnCondition.Manual:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Undoes OnStart and OnPostStart: it removes the fight-manager and pawn health handlers,
        /// makes formation zones drop their pawns, and zeroes the index and count before calling
        /// base.OnStop.
        /// </summary>
        public override void OnStop()
        {
            FightManagerComponent fightManager = World.Root.GetComponent<FightManagerComponent>(true);
            if (mainCharacterManager != null)
            {
                if (fightManager != null)
                    fightManager.FightOverEvent -= OnFightOver;
            }
            if (fightManager != null)
                fightManager.FightStartEvent -= OnFightStart;

            foreach (var healthComponent in spawnedHealth)
            {
                healthComponent.DeathEvent -= OnPawnDeath;
                healthComponent.DamageReceivedEvent -= OnPawnDamaged;
            }

            spawnedHealth.Clear();

            foreach (var zone in waveSpawnFormationZones)
            {
                zone.ClearPawns();
            }
            
            waveSpawnPoints.Clear();
            waveSpawnFormationZones.Clear();
            currentSpawnDescriptor = 0;
            numberOfPawnSpawned = 0;

            base.OnStop();
        }

        /// <summary>
        /// Builds and summons one wave from the current descriptor group, awaiting each summon in
        /// turn and registering every returned pawn; the group index advances only after all
        /// summons finish.
        /// </summary>
        async void SpawnWave()
        {
            // This is the same wake step as in OnUpdate, so ManualSpawn also wakes a flagged
            // spawner.
            if (shouldWakeUp && WakeUpEvent != null)
            {
                WakeUpEvent(this, new EventArgs());
                shouldWakeUp = false;
                Looping = true;
            }

            // Linked summons use the main character manager's token; without a manager, they get a
            // token that can never be canceled.
            var ct = mainCharacterManager != null ? mainCharacterManager.CancellationToken : new System.Threading.CancellationToken(false);

            var waveSpawnDescriptors = GameObject.FindComponents<WaveSpawnDescriptor>();
            var descriptorList = waveSpawnDescriptors.ToList();
            // Groups are built from all descriptors, including those filtered out below, in
            // first-appearance order of WaveIdentifier; currentSpawnDescriptor indexes this array.
            var waveSpawnDescriptorGroup = descriptorList.GroupBy(x => x.WaveIdentifier).ToArray();

            // Ignoring manually spawned descriptors
            foreach (var sd in waveSpawnDescriptors)
            {
                // Because && binds tighter than ||, the roll applies only to RandomWithCap: such a
                // descriptor is dropped when Next(0, 100) is below EnablingProcentage, so with 30,
                // rolls of 0 to 29 drop it.
                if (!sd.Enabled || sd.EnablingMethod == WaveSpawnDescriptor.WaveSpawnEnablingMethod.Manual
                    || (sd.EnablingMethod == WaveSpawnDescriptor.WaveSpawnEnablingMethod.RandomWithCap)
                        && random.Next(0, 100) < sd.EnablingProcentage)
                {
                    descriptorList.Remove(sd);
                }
            }

            // This checks all descriptors, not just the current group, so the group picked below
            // can still have no entries left.
            if (descriptorList.Count == 0)
            {
                throw new Exception($"You have a wave spawner with no enabled spawn descriptors!.\n{GameObject.Path}");
            }

            var spawnDescriptorArray = waveSpawnDescriptorGroup[currentSpawnDescriptor].Where(x => descriptorList.Contains(x)).ToArray();
            // Used only when a maximum is in use, to split maximumNumberOfPawns by
            // CharacterWeight.
            var totalWeight = spawnDescriptorArray.Sum(x => x.CharacterWeight);

            // Maps each descriptor with SpawnCount above zero to the running total before it; for
            // example, counts 2, 0, 3 give offsets 0 and 2, and the zero-count descriptor is never
            // spawned.
            var orderedSpawnDescriptorList = new Dictionary<WaveSpawnDescriptor, int>();
            int SpawnCount = 0;
            foreach (var descriptor in spawnDescriptorArray)
            {
                if (descriptor.SpawnCount > 0)
                {
                    orderedSpawnDescriptorList.Add(descriptor, SpawnCount);
                    SpawnCount += descriptor.SpawnCount;
                }
            }


            var spawnDescriptors = orderedSpawnDescriptorList.ToList();

            // CanContinuousSpawn takes numberOfPawnSpawned by reference and may change it; when it
            // returns true, loopingSpawnerCounter advances and wraps, so a maximum of 5 takes 4 to
            // 0.
            if (IWave.CanContinuousSpawn(ref numberOfPawnSpawned, 
                maximumNumberOfPawns, 
                spawnDescriptors, 
                waveSpawnPoints, 
                waveSpawnFormationZones))
            {
                // always looping
                loopingSpawnerCounter = (loopingSpawnerCounter + 1) % maximumNumberOfPawns;
            }
            

            foreach (var orderedSpawnDescriptor in spawnDescriptors)
            {
                var spawnDescriptor = orderedSpawnDescriptor.Key;

                spawnDescriptor.SpawnedFormationNeedsRebuild = false;
                // For example, a maximum of 10 with weights 1 and 3 gives (int)(10/4*1)=2 and
                // (int)(10/4*3)=7; truncation can leave the total below the maximum.
                var spawnDescriptorCount = UseMaximumNumberOfPawns
                    ? (int)((float)maximumNumberOfPawns / totalWeight * spawnDescriptor.CharacterWeight)
                    : spawnDescriptor.SpawnCount;
                int i = 0;
                int j = 0;

                // Every summon below uses these fixed values: one pawn per cover point, with cover
                // points disabled.
                var coverUsageStrategy = CoverPoint.CoverUsageStrategy.OnePerPoint;
                var enableCoverPoints = false;

                switch (spawnDescriptor.EncounterRelation)
                {
                    case WaveSpawnDescriptor.WaveSpawnEncounterRelation.LinkedEncounter:
                        {
                            // Expects a WaveSpawnDescriptorLink on the descriptor's GameObject;
                            // the link's counters are changed in place.
                            var link = spawnDescriptor.GameObject.FindComponent<WaveSpawnDescriptorLink>();

                            // Check if we need to spawn this character if random has been selected as true
                            if (link.UseLinkRandom)
                            {
                                var random2 = random.Next(0, 100);

                                // The break leaves only the switch, so this descriptor spawns
                                // nothing this wave and the loop moves on; with 40, rolls of 40
                                // and up skip it.
                                if (random2 >= link.LinkRandomProcentage)
                                    break;
                            }

                            // With a cap, each wave spends one unit first and skips at zero; for
                            // example, NumberOfPawnLinkedFromMax 2 spawns in the first wave and
                            // skips from the second wave on.
                            if (link.UseLinkMax && link.NumberOfPawnLinkedFromMax > 0)
                                link.NumberOfPawnLinkedFromMax--;

                            if (link.UseLinkMax && link.NumberOfPawnLinkedFromMax == 0)
                                continue;

                            // Repeats until the link's NumberOfPawnLinkedFrom is used up; it
                            // decreases only when a summon returns pawns.
                            while (link.NumberOfPawnLinkedFrom > 0)
                            {
                                mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
                                // Highlights the first tracked health, or null when nothing has
                                // spawned yet.
                                mainCharacterManager.HighlightSpecificTarget(spawnedHealth.Count > 0 ? spawnedHealth.First() : null);

                                // Per pawn
                                var pawnsSpawned = await waveSpawnPoints[currentIndexSpawn%waveSpawnPoints.Count].SummonPawn(
                                    null,
                                    link.Entity.CharacterIdentifier,
                                    link.NumberOfPawnLinkedTo,
                                    ++currentIndexSpawn,
                                    -1,
                                    enableCoverPoints,
                                    coverUsageStrategy,
                                    false,
                                    false,
                                    ct);

                                
                                // The summon picked its point from currentIndexSpawn before the ++
                                // and passed the incremented value; starting from 0 with two
                                // points, point 0 gets 1, then point 1 gets 2. The count below is
                                // set to that index rather than increased.
                                if(pawnsSpawned.Any())
                                {
                                   foreach (var spawnedPawn in pawnsSpawned)
                                   {
                                       var health = spawnedPawn.FindComponent<HealthComponent>();
                                       health.DeathEvent += OnPawnDeath;
                                       health.DamageReceivedEvent += OnPawnDamaged;
                                       spawnedHealth.Add(health);
                                       TriggerSpawnEvent(spawnedPawn);
                                   }
                                    --link.NumberOfPawnLinkedFrom;
                                    numberOfPawnSpawned = currentIndexSpawn;
                                }
                            }
                        }
                        break;

                    case WaveSpawnDescriptor.WaveSpawnEncounterRelation.MultipleStartPoints:
                        {
                            // Summons one pawn per step, cycling points from point 0 for each
                            // descriptor; a count of 3 over two points uses 0, 1, 0, and no
                            // cancellation token is passed.
                            while (spawnDescriptorCount > 0)
                            {
                                List<GameObject> servantsSpawned =
                                    await waveSpawnPoints[j % waveSpawnPoints.Count].SummonPawn(
                                        spawnDescriptor,
                                        spawnDescriptor.CharacterIdentifier,
                                        1,
                                        0,
                                        -1,
                                        enableCoverPoints,
                                        coverUsageStrategy,
                                        false,
                                        false);


                                if (servantsSpawned.Any())
                                {
                                    foreach (var spawnedPawn in servantsSpawned)
                                    {
                                        var health = spawnedPawn.FindComponent<HealthComponent>();
                                        health.DeathEvent += OnPawnDeath;
                                        health.DamageReceivedEvent += OnPawnDamaged;
                                        spawnedHealth.Add(health);
                                        TriggerSpawnEvent(spawnedPawn);
                                    }
                                }

                                ++j;
                                --spawnDescriptorCount;
                                // Counts each attempt, whether or not pawns came back.
                                ++numberOfPawnSpawned;
                            }
                        }
                        break;

                    case WaveSpawnDescriptor.WaveSpawnEncounterRelation.MultipleInFormation:
                        {
                            while (spawnDescriptorCount > 0)
                            {
                                // Check to shuffle spawned pawns
                                var enableShuffleSpawnedPawns = true;
                                // Each step fills one zone's formation for the descriptor, cycling
                                // zones from the first; the count rises by one per step, not per
                                // pawn returned.
                                var servantsSpawned = await waveSpawnFormationZones[i % waveSpawnFormationZones.Count].SummonPawnsInFormation(spawnDescriptor, enableShuffleSpawnedPawns);

                                if (servantsSpawned.Any())
                                {
                                    foreach (var spawnedPawn in servantsSpawned)
                                    {
                                        var health = spawnedPawn.FindComponent<HealthComponent>();
                                        health.DeathEvent += OnPawnDeath;
                                        health.DamageReceivedEvent += OnPawnDamaged;
                                        spawnedHealth.Add(health);
                                        TriggerSpawnEvent(spawnedPawn);
                                    }
                                }

                                ++i;
                                --spawnDescriptorCount;
                                ++numberOfPawnSpawned;
                            }
                        }
                        break;
                    
                }
            }

            // With three groups, the index visits 0, 1, 2, 0; this line is reached only after
            // every await above completes.
            currentSpawnDescriptor = (currentSpawnDescriptor + 1) % waveSpawnDescriptorGroup.Length;
        }

        void TriggerSpawnEvent(GameObject pawn)
        {
            if (PawnSpawnedEvent == null)
                return;
            PawnSpawnedEvent(this, new PawnEventArgs { Pawn = pawn });
        }

        /// <summary>
        /// Runs on a tracked pawn's death (its health's DeathEvent).
        /// </summary>
        void OnPawnDeath(object sender, DamageReceivedEventArgs e)
        {
            // Events from anything other than a HealthComponent are ignored.
            var health = sender as HealthComponent;
            if (health == null)
                return;

            // The level's main character manager drops its highlight.
            mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
            mainCharacterManager.ResetInteraction(true);

            if (onlyRespawnDeadPawns)
            {
                // Frees one slot, floored at 0, so EachPawnDead spawns again only after as many
                // deaths as counted spawns.
                numberOfPawnSpawned = Math.Max(0, numberOfPawnSpawned - 1);
            }
            else
            {
                // Any death resets the whole wave, which opens PreviousWaveDead.
                numberOfPawnSpawned = 0;
                isWaveDead = true;
            }

            // With no maximum (-1), the counter is pinned to 0; otherwise it drops by one, never
            // below 0.
            loopingSpawnerCounter = Math.Max(0, maximumNumberOfPawns == -1 ? 0 : loopingSpawnerCounter - 1);

            if (PawnDeathEvent != null)
                PawnDeathEvent(this, new PawnDeathEventArgs { Inflictor = e.Inflictor });
        }

        /// <summary>
        /// Wired to a tracked pawn's DamageReceivedEvent. The args carry no pawn.
        /// </summary>
        void OnPawnDamaged(object sender, DamageReceivedEventArgs e)
        {
            if (PawnDamagedEvent != null)
                PawnDamagedEvent(this, new PawnEventArgs());
        }

        /// <summary>
        /// Stops OnUpdate's spawning without clearing lists or counters, unlike StopSpawn.
        /// </summary>
        void OnFightOver(object sender, FightOverEventArgs e)
        {
            Looping = false;
        }

        /// <summary>
        /// Wakes only a spawner flagged to wake, such as the lowest-Order one chosen by its group.
        /// </summary>
        void OnFightStart(object sender, FightStartEventArgs e)
        {
            if (shouldWakeUp)
                WakeUp();
        }

        // NUMBER OF PAWN

        public bool UseMaximumNumberOfPawns => !DoNotUseMaximumNumberOfPawns && maximumNumberOfPawns > 0;
        /// <summary>
        /// -1 opts out; the property above is true only for positive maxima, so 0 neither caps nor
        /// opts out.
        /// </summary>
        public bool DoNotUseMaximumNumberOfPawns => maximumNumberOfPawns == -1;
        public int NumberOfPawnSpawned => numberOfPawnSpawned;

        public int MaximumNumberOfPawns { set { maximumNumberOfPawns = value; } }

        [VisibleIf(nameof(DoNotUseMaximumNumberOfPawns))]
        public int NumberOfEachInstanceToPrePool { set { numberOfEachInstanceToPrePool = value; } }

        /// <summary>
        /// Persists across waves; it picks the spawn point and summon index for linked spawns.
        /// </summary>
        int currentIndexSpawn = 0;

        /// <summary>
        /// Unlike the wake step in OnUpdate, this sets Looping even when WakeUpEvent has no
        /// subscribers.
        /// </summary>
        [Scriptable]
        public void WakeUp()
        {
            if (WakeUpEvent != null)
                WakeUpEvent(this, new EventArgs());
            shouldWakeUp = false;
            Looping = true;
        }

        /// <summary>
        /// Reopens the timed window by setting Timer to 0 and clears isWaveDead and
        /// loopingSpawnerCounter; LoopingSpawnerMaxCount sums every WaveSpawnPointComponent found,
        /// enabled or not.
        /// </summary>
        [Scriptable]
        public void StartSpawn(Time? remainingTime = null)
        {
            Timer = 0.0f;
            Looping = true;
            isWaveDead = false;
            var gameObjects = GameObject.FindComponents<WaveSpawnPointComponent>();

            // Sums each point's CharacterCountSpawnPerWaveMax.
            LoopingSpawnerMaxCount = gameObjects.Sum(x => x.CharacterCountSpawnPerWaveMax);

            loopingSpawnerCounter = 0;
        }

        /// <summary>
        /// Returns early before OnStart has created the lists; otherwise it empties zones and both
        /// lists and zeroes the index and count, but keeps the pawn health subscriptions, which
        /// only OnStop removes.
        /// </summary>
        [Scriptable]
        public void StopSpawn()
        {
            if (waveSpawnFormationZones == null)
                return;

            foreach (var zone in waveSpawnFormationZones)
            {
                zone.ClearPawns();
            }

            waveSpawnPoints.Clear();
            waveSpawnFormationZones.Clear();
            currentSpawnDescriptor = 0;
            numberOfPawnSpawned = 0;

            Looping = false;
        }

        /// <summary>
        /// Zeroing the count first lets a manual wave start regardless of Looping or
        /// spawnCondition.
        /// </summary>
        [Scriptable]
        public void ManualSpawn()
        {
            numberOfPawnSpawned = 0;
            SpawnWave();
        }

    }
}
