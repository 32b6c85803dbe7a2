/*
 * Spawns hidden copies of the configured goblin encounters and treasure chests, parked far above
 * the level and disabled, and turns goblin deaths and gold-giving destructibles into gold drops
 * through a GoldDropSpawner. OnStart builds the instance lists and then calls ActivateLootGiver,
 * which reads LootManagerSettings before calling SetupRandomLootGivers. Setup replaces earlier
 * instances, hooks each goblin's health, death and start events, rolls the delay between spawns
 * and, when AutomaticActivation is on, builds and configures the spawner. The chosen goblin and
 * chest fields tie the handlers together: only events from the chosen goblin send it away and drop
 * gold. OnUpdate drives the spawner each frame, and OnStop kills the chests and destroys the
 * spawner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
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
        /// One generator shared by every instance of the component; here it rolls the delay between
        /// spawns.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// Live copies of GoblinEncounters and Chests; SetupRandomLootGivers destroys the old
        /// copies before it fills fresh lists.
        /// </summary>
        private List<GameObject> goblinEncounterInstances;
        private List<GameObject> chestInstances;
        private int currentGoblinIndex;
        private float spawnTimer;
        private float goblinSpawnRadius;
        private float chestSpawnRadius;
        private string goblinPipingPrefabPath;
        private string secondaryPrefabPath;
        private string tertiaryPrefabPath;
        /// <summary>
        /// Kept as a float copy of the number of spawned goblin encounters.
        /// </summary>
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
        /// <summary>
        /// Stores the complement of the setting as a percentage, set in ActivateLootGiver: a
        /// setting of 0.25 becomes (1 - 0.25) * 100 = 75.
        /// </summary>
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

        /// <summary>
        /// Reset to zero at setup; PlayerProfilePropertyChanged sets it to the profile's whole gold
        /// total, not to a difference.
        /// </summary>
        [TemplateIgnore]
        public float RandomLootCollected { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The random loot settings (chances, shares of the gold reward, delays between spawns).
        /// </summary>
        [Category("Settings")]
        public RandomLootData LootManagerSettings { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [TemplateIgnore]
        public float GoldGivingDestructibleLootCollected { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
		{
            // After five seconds, with AutomaticActivation on, this replaces goldDropSpawner with
            // a new spawner built from the level parameters. That spawner is not given the
            // settings that setup applies to the first one.
            WaitForSeconds( 5, () =>
            {
                if( AutomaticActivation )
                    goldDropSpawner = new GoldDropSpawner(
                        World.Root.GetComponent<LevelParametersComponent>( true ) );
            } );

            // Both lists must exist before ActivateLootGiver, because setup walks them to destroy
            // earlier instances.
            goblinEncounterInstances = new List<GameObject>();
            chestInstances = new List<GameObject>();
            ActivateLootGiver();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
		{
            for( int index = 0; index < chestInstances.Count; ++index )
            {
                // Chests without a HealthComponent are skipped by the null-conditional call.
                chestInstances[index].GetComponent<HealthComponent>()?.Kill();
            }

            if( goldDropSpawner != null )
                goldDropSpawner.Destroy();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void ActivateLootGiver()
        {
            // randomLootData must be assigned before SetupRandomLootGivers, which reads its delays
            // and probabilities.
            randomLootData = LootManagerSettings;
            probabilityToDropGoldOnGoblinHit = ( 1 - randomLootData.ProbabilityToDropGoldOnGoblinHit ) * 100;
            probabilityToDropGoldOnDestructibleDeath = ( 1 - randomLootData.ProbabilityToDropGoldOnDestructibleDeath ) * 100;
            includeChests = randomLootData.IncludingChestsChanceMethod;
            SetupRandomLootGivers();

            // The chosen goblin and chest are cleared here, so no goblin events are acted on until
            // one is chosen again.
            currentGoblinIndex = 0;
            goldGivingDestructibles = new List<GameObject>();
            chosenGoblinEncounter = null;
            chosenChest = null;
            spawnTimer = 0.0f;
            // The player's profile must exist when activation runs.
            playerProfile = PlayerProfileComponent.Instance;
            // The PotionManagerComponent is looked up on the same object as the player's profile.
            potionManager = PlayerProfileComponent.Instance.GameObject.GetComponent<PotionManagerComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetupRandomLootGivers()
        {
            // Goblins
            for (int i = 0; i < goblinEncounterInstances.Count; i++)
            {
                // Null entries are skipped. The chest loop below has no such check, so a null
                // chest instance would throw.
                if (goblinEncounterInstances[i] == null)
                    continue;

                goblinEncounterInstances[i].Destroy();
            }

            if (GoblinEncounters != null)
            {
                goblinEncounterInstances = new List<GameObject>();
                foreach (var encounterGameObject in GoblinEncounters)
                {
                    // Each copy starts at 10000 units up and disabled, so it is out of sight and
                    // inactive until moved and enabled.
                    GameObject goblin = Spawn(encounterGameObject, "GoblinEncounter", Vector3.Up * 10000, GameObject.WorldRotation);
                    goblin.Enabled = false;
                    // The copy is moved under the "Dynamic" object when the root has one;
                    // otherwise it stays under World.Root, where Spawn put it.
                    goblin.Parent = World.Root.Find( "Dynamic" ) ?? goblin.Parent;

                    DestructibleComponent component = goblin.GetComponent<DestructibleComponent>();

                    // The damage handler is attached only to goblins that carry a
                    // DestructibleComponent, but it is attached to their HealthComponent.
                    if( component != null )
                        goblin.GetComponent<HealthComponent>().DamageReceivedEvent += GoblinDamageReceived;

                    LootGiverDeathCallback deathCallback = goblin.GetComponent<LootGiverDeathCallback>();

                    // A death relay is added when the template has none, so every goblin reports
                    // its death to LootGiverDeath.
                    if (deathCallback == null)
                        goblin.AddComponent( deathCallback = new LootGiverDeathCallback() );

                    deathCallback.DeathCallback += LootGiverDeath;
                    // Each goblin template must carry an SMExecuteEventData, because its event is
                    // subscribed without a null check.
                    SMExecuteEventData eventData = goblin.GetComponent<SMExecuteEventData>();
                    eventData.OnEnterEventObserver += GoblinSpawned;

                    goblinEncounterInstances.Add(goblin);
                }

                // This needs at least one goblin encounter, with at least two children, and the
                // second child must have a RangedEnemyComponent.
                goblinPipingPrefabPath = goblinEncounterInstances[0].Children.ElementAt(1).GetComponent<RangedEnemyComponent>().RangedGenericPipingPrefabPath;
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
                    chestInstance.Parent = World.Root.Find( "Dynamic" ) ?? chestInstance.Parent;
                    chestInstances.Add(chestInstance);
                }
            }

            lootGiversReady = true;
            // The delay is drawn uniformly between the minimum and maximum minutes and then turned
            // into seconds. For example, with a minimum of 2, a maximum of 4 and a roll of 0.5, it
            // is (2 + 0.5 * 2) * 60 = 180.
            delayBetweenSpawns = ( randomLootData.MinMinutesDelayBetweenSpawns
                + (float)random.NextDouble() * ( randomLootData.MaxMinutesDelayBetweenSpawns - randomLootData.MinMinutesDelayBetweenSpawns ) ) * 60;

            if (AutomaticActivation)
            {
                // The spawner's probability and reward share come from the raw settings, not from
                // the percentage fields set in ActivateLootGiver.
                goldDropSpawner = new GoldDropSpawner(
                    World.Root.GetComponent<LevelParametersComponent>( true ) );
                goldDropSpawner.SetGoldDropsImpulseAmplitude( MinGoldDropImpulseAmplitude, MaxGoldDropImpulseAmplitude );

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

            RandomLootCollected = 0.0f;
            GoldGivingDestructibleLootCollected = 0.0f;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayerProfilePropertyChanged( Ixtarex.Engine.Component sender, string propertyName)
        {
            // Changes to any other profile property are ignored.
            if( propertyName != "Gold" )
                return;

            RandomLootCollected = PlayerProfileComponent.Instance.Gold;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GoblinSpawned( object sender, PawnEventArgs e )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GoblinDamageReceived( object sender, DamageReceivedEventArgs e )
        {
            // Damage to goblins other than the chosen one is ignored; sender is the goblin's
            // HealthComponent.
            if( !( (sender as Ixtarex.Engine.Component).GameObject == chosenGoblinEncounter ) )
                return;

            MakeGoblinGoAway();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LootGiverDeath( object sender, DamageReceivedEventArgs e )
        {
            // Here sender is the LootGiverDeathCallback, whose GameObject is the goblin that died.
            if( ( (sender as Ixtarex.Engine.Component).GameObject == chosenGoblinEncounter ) != true )
                return;
            
            MakeGoblinGoAway();
            // The chosen fields are cleared only after GoldDroppingLogic, which returns early when
            // chosenGoblinEncounter is null.
            GoldDroppingLogic();
            chosenGoblinEncounter = null;
            chosenChest = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GoldGivingDestructibleDestroyed( object sender, DamageReceivedEventArgs e )
        {
            // The explicit cast throws for any sender that is not a DestructibleComponent; a null
            // sender passes through and is caught by the check below.
            DestructibleComponent destructibleComponent = (DestructibleComponent)sender;
            
            if (destructibleComponent == null)
                return;

            GameObject victim = destructibleComponent.GameObject;
            
            if (PlayerProfileComponent.Instance == null || victim == null)
                return;

            // Removing a victim that is not in the list has no effect.
            goldGivingDestructibles.Remove( victim );
            PlayerProfileComponent component = 
                PlayerProfileComponent.Instance;
            
            if (component == null)
                return;

            // goldDropSpawner is used without a null check, so this path needs a spawner, which
            // exists only with AutomaticActivation. The count passed is the value
            // SetNumberOfGoldDrops returns for the destructible's NumGoldToSpawn.
            goldDropSpawner.SpawnGoldDrops(
                victim.WorldPosition,
                goldDropSpawner.SetNumberOfGoldDrops(
                    victim.GetComponent<DestructibleComponent>().NumGoldToSpawn ) );
        }

        /// <summary>
        /// With AutomaticActivation off no spawner is built, so the update does nothing each frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            // The spawner creates the drops queued since the last frame.
            goldDropSpawner?.Update( World.DeltaTime, World );
        }

        /// <summary>
        /// Runs the action on the world's thread after that many seconds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WaitForSeconds( float seconds, Action action )
        {
            // The world is captured before the delay, so the continuation posts to the world that
            // was current when the wait started.
            var world = World;
            // The delay's continuation may resume on a pool thread, so the action is posted back
            // through the world's context instead of running there.
            Task.Delay( TimeSpan.FromSeconds( seconds ) ).ContinueWith( _ => world.Context.Post( __ => action(), null ) );
        }

        /// <summary>
        /// A copy of the object's template, named, placed at the position and rotation, under the
        /// world's root.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private GameObject Spawn( GameObject original, string name, Vector3 position, Quaternion rotation )
        {
            // The copy is made from the object's Template, not from the object itself, so the
            // template's state is what gets copied.
            GameObject instance = World.Instantiate( original.Template, World.Root );
            instance.Name = name;
            instance.WorldPosition = position;
            instance.WorldRotation = rotation;
            return instance;
        }

        /// <summary>
        /// The chosen goblin leaves: it is parked out of sight and deactivated, as at setup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MakeGoblinGoAway()
        {
            if( chosenGoblinEncounter == null )
                return;

            // The position and the disabled state are the same ones setup gives each copy, so the
            // goblin can be reused later.
            chosenGoblinEncounter.WorldPosition = Vector3.Up * 10000;
            chosenGoblinEncounter.Enabled = false;
        }

        /// <summary>
        /// The chosen goblin's gold: NumberOfGoldDropsOnDeath drops at its place, through the spawner.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GoldDroppingLogic()
        {
            // No drops happen without a spawner or a chosen goblin.
            if( goldDropSpawner == null || chosenGoblinEncounter == null )
                return;

            goldDropSpawner.SpawnGoldDrops( chosenGoblinEncounter.WorldPosition, NumberOfGoldDropsOnDeath );
        }
    }

    /// <summary>
    /// Reports its object's death (its HealthComponent's death) to the loot givers' manager.
    /// </summary>
    [Ixtarex.Engine.Component( "Gameplay/LootGiverDeathCallback" )]
    internal class LootGiverDeathCallback : Ixtarex.Engine.Component
    {
        private HealthComponent health;

        public event EventHandler<DamageReceivedEventArgs> DeathCallback;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // An object without a HealthComponent never reports a death.
            health = GameObject.GetComponent<HealthComponent>();
            if( health != null )
                health.DeathEvent += OnDeath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            // Unsubscribing on stop keeps a stopped relay from forwarding the health component's
            // later deaths.
            if( health != null )
                health.DeathEvent -= OnDeath;
            health = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDeath( object sender, DamageReceivedEventArgs e )
        {
            // The relay passes itself as sender; the manager reads its GameObject to identify the
            // goblin.
            DeathCallback?.Invoke( this, e );
        }
    }

    /// <summary>
    /// Tells when its object, a spawned pawn, enters play (its start).
    /// </summary>
    [Ixtarex.Engine.Component( "Gameplay/SMExecuteEventData" )]
    internal class SMExecuteEventData : Ixtarex.Engine.Component
    {
        public event EventHandler<PawnEventArgs> OnEnterEventObserver;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Subscribers attached after the object has started never receive this event, so
            // handlers must be added before it starts.
            OnEnterEventObserver?.Invoke( this, new PawnEventArgs( false, GameObject, null ) );
        }
    }

    /// <summary>
    /// A ranged enemy's part: the template of the piping effect its generic ranged attack uses.
    /// </summary>
    [Ixtarex.Engine.Component( "Gameplay/RangedEnemy" )]
    internal class RangedEnemyComponent : Ixtarex.Engine.Component
    {
        /// <summary>
        /// The loot manager reads this from the second child of the first goblin encounter.
        /// </summary>
        [FileName( "All", "*.tx" )]
        public string RangedGenericPipingPrefabPath { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
