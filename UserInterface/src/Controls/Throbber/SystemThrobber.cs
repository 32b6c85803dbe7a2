/*
 * A Throbber subclass whose TransactionBegin and TransactionEnd pass straight through to
 * Throbber's key stack.
 */
using System.Runtime.CompilerServices;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Social;
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Controls.Throbber
{
    public class SystemThrobber : Throbber
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SystemThrobber()
        {
        
        }

        /// <summary>
        /// This is an overload, not an override. Calling TransactionBegin(key) on a
        /// SystemThrobber-typed reference picks this method, while the same call through a Throbber
        /// reference runs Throbber's virtual version. Both paths reach Throbber's TransactionBegin
        /// with button null and showLogo true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransactionBegin(string key, bool alwaysVisible = true)
        {
            base.TransactionBegin(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void TransactionEnd(string key)
        {
            base.TransactionEnd(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowWithDelay(object param)
        {
         
        }
    }
}
