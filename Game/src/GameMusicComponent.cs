/*
 * Plays music tracks by index from a list of sound names through the game's sound manager and
 * stops them when the level's fight is over. OnStart looks up the FightManagerComponent from the
 * world root and subscribes OnFightOver; OnStop unsubscribes it. currentIndex records the track
 * started last, with -1 meaning none, so StopMusic knows which name to stop.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;

using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Game
{
    [Scriptable]
    class GameMusicComponent : Component
    {
        private List<string> musics = new List<string>();
        /// <summary>
        /// -1 means no track is recorded. StopMusic checks it and resets it.
        /// </summary>
        private int currentIndex = -1;
        private FightManagerComponent fightManager;

        [Sound]
        public List<string> Musics { [MethodImpl(MethodImplOptions.NoInlining)] set { this.musics = value; } }

        /// <summary>
        /// The music stops when the level's fight is over.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Null when the root has no fight manager. No handler is attached then, and the music
            // stops only through StopMusic.
            fightManager = World.Root.GetComponent<FightManagerComponent>(true);
            if (fightManager != null)
                fightManager.FightOverEvent += OnFightOver;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            // Detaches only what OnStart attached, using the same null check.
            if (fightManager != null)
                fightManager.FightOverEvent -= OnFightOver;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WarnDirectSoundStreamCall( object caller )
        {
            // Logs a warning naming the caller. PlayMusic and StopMusic are the calls that keep
            // currentIndex in step with what plays.
            Ixtarex.Log.Warning( "[RIGHT]" + caller + " is calling PlaySoundStream or StopSoundStream instead of PlayMusic or StopMusic in GameMusicComponent, this is NOT recommended as music managemement may intervene and fail to operate!" );
        }

        [Scriptable]
        [MethodImpl( MethodImplOptions.NoInlining )]
        public void PlayMusic(int index)
        {
            currentIndex = index;
            // The index must lie within musics: with two tracks, 0 or 1.
            GameManager.Instance.SoundManager.PlayMusic(musics[index]);
        }

        [Scriptable]
        [MethodImpl( MethodImplOptions.NoInlining )]
        public void StopMusic()
        {
            // Stops the track recorded by PlayMusic, so after PlayMusic(1) it stops musics[1]. A
            // second call does nothing, because the index is reset to -1.
            if (currentIndex != -1)
                GameManager.Instance.SoundManager.StopMusic(musics[currentIndex]);
            currentIndex = -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFightOver(object sender, FightOverEventArgs e)
        {
            StopMusic();
        }
    }
}
