using Ixtarex.Engine;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Game
{
    class GameSoundManagerComponent : SoundManagerComponent
    {
        /// <summary>
        /// Starts the sound engine with the game's master group, as the engine's sound manager does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// from is nullable, so handle the case where there is no previous culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Localization_LanguageChanged(Culture? from, Culture to)
        {
        }
    }
}
