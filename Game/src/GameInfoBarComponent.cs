/*
 * An info bar component that overrides the base class's create, update-label and remove-label
 * hooks and the IFastAccess setter with empty bodies. None of these overrides calls the base
 * class, so the base versions of the three hooks do not run for this component.
 */
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Game
{
    internal class GameInfoBarComponent : InfoBarComponent, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UpdateLabel(Color backgroundColor, string toDisplay)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RemoveLabel()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameInfoBarComponent() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
