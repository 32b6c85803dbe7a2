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

        public bool FootstepsOnPlayerOnly { set; private get; }
        public string NonPlayerFootstepSFXSuffix { set; private get; }

        public bool IdleFootsteps { set; private get; }

        private SoundEmitter loopingFootstepSoundEmitter;

        [Sound] public string PermanentLoopingSFX { set; private get; }

        private SoundEmitter permanentLoopingSoundEmitter;

        public bool PermanentLoopingSFXOnPlayerOnly { set; private get; }

        [Sound] public string SpawnSFX { set; private get; }

        public string FootstepEventName { private get; set; }

        // MOBA
        [Sound] public string MOBAPlayerSpawnSFX { set; private get; }
        [Sound] public string MOBAAllySpawnSFX { set; private get; }

        public CharacterFXComponent.ShouldPlayFootstepDelegate ShouldPlayFootstep;

        LevelParametersComponent levelParameters;

        protected override FXContext Context => FXContext.PLAYER;

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            // Only the configured footstep event is handled here. Every other event goes to the
            // base class.
            if (e.Id != this.FootstepEventName)
            {
                base.OnMorphemeDiscreteEvent(sender, e);
                return;
            }

            // An optional veto. With no delegate set, every footstep plays.
            if (ShouldPlayFootstep != null && !ShouldPlayFootstep(e.Id, e.UserData))
            {
                return;
            }

            // The token is captured now so the callback leaves the field alone once the source has
            // been cancelled.
            var ct = cancellationTokenSource.Token;

            var soundID = FootstepSFX;
            // Non-players get a suffixed id, e.g. "step" plus "_npc" gives "step_npc". If the
            // suffix is empty, they play the plain sound.
            if (!Character.IsMainPlayer && FootstepsOnPlayerOnly && !string.IsNullOrEmpty(NonPlayerFootstepSFXSuffix))
            {
                soundID += NonPlayerFootstepSFXSuffix; // might not exists, which is ok
            }
            // The emitter is kept so EndMovement can destroy it. The callback clears the field
            // when the sound ends by itself.
            loopingFootstepSoundEmitter = PlaySoundAsync(soundID, GetSoundPositionProvider(true, e.UserData), LoopingFootstep ? 0 : -1, volume: CharacterSFXComponent.FootstepVolume, emitterDestroyedCallback: obj => { if (!ct.IsCancellationRequested) loopingFootstepSoundEmitter = null; });
        }

        public void StartMovement()
        {
            // Starts only if no footstep emitter exists, which prevents a second loop from
            // stacking on the first.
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
            // isPlayer must equal the flag. With the flag off, only a non-player call starts the
            // loop, and a player call stops it.
            if (!string.IsNullOrEmpty(PermanentLoopingSFX) && !Character.Data.IsDead && !string.IsNullOrEmpty(PermanentLoopingSFX) && isPlayer == PermanentLoopingSFXOnPlayerOnly)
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
            // Both checks must pass, so repeated toggles never start a second loop.
            if (permanentLoopingSoundEmitter == null && !isPlayingPermanentSFX)
            {
                isPlayingPermanentSFX = true;
                var ct = cancellationTokenSource.Token;
                permanentLoopingSoundEmitter = PlaySoundAsync(PermanentLoopingSFX, GetSoundPositionProvider(), -1, volume: CharacterSFXComponent.FootstepVolume, emitterDestroyedCallback: delegate { if (!ct.IsCancellationRequested) permanentLoopingSoundEmitter = null; });
            }
        }

        void EndPermanentSFX()
        {
            // The stop sound plays only if a loop emitter is still held. Its id is the loop id
            // plus the stop suffix.
            if (permanentLoopingSoundEmitter != null)
            {
                DestroyEmitter(ref permanentLoopingSoundEmitter);
                PlaySoundAsync(PermanentLoopingSFX + StopPermanentLoopingSFXSuffix, GetSoundPositionProvider(), volume: CharacterSFXComponent.FootstepVolume);
                isPlayingPermanentSFX = false;
            }
        }

        public void OnCharacterRevive()
        {
            if (string.IsNullOrEmpty(SpawnSFX))
                return;

            // The spawn sound follows the permanent loop's player-only flag. With the flag on,
            // only the main player hears it.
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
            // Picks the player or ally sound, and does nothing if the chosen one is empty.
            if (string.IsNullOrEmpty(isPlayer ? MOBAPlayerSpawnSFX : MOBAAllySpawnSFX))
                return;

            PlaySoundAsync(isPlayer ? MOBAPlayerSpawnSFX : MOBAAllySpawnSFX, GetSoundPositionProvider(), volume: CharacterSFXComponent.FootstepVolume);
        }

        public void OnCharacterDeath(bool isForceKill)
        {
            if (string.IsNullOrEmpty(DeathSFX))
                return;

            // The death sound uses the same player-only rule as spawning, at death volume.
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
