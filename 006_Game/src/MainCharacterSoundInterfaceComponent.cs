using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Game
{
    /// <summary>
    /// With no access modifier, this class is internal to its assembly.
    /// </summary>
    class MainCharacterSoundInterfaceComponent : SoundListenerComponent, IFastAccess
    {
        /// <summary>
        /// This property is write-only: it has no getter, so the assigned sound name cannot be read
        /// back through it.
        /// </summary>
        [Sound]
        public string MOBAKillSFX
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [Sound]
        public string MOBADeathSFX
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }

        /// <summary>
        /// These private handlers use the standard (sender, args) event signature, so they can be
        /// attached as event delegates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMainCharacterDamageDealt(object sender, DamageDealtEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMainCharacterDeath(object sender, DamageReceivedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ForceUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainCharacterSoundInterfaceComponent()
        {
        }

        /// <summary>
        /// Reachable only through an IFastAccess reference, because it is an explicit interface
        /// implementation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
