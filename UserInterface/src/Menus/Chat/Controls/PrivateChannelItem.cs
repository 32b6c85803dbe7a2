/*
 * Private channel list entry built on ChatUserItem. It adds a news icon, an online text field and
 * an OnRemoved callback to the inherited portrait, name, level and rating display. State comes in
 * through set-only properties for selection, online status, availability, the red dot asset and
 * red dot visibility, alongside the IHasRedDot interface it implements. It declares its own stage,
 * portrait and remove touch handlers and overrides Dispose.
 */
using System;
using System.Collections.Generic;

using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;

using Game;

using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

using Ixtarex.Aspects;

namespace UserInterface.Menus.Chat.Controls
{
    public class PrivateChannelItem : ChatUserItem, IHasRedDot, IFastAccess
    {
        private NewsIcon mc_newsIcon;
        private TextBase tf_online;

        /// <summary>
        /// Separate from ChatUserItem's private static map, so this type keeps its own tokens.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Executable callback.
        /// </summary>
        public Action OnRemoved;

        /// <summary>
        /// Is this item selected?
        /// </summary>
        public bool IsSelected
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Set-only, so callers cannot read the online state back from the item.
        /// </summary>
        public bool IsOnline
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Set-only like IsOnline; availability cannot be read back either.
        /// </summary>
        public bool IsAvailable
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public UserInterface.Controls.CommonMisc.NewsIcon AssetRedDot
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Set-only; showing or hiding the red dot can only be requested, not queried.
        /// </summary>
        public bool ShowRedDot
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PrivateChannelItem()
        {
        }

        /// <summary>
        /// Private like the base's OnAddedToStage, so the two are separate methods and neither
        /// hides nor overrides the other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnAddedToStage(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Overrides the virtual Dispose inherited through ChatUserItem from the sprite hierarchy,
        /// since ChatUserItem declares none of its own.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
        }

        /// <summary>
        /// OnRemoved is a public Action field and not an event, so assigning it replaces any
        /// earlier callback, and any code holding the item can invoke it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RemoveTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Here the portrait responds to the end of a touch, while the base responds to a touch
        /// hold; both handlers are private, so neither replaces the other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPortraitTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IFastAccess reference.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
