/*
 * A SimpleThrobber driven by string keys kept in _keyStack. TransactionBegin adds a key and calls
 * Show, and TransactionEnd removes a key and calls Hide once no keys remain. Show and Hide only
 * defer to SimpleThrobber.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Controls.Throbber
{
    public class Throbber : SimpleThrobber
    {
        public delegate void FlushThrobberDelegate();

        public const string KEY_INVALID = "KEY_INVALID";
        public const string KEY_SYSTEM = "KEY_SYSTEM";

        private bool _isSubThrobber;
        private FlushThrobberDelegate _flushThrobber;
        private UserInterface.Components.ContainerBase mc_stack;
        private UserInterface.Components.TextBase tf_stack;
        /// <summary>
        /// Each value pairs the showLogo flag with the optional button passed to TransactionBegin.
        /// Keys are unique, so beginning a key twice overwrites its entry instead of counting it
        /// twice, and a single TransactionEnd then clears it.
        /// </summary>
        private Dictionary<string, KeyValuePair<bool, SimpleButton>> _keyStack = new Dictionary<string, KeyValuePair<bool, SimpleButton>>();

        /// <summary>
        /// The text the throbber shows under its animation (its stack's label).
        /// </summary>
        public string Text
        {
            // tf_stack must be assigned before this setter runs, or it throws
            // NullReferenceException.
            set { tf_stack.Text = value; }
        }

        public Dictionary<string, KeyValuePair<bool, SimpleButton>> KeyStack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
    
            }
        }

        public bool IsSubThrobber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
 
            }
        }

        public FlushThrobberDelegate FlushThrobber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Throbber()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Show()
        {
            base.Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Hide()
        {
            base.Hide();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void TransactionBegin(string key, SimpleButton button = null, bool showLogo = true)
        {
            // Shown while any transaction of the stack runs.
            _keyStack[key] = new KeyValuePair<bool, SimpleButton>(showLogo, button);
            // Show is called on every begin, even when the throbber is already shown. It is
            // virtual, so a subclass override of Show runs here.
            Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void TransactionEnd(string key)
        {
            // Remove on an absent key returns false and changes nothing, but Hide still runs if
            // the stack is empty, and a null key throws ArgumentNullException. Example: begin A
            // and begin B give a Count of 2. Ending A leaves 1, so the throbber stays shown, and
            // ending B reaches 0 and hides it.
            _keyStack.Remove(key);
            if (_keyStack.Count == 0)
                Hide();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Flush()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshStackText()
        {

        }
    }
}
