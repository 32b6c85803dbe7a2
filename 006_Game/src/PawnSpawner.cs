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

        void OnSpawnDescriptorPropertyChanged(Component sender, string propertyName)
        {
        }

        void Morpheme_MorphemeUpdateEndEvent(object sender, EventArgs e)
        {
            // The handler assumes the sender is a MorphemeComponent.
            MorphemeComponent characterMorpheme = sender as MorphemeComponent;
            characterMorpheme.UpdateAllNodes();
        }

        public void UnregisterEventListeners()
        {
            // Does nothing without a pawn. Both AI children are detached before the Morpheme
            // events are unhooked.
            if (CurrentPawn == null)
                return;

            CurrentPawn.RemoveGameObjectChild(basicAIGO);
            CurrentPawn.RemoveGameObjectChild(preSpawnAIGO);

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
            // Pre-spawn coroutines stop on the calling thread before the reset task starts.
            CurrentPawn.StopAllPreSpawnCoroutines();

            var character = CurrentPawn.GetComponent<CharacterComponent>(true);
            // The reset and the removal run on the task pool and may finish after this returns.
            // CurrentPawn is read when the task runs, not when it starts.
            Task.Factory.StartNew(c =>
            {
                // Give back the character to the game
                (c as CharacterComponent)?.ResetPreSpawn();
                CurrentPawn.RemoveGameObjectChild(preSpawnAIGO);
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
