using System;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Tracks one spawned pawn: its intro animation, its AI children and its death notification.
    /// </summary>
    class PawnSpawner
    {
        public static bool CharacterSpawnedThisFrame = false;
        public const string PreSpawnSlowMoveSpeedBuff = "prespawn_slowMoveSpeed";

        public GameObject CurrentPawn;

        public CharacterPoolComponent CharacterPool { get; private set; } = null;

        /// <summary>
        /// The descriptor of the pawns this spawner makes.
        /// </summary>
        public WaveSpawnDescriptor SpawnDescriptor { get; private set; }

        Action<PawnSpawner> onPawnDeathAction;
        GameDatabase gameDatabase;

        GameObject basicAIGO;
        GameObject preSpawnAIGO;

        public PawnSpawner(WaveSpawnDescriptor waveSpawnDescriptor, Action<PawnSpawner> onDeath = null)
        {
            SpawnDescriptor = waveSpawnDescriptor;
            waveSpawnDescriptor.PropertyChanged += OnSpawnDescriptorPropertyChanged;

            onPawnDeathAction = onDeath;
        }

        /// <summary>
        /// Makes a pawn: the character template named by characterIdentifier, instantiated under
        /// the level's root and standing at position, in the descriptor's faction and on its lane
        /// when it names them, its character's components initialized. Null when no template of
        /// that name ships, or when the descriptor's faction was destroyed.
        /// </summary>
        public static GameObject SpawnPawn(World world, WaveSpawnDescriptor descriptor, string characterIdentifier, Vector3 position)
        {
            string file = characterIdentifier != null ? GameApplication.FindDataFile(characterIdentifier) : null;
            if (file == null || descriptor?.Faction?.Destroyed == true)
                return null;

            GameObject pawn;
            using (var stream = System.IO.File.OpenRead(file))
                pawn = world.Instantiate(World.ReadTemplate(stream, file), world.LevelComponents);
            pawn.WorldPosition = position;

            var character = pawn.GetComponent<CharacterComponent>(true);
            if (character != null && descriptor != null && descriptor.Faction != null)
            {
                if (character.Faction != null)
                    descriptor.Faction.AddCharacter(character);
                else
                    character.SetFaction(descriptor.Faction);
                // Started in its spawn with no faction, the pawn tells its spawn again: its faction takes it.
                character.BroadcastCharacterSpawnedEvent();
            }
            // A lane's pawn (a minion) walks the descriptor's lane.
            if (character != null && descriptor != null && descriptor.Lane != null)
                character.SetLane(descriptor.Lane, position);
            if (character != null)
                ((IRecyclableCharacterComponent)character).FinishInitialize();

            CharacterSpawnedThisFrame = true;
            return pawn;
        }

        /// <summary>
        /// Spawns the descriptor's pawn at position (the descriptor's place when none is given);
        /// a death before PawnStopSpawning ends the spawn first. False when no pawn was made.
        /// </summary>
        public Task<bool> TwinStart(Vector3? position = null)
        {
            CurrentPawn = SpawnPawn(SpawnDescriptor.World, SpawnDescriptor, SpawnDescriptor.CharacterIdentifier, position ?? SpawnDescriptor.GameObject.WorldPosition);
            if (CurrentPawn == null)
                return Task.FromResult(false);

            var health = CurrentPawn.GetComponent<HealthComponent>(true);
            if (health != null)
                health.DeathEvent += DeathDuringSpawnAnim;
            return Task.FromResult(true);
        }

        /// <summary>
        /// The spawn is over: the pawn's death now takes the normal death path.
        /// </summary>
        public void PawnStopSpawning()
        {
            var health = CurrentPawn != null ? CurrentPawn.GetComponent<HealthComponent>(true) : null;
            if (health == null)
                return;
            health.DeathEvent -= DeathDuringSpawnAnim;
            health.DeathEvent -= OnPawnDeath;
            health.DeathEvent += OnPawnDeath;
        }

        /// <summary>
        /// Forgets the current pawn; with unregister, its listeners are removed first.
        /// </summary>
        public void ResetSpawner(bool unregister = true)
        {
            // Unhooking needs the pawn's animator.
            if (unregister && CurrentPawn != null && CurrentPawn.GetComponent<MorphemeComponent>(true) != null)
                UnregisterEventListeners();
            CurrentPawn = null;
        }

        void OnSpawnDescriptorPropertyChanged(Component sender, string propertyName)
        {
        }

        void Morpheme_MorphemeUpdateEndEvent(object sender, EventArgs e)
        {
            // The handler assumes the sender is a MorphemeComponent.
            MorphemeComponent characterMorpheme = sender as MorphemeComponent;
            characterMorpheme.UpdateNetwork(0f);
        }

        public void UnregisterEventListeners()
        {
            // Does nothing without a pawn. Both AI children are detached before the Morpheme
            // events are unhooked.
            if (CurrentPawn == null)
                return;

            if (basicAIGO != null && basicAIGO.Parent == CurrentPawn) basicAIGO.Parent = null;
            if (preSpawnAIGO != null && preSpawnAIGO.Parent == CurrentPawn) preSpawnAIGO.Parent = null;

            var morpheme = CurrentPawn.GetComponent<MorphemeComponent>(true);
            morpheme.MorphemeUpdateEndEvent -= Morpheme_MorphemeUpdateEndEvent;

            morpheme.OnDiscreteEvent -= OnDiscreteMorphemeEvent;
        }

        void OnDiscreteMorphemeEvent(object sender, MorphemeEventArgs e)
        {
            // Only SPAWN_END ends the intro. Other discrete events are ignored.
            if (e.EventName != "SPAWN_END")          return;

            FinishSpawnAnimation();
        }

        void FinishSpawnAnimation()
        {
            var character = CurrentPawn.GetComponent<CharacterComponent>(true);
            // The reset and the removal run on the task pool and may finish after this returns.
            // CurrentPawn is read when the task runs, not when it starts.
            Task.Factory.StartNew(c =>
            {
                // Give back the character to the game
                (c as CharacterComponent)?.ResetPreSpawn();
                if (preSpawnAIGO != null && preSpawnAIGO.Parent == CurrentPawn) preSpawnAIGO.Parent = null;
            }, character);
        }

        void DeathDuringSpawnAnim(object sender, DamageReceivedEventArgs e)
        {
            // A death during the intro first ends the intro, then follows the normal death path.
            FinishSpawnAnimation();

            OnPawnDeath(sender, e);
        }

        void OnPawnDeath(object sender, DamageReceivedEventArgs args)
        {
            // Both death subscriptions are removed before the callback is invoked, so later events
            // for this pawn do not call back again.
            var cmComponent = CurrentPawn.GetComponent<HealthComponent>(true);
            
            if (cmComponent != null)
                cmComponent.DeathEvent -= OnPawnDeath;

            if (cmComponent != null)
                cmComponent.DeathEvent -= DeathDuringSpawnAnim;

            onPawnDeathAction?.Invoke(this);
        }
    }
}
