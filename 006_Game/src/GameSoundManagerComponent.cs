using Ixtarex.Engine;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Game
{
    class GameSoundManagerComponent : SoundManagerComponent
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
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
