/*
 * Plays a character's sounds: footsteps on a named animation event or when movement starts, a
 * permanent loop that can be toggled on and off with a closing sound, and spawn, MOBA respawn and
 * death sounds. At most two emitters are held in fields, one for footsteps and one for the
 * permanent loop. Each emitter's disposed callback clears its field unless the component's token
 * has been cancelled. OnDestroy cancels that token first and then destroys both emitters.
 */
using System;
using System.Threading;

using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Util/Gameplay Character SFX", false)]
    internal class GameplayCharacterSFXComponent : CharacterSFXComponent
    {
        [Sound] public string DeathSFX { set; private get; }
        [Sound] public string FootstepSFX { set; private get; }
        public bool LoopingFootstep { set; private get; }

        /// <summary>
        /// Read in three places: passed to ShouldPlayFootstep, used to pick the non-player suffix,
        /// and used to gate StartMovement.
        /// </summary>
        public bool FootstepsOnPlayerOnly { set; private get; }
        public string NonPlayerFootstepSFXSuffix { set; private get; }

        public bool IdleFootsteps { set; private get; }

        /// <summary>
        /// The latest footstep emitter, whether looping or one-shot. StartMovement starts a new one
        /// only while this is null.
        /// </summary>
        private SoundEmitter loopingFootstepSoundEmitter;

        [Sound] public string PermanentLoopingSFX { set; private get; }

        private SoundEmitter permanentLoopingSoundEmitter;

        public bool PermanentLoopingSFXOnPlayerOnly { set; private get; }

        [Sound] public string SpawnSFX { set; private get; }

        public string FootstepEventName { private get; set; }

        // MOBA
        [Sound] public string MOBAPlayerSpawnSFX { set; private get; }
        [Sound] public string MOBAAllySpawnSFX { set; private get; }

        /// <summary>
        /// Optional. When null, every footstep event plays; when set, a false result skips the
        /// event.
        /// </summary>
        public CharacterFXComponent.ShouldPlayFootstepDelegate ShouldPlayFootstep;

        LevelParametersComponent levelParameters;

        protected override FXContext Context => FXContext.Gameplay;

        /// <summary>
        /// Appended to the permanent loop's sound id for the sound that ends it.
        /// </summary>
        public string StopPermanentLoopingSFXSuffix { set; private get; }

        /// <summary>
        /// Set when the permanent loop starts and cleared only in EndPermanentSFX.
        /// StartPermanentSFX requires both this flag to be false and the emitter field to be null.
        /// </summary>
        private bool isPlayingPermanentSFX;

        /// <summary>
        /// Cancelled when the component is destroyed, so the emitters' callbacks no longer touch
        /// its fields.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// The character these sounds belong to.
        /// </summary>
        private CharacterComponent Character
        {
            // Looked up on every access rather than cached.
            get { return GameObject.GetComponent<CharacterComponent>(); }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            // Cancelled before the emitters are destroyed, so the disposed callbacks that
            // DestroyEmitter triggers leave the fields alone.
            cancellationTokenSource.Cancel();
            DestroyEmitter(ref loopingFootstepSoundEmitter);
            DestroyEmitter(ref permanentLoopingSoundEmitter);
            base.OnDestroy();
        }

        /// <summary>
        /// Where a sound plays: the character's position when it starts.
        /// </summary>
        private Func<Vector3> GetSoundPositionProvider()
        {
            // PlaySoundAsync calls this once, so the emitter is given only the position the
            // character had at that moment.
            return () => GameObject.WorldPosition;
        }

        /// <summary>
        /// Plays the sound of that id at the provider's position and volume. A loop count of 0
        /// keeps the emitter after its sound stops (a looping sound, ended by DestroyEmitter);
        /// otherwise it goes once its sound ends. The callback runs when the emitter goes.
        /// </summary>
        private SoundEmitter PlaySoundAsync(string soundID, Func<Vector3> positionProvider, int loopCount = -1, float volume = 1f, Action<SoundEmitter> emitterDestroyedCallback = null)
        {
            var emitter = new SoundEmitter(World, new SoundEmitter.EmitterCreationToken(), soundID, positionProvider());
            // loopCount is read only here. The default of -1 makes the emitter dispose itself once
            // it stops; 0 keeps it alive until DestroyEmitter is called.
            emitter.DisposeOnStop = loopCount != 0;
            if (emitterDestroyedCallback != null)
                emitter.Disposed += new SoundEmitter.DisposedDelegate(emitterDestroyedCallback);
            emitter.SetVolume(volume, 0f);
            emitter.Play();
            return emitter;
        }

        /// <summary>
        /// Stops and disposes the held emitter, if any, and forgets it.
        /// </summary>
        private static void DestroyEmitter(ref SoundEmitter emitter)
        {
            if (emitter == null)
                return;
            // The caller's field is cleared before stopping, so a disposed callback or a repeated
            // call finds nothing to destroy; an emitter that is already disposed is only
            // forgotten.
            SoundEmitter held = emitter;
            emitter = null;
            if (!held.IsDisposed)
            {
                held.Stop();
                held.Dispose();
            }
        }

        protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            // Every other discrete event goes to the base handler.
            if (e.EventName != this.FootstepEventName)
            {
                base.OnMorphemeDiscreteEvent(sender, e);
                return;
            }

            if (ShouldPlayFootstep != null && !ShouldPlayFootstep(FootstepsOnPlayerOnly, IdleFootsteps, out bool isPlayer))
            {
                return;
            }

            // The token is captured now so the callback can check it later, when the emitter goes.
            var ct = cancellationTokenSource.Token;

            var soundID = FootstepSFX;
            // A non-player with player-only footsteps gets the suffixed id; for example, "step"
            // with suffix "_npc" plays "step_npc".
            if (!Character.IsMainPlayer && FootstepsOnPlayerOnly && !string.IsNullOrEmpty(NonPlayerFootstepSFXSuffix))
            {
                soundID += NonPlayerFootstepSFXSuffix; // might not exists, which is ok
            }
            // Overwrites the held emitter with the new one. A 0 loop count is passed when
            // LoopingFootstep is set, so that emitter persists until EndMovement.
            loopingFootstepSoundEmitter = PlaySoundAsync(soundID, GetSoundPositionProvider(), LoopingFootstep ? 0 : -1, volume: CharacterSFXComponent.FootstepVolume, emitterDestroyedCallback: obj => { if (!ct.IsCancellationRequested) loopingFootstepSoundEmitter = null; });
        }

        public void StartMovement()
        {
            // Starts only when the player-only gate passes, IdleFootsteps is on, a footstep id is
            // set, and no footstep emitter is already held.
            if ((!FootstepsOnPlayerOnly || Character.IsMainPlayer) && IdleFootsteps && !string.IsNullOrEmpty(FootstepSFX) && loopingFootstepSoundEmitter == null)
            {
                var ct = cancellationTokenSource.Token;
                loopingFootstepSoundEmitter = PlaySoundAsync(FootstepSFX, GetSoundPositionProvider(), LoopingFootstep ? 0 : -1, volume: CharacterSFXComponent.FootstepVolume, emitterDestroyedCallback: delegate { if (!ct.IsCancellationRequested) loopingFootstepSoundEmitter = null; });
            }
        }

        public void EndMovement()
        {
            DestroyEmitter(ref loopingFootstepSoundEmitter);
        }

        public void TogglePermanentSFX(bool isPlayer)
        {
            // The loop starts when a sound is set, the character is alive, and isPlayer matches
            // the player-only flag. With the flag true, only isPlayer true starts it; with the
            // flag false, only isPlayer false does. Every other case ends the loop.
            if (!string.IsNullOrEmpty(PermanentLoopingSFX) && !Character.IsDead && !string.IsNullOrEmpty(PermanentLoopingSFX) && isPlayer == PermanentLoopingSFXOnPlayerOnly)
            {
                StartPermanentSFX();
            }
            else
            {
                EndPermanentSFX();
            }
        }

        void StartPermanentSFX()
        {
            if (permanentLoopingSoundEmitter == null && !isPlayingPermanentSFX)
            {
                isPlayingPermanentSFX = true;
                var ct = cancellationTokenSource.Token;
                // A loop count of -1 lets this emitter dispose itself once it stops, and its
                // callback then clears the field.
                permanentLoopingSoundEmitter = PlaySoundAsync(PermanentLoopingSFX, GetSoundPositionProvider(), -1, volume: CharacterSFXComponent.FootstepVolume, emitterDestroyedCallback: delegate { if (!ct.IsCancellationRequested) permanentLoopingSoundEmitter = null; });
            }
        }

        void EndPermanentSFX()
        {
            // The closing sound plays only when a loop emitter was actually held.
            if (permanentLoopingSoundEmitter != null)
            {
                DestroyEmitter(ref permanentLoopingSoundEmitter);
                // A one-shot closing sound, played under the loop's id plus the stop suffix; it is
                // not kept in any field.
                PlaySoundAsync(PermanentLoopingSFX + StopPermanentLoopingSFXSuffix, GetSoundPositionProvider(), volume: CharacterSFXComponent.FootstepVolume);
                isPlayingPermanentSFX = false;
            }
        }

        public void OnCharacterRevive()
        {
            if (string.IsNullOrEmpty(SpawnSFX))
                return;

            // The spawn sound is gated on the permanent-loop flag, not the footstep flag: when
            // that flag is set, only the main player hears it.
            if (PermanentLoopingSFXOnPlayerOnly)
            {
                if (Character.IsMainPlayer)
                {
                    PlaySoundAsync(SpawnSFX, GetSoundPositionProvider(), volume: CharacterSFXComponent.FootstepVolume);
                }
            }
            else
            {
                PlaySoundAsync(SpawnSFX, GetSoundPositionProvider(), volume: CharacterSFXComponent.FootstepVolume);
            }
        }


        public void OnAllyCharacterMOBARespawn(bool isPlayer)
        {
            // The id is chosen by isPlayer, and nothing plays when that id is empty.
            if (string.IsNullOrEmpty(isPlayer ? MOBAPlayerSpawnSFX : MOBAAllySpawnSFX))
                return;

            PlaySoundAsync(isPlayer ? MOBAPlayerSpawnSFX : MOBAAllySpawnSFX, GetSoundPositionProvider(), volume: CharacterSFXComponent.FootstepVolume);
        }

        public void OnCharacterDeath(bool isForceKill)
        {
            if (string.IsNullOrEmpty(DeathSFX))
                return;

            // Uses the same main-player gate as revive, but at the death volume.
            if (PermanentLoopingSFXOnPlayerOnly)
            {
                if (Character.IsMainPlayer)
                {
                    PlaySoundAsync(DeathSFX, GetSoundPositionProvider(), volume: CharacterSFXComponent.DeathVolume);
                }
            }
            else
            {
                PlaySoundAsync(DeathSFX, GetSoundPositionProvider(), volume: CharacterSFXComponent.DeathVolume);
            }
        }
    }
}
