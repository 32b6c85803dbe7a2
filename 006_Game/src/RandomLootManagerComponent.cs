using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    [Scriptable]
    [Ixtarex.Engine.Component( "Gameplay/RandomLootManager" )]
    internal partial class RandomLootManagerComponent : Ixtarex.Engine.Component
    {
        /// <summary>
        /// One generator is shared by all instances of this component.
        /// </summary>
        private static readonly Random random = new Random();

        private List<GameObject> goblinEncounterInstances;
        private List<GameObject> chestInstances;
        private int currentGoblinIndex;
        private float spawnTimer;
        private float goblinSpawnRadius;
        private float chestSpawnRadius;
        private string goblinPipingPrefabPath;
        private string secondaryPrefabPath;
        private string tertiaryPrefabPath;
        private float goblinEncounterCount;
        private float delayBetweenSpawns;
        private bool lootGiversReady = false;
        private bool includeChests;
        private bool lootGiverVisible;
        private float goblinAppearTime;
        private float goblinSpawnTime;
        private List<GameObject> goldGivingDestructibles;
        private GameObject chosenGoblinEncounter;
        private GameObject chosenChest;
        private RandomLootType randomLootType;
        private bool randomLootGiversInitialized;
        private RandomLootData randomLootData;
        private float probabilityToDropGoldOnGoblinHit;
        private float percentageOfGoblinRewardPerHit;
        private float probabilityToDropGoldOnDestructibleDeath;
        private float percentageOfDestructibleRewardPerHit;
        private int minimumGoldReward;
        private GoldDropSpawner goldDropSpawner;
        private PotionManagerComponent potionManager;
        private PlayerProfileComponent playerProfile;

        private float Zero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        private float One
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 1;
            }
        }

        [Category("Goblin")]
        public List<GameObject> GoblinEncounters { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("Chests")]
        public List<GameObject> Chests { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("Visual")]
        public int NumberOfGoldDropsOnDeath { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("Visual")]
        public Ixtarex.Engine.Time MinDelayBetweenGoldDropsOnDeath { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("Visual")]
        public Ixtarex.Engine.Time MaxDelayBetweenGoldDropsOnDeath { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("Visual")]
        public float AngleBetweenGoldDrops { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("Visual")]
        public float MinGoldDropImpulseAmplitude { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("Visual")]
        public float MaxGoldDropImpulseAmplitude { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [PrePoolDynamic( "NumberOfGoldDropsOnDeath", "NumberOfGoldDropsOnDeath" )]
        [FileName( "All", "*.tx" )]
        [Category("Visual")]
        public string GoldDropTemplate { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [FileName("All", "*.tx")]
        [Category("Visual")]
        [PrePool( 1, 1 )]
        public string GemDropTemplate { get; [MethodImpl( MethodImplOptions.NoInlining )] set; }
        
        [FileName("All", "*.tx")]
        [Category("Visual")]
        [PrePool( 1, 1 )]
        public string PotionDropTemplate { get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        public float MinGoldRewardPercentagePerDrop { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public float MaxGoldRewardPercentagePerDrop { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool AutomaticActivation { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Category("Debug")]
        [TemplateIgnore]
        public bool SpawnGoblin { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        [Category("Debug")]
        [TemplateIgnore]
        public bool SpawnChest { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        [TemplateIgnore]
        public float RandomLootCollected { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [TemplateIgnore]
        public float GoldGivingDestructibleLootCollected { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
		{
            // Runs after 5 seconds of clock time, and only when AutomaticActivation is set.
            Clock.WaitForSeconds( 5, () =>
            {
                if( AutomaticActivation )
                    goldDropSpawner = Spawn(
                        goldDropSpawner, 
                        "GoldDropSpawner", 
                        transform.position, 
                        Quaternion.identity ).GetComponent<GoldDropSpawner>();
            } );

            // Both lists must exist before ActivateLootGiver, because the setup loops over them to
            // destroy earlier instances.
            goblinEncounterInstances = new List<GameObject>();
            chestInstances = new List<GameObject>();
            ActivateLootGiver();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
		{
            // Chests get a DEATH event on stop rather than being destroyed here.
            for( int index = 0; index < chestInstances.Count; ++index )
            {
                chestInstances[index].SendEvent( "DEATH" );
            }

            // The spawner exists only when AutomaticActivation created it.
            if( goldDropSpawner != null )
                goldDropSpawner.GameObject.Destroy();
            EventDispatcher.RemoveListener( this, ActivateLootGiver );
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void ActivateLootGiver()
        {
            randomLootData = LootManagerSettings.GetLootManagerData();
            // Stored as the complement in percent, not the raw probability. A ProbabilityToDrop of
            // 0.25 becomes (1 - 0.25) * 100 = 75.
            probabilityToDropGoldOnGoblinHit = ( 1 - randomLootData.ProbabilityToDropGoldOnGoblinHit ) * 100;
            probabilityToDropGoldOnDestructibleDeath = ( 1 - randomLootData.ProbabilityToDropGoldOnDestructibleDeath ) * 100;
            includeChests = randomLootData.IncludingChestsChanceMethod;
            SetupRandomLootGivers();

            // This state is reset after the loot givers are rebuilt, so a re-activation starts
            // with no chosen goblin or chest.
            currentGoblinIndex = 0;
            goldGivingDestructibles = new List<GameObject>();
            chosenGoblinEncounter = null;
            chosenChest = null;
            spawnTimer = 0.0f;
            // The player's profile must exist when activation runs.
            playerProfile = PlayerProfileComponent.Instance;
            potionManager = PlayerProfileComponent.Instance.GameObject.GetComponent<PotionManagerComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetupRandomLootGivers()
        {
            // Goblins
            for (int i = 0; i < goblinEncounterInstances.Count; i++)
            {
                // Null entries are skipped so Destroy only gets live instances.
                if (goblinEncounterInstances[i] == null)
                    continue;

                goblinEncounterInstances[i].Destroy();
            }

            if (GoblinEncounters != null)
            {
                goblinEncounterInstances = new List<GameObject>();
                foreach (var encounterGameObject in GoblinEncounters)
                {
                    // Parked far above the level and deactivated, so the goblin stays out of sight
                    // until it is revealed.
                    GameObject goblin = Spawn(encounterGameObject, "GoblinEncounter", Vector3.Up * 10000, GameObject.WorldRotation);
                    goblin.Enabled = false;
                    goblin.enabled = true;
                    // Moves the instance under the dynamic root when one exists, and otherwise
                    // keeps its current parent.
                    goblin.transform.parent = Context.Dynamic ? Context.Dynamic.transform : goblin.transform.parent;

                    DestructibleComponent component = goblin.GetComponent<DestructibleComponent>();

                    // Goblins without a DestructibleComponent never report hits.
                    if( component != null )
                        component.OnHitCallbackEvent += GoblinDamageReceived;

                    LootGiverDeathCallback deathCallback = goblin.GetComponent<LootGiverDeathCallback>();

                    // Adds the callback component when it is missing, so every goblin can report
                    // its death.
                    if (deathCallback == null)
                        deathCallback = goblin.AddComponent<LootGiverDeathCallback>();

                    deathCallback.DeathCallback += LootGiverDeath;
                    SMExecuteEventData eventData = goblin.GetComponent<SMExecuteEventData>();
                    // Every goblin template must carry SMExecuteEventData, because the result is
                    // used without a null check.
                    eventData.OnEnterEventObserver += GoblinSpawned;

                    goblinEncounterInstances.Add(goblin);
                }

                // Requires at least one goblin encounter, and child 1 of the first instance must
                // carry a RangedEnemyComponent. An empty GoblinEncounters list throws here.
                goblinPipingPrefabPath = goblinEncounterInstances[0].transform.GetChild(1).GetComponent<RangedEnemyComponent>().RangedGenericPipingPrefabPath;
                goblinEncounterCount = goblinEncounterInstances.Count;
            }

            // Treasure chests
            for (int i = 0; i < chestInstances.Count; i++)
                chestInstances[i].Destroy();
            
            if (Chests != null)
            {
                chestInstances = new List<GameObject>();
                foreach (var chestTemplate in Chests)
                {
                    GameObject chestInstance = Spawn(chestTemplate, "TreasureChest", Vector3.Up * 10000, GameObject.WorldRotation);
                    chestInstance.Enabled = false;
                    chestInstance.enabled = true;
                    chestInstance.transform.parent = Context.Dynamic ? Context.Dynamic.transform : chestInstance.transform.parent;
                    chestInstances.Add(chestInstance);
                }
            }

            // Settings are read before this point, so ActivateLootGiver must load randomLootData
            // before calling setup.
            lootGiversReady = true;
            // Settings give minutes and the timer counts seconds. With min 2, max 5 and NextDouble
            // 0.5, this is (2 + 0.5 * 3) * 60 = 210 seconds. NextDouble is below 1, so the result
            // stays under the max.
            delayBetweenSpawns = ( randomLootData.MinMinutesDelayBetweenSpawns
                + (float)random.NextDouble() * ( randomLootData.MaxMinutesDelayBetweenSpawns - randomLootData.MinMinutesDelayBetweenSpawns ) ) * 60;

            // Without AutomaticActivation no spawner is created or configured here.
            if (AutomaticActivation)
            {
                goldDropSpawner = Spawn(
                    goldDropSpawner, 
                    "GoldDropSpawner", 
                    GameObject.WorldPosition,
                    Quaternion.Identity ).GetComponent<GoldDropSpawner>();
                goldDropSpawner.SetGoldDropsImpulseAmplitude( MinGoldDropImpulseAmplitude, MaxGoldDropImpulseAmplitude );

                // The spawner gets the raw settings probability. The percent complement kept in
                // this component is not passed on.
                goldDropSpawner.SetDestructibleDropProbabilityPerHit( randomLootData.ProbabilityToDropGoldOnDestructibleDeath );
                goldDropSpawner.SetDestructibleRewardPercentagePerHit( randomLootData.PercentageOfDestructibleRewardPerHit );
                goldDropSpawner.SetGoldDropTemplate( GoldDropTemplate );
                goldDropSpawner.SetGemDropTemplate( GemDropTemplate );
                goldDropSpawner.SetPotionDropTemplate( PotionDropTemplate );
                goldDropSpawner.NumberOfGoldDropsOnDeath = NumberOfGoldDropsOnDeath;
                goldDropSpawner.MinDelayBetweenGoldDropsOnDeath = MinDelayBetweenGoldDropsOnDeath;
                goldDropSpawner.MaxDelayBetweenGoldDropsOnDeath = MaxDelayBetweenGoldDropsOnDeath;
                goldDropSpawner.MinGoldRewardPercentagePerDrop = MinGoldRewardPercentagePerDrop;
                goldDropSpawner.MaxGoldRewardPercentagePerDrop = MaxGoldRewardPercentagePerDrop;
                goldDropSpawner.AngleBetweenGoldDrops = AngleBetweenGoldDrops;
            }

            // Both loot counters start from zero on every activation.
            RandomLootCollected = 0.0f;
            GoldGivingDestructibleLootCollected = 0.0f;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayerProfilePropertyChanged( Ixtarex.Engine.Component sender, string propertyName)
        {
            // Gold is the only property that matters here; every other change is ignored.
            if( propertyName != "Gold" )
                return;

            // Holds the player's whole gold total, not the amount gained from random loot.
            RandomLootCollected = PlayerProfileComponent.Instance.Gold;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GoblinSpawned( object sender, PawnEventArgs e )
        {
            // Each observer fires only for the state named in its predicate, and each is
            // registered under its own name.
            e.TargetPawn.Brain.GetFirstSuite( typeof( StateMachine ) ).GetComponent<StateMachine>()
                .GetStateMachine()
                .OnEnterState
                .AddObserverUnique(
                    "OnEnteringAppear",
                    ( commandName, commandParams, state ) => 
                    goblinSpawnRadius,
                    state =>
                        state == "Appear_GoBlink" );

            e.TargetPawn.Brain.GetFirstSuite( typeof( StateMachine ) ).GetComponent<StateMachine>()
            .GetStateMachine()
            .OnExitState
            .AddObserverUnique(
                "OnExitingAppear",
                ( commandName, commandParams, state ) =>
                goblinSpawnRadius,
                state =>
                    state == "Appear_GoBlink" );

            e.TargetPawn.Brain.GetFirstSuite( typeof( StateMachine ) ).GetComponent<StateMachine>()
            .GetStateMachine()
            .OnExitState
            .AddObserverUnique(
                "OnExitingIdleInZone",
                ( commandName, commandParams, state ) =>
                goblinSpawnRadius,
                state =>
                    state == "FleeFrom_IdleInZone" );

            e.TargetPawn.Brain.GetFirstSuite( typeof( StateMachine ) ).GetComponent<StateMachine>()
            .GetStateMachine()
            .OnExitState
            .AddObserverUnique(
                "OnExitingBlink",
                ( commandName, commandParams, state ) =>
                goblinSpawnRadius,
                state =>
                    state == "Blink_GoAway" );

            e.TargetPawn.Brain.GetFirstSuite( typeof( StateMachine ) ).GetComponent<StateMachine>()
            .GetStateMachine()
            .OnExitState
            .AddObserverUnique(
                "OnExitingDisappear",
                ( commandName, commandParams, state ) =>
                goblinSpawnRadius,
                state =>
                    state == "Despawn_AtDistance" );
            
            e.TargetPawn.GetComponent<EffectPlayerComponent>().PlayInZone("Goblin");
            e.TargetPawn.GetComponent<EffectPlayerComponent>().PlayInZone( SystemType.GUI );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GoblinDamageReceived( object sender, DamageReceivedEventArgs e )
        {
            // Only hits on the currently chosen goblin send it away. Hits on other goblin
            // instances are ignored.
            if( !( (e._victim as DestructibleComponent).Victim == chosenGoblinEncounter ) )
                return;

            MakeGoblinGoAway();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LootGiverDeath( object sender, DamageReceivedEventArgs e )
        {
            // Same rule as for hits: only the chosen goblin's death drops gold.
            if( ( (e._victim as DestructibleComponent).Victim == chosenGoblinEncounter ) != true )
                return;
            
            MakeGoblinGoAway();
            // Gold drops only after the goblin has been told to leave.
            GoldDroppingLogic();
            // Cleared so that later hit or death events no longer match this goblin as the chosen
            // one.
            chosenGoblinEncounter = null;
            chosenChest = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GoldGivingDestructibleDestroyed( object sender, DamageReceivedEventArgs e )
        {
            DestructibleComponent destructibleComponent = (DestructibleComponent)sender;
            
            // A null sender passes the cast and is caught here.
            if (destructibleComponent == null)
                return;

            GameObject victim = destructibleComponent.Victim;
            
            if (PlayerProfileComponent.Instance == null || victim == null)
                return;

            // Remove does nothing when the victim is not in the list.
            goldGivingDestructibles.Remove( victim );
            PlayerProfileComponent component = 
                PlayerProfileComponent.Instance;
            
            if (component == null)
                return;

            // The number of drops comes from the destroyed object's own NumGoldToSpawn.
            goldDropSpawner.SpawnGoldDrops(
                victim.WorldPosition,
                goldDropSpawner.SetNumberOfGoldDrops(
                    victim.GetComponent<DestructibleComponent>().NumGoldToSpawn ) );
        }
    }
}
