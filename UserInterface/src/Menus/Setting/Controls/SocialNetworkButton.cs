/*
 * A settings button for a social network account, built on ButtonBase. It holds two background
 * image paths, two string identifiers for connected and disconnected text, and a login state, each
 * set by callers through a write-only property. A private RefreshDisplay sits alongside these
 * values.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Setting.Controls
{
    public class SocialNetworkButton : global::UserInterface.Components.ButtonBase, IFastAccess
    {
        #region --- MEMBERS ---

        private string onBackgroundImage;

        private string offBackgroundImage;

        /// <summary>
        /// Nullable, so it has three states: true, false, and null. Null is the default until
        /// IsLoggedIn is assigned and is a separate state from false.
        /// </summary>
        private bool? isLoggedIn;

        private string connectedStrId;

        private string disconnectedStrId;

        #endregion

        #region --- PROPERTIES ---

        public string OnBackgroundImage { [M(O.NoInlining)] set { onBackgroundImage = value; } }

        public string OffBackgroundImage { [M(O.NoInlining)] set { offBackgroundImage = value; } }

        public bool? IsLoggedIn { [M(O.NoInlining)] set { isLoggedIn = value; } }

        public string ConnectedStrId { [M(O.NoInlining)] set { connectedStrId = value; } }

        public string DisconnectedStrId { [M(O.NoInlining)] set { disconnectedStrId = value; } }

        #endregion

        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Chains implicitly to the parameterless ButtonBase constructor; the icon path is the only
        /// argument.
        /// </summary>
        [M(O.NoInlining)]
        public SocialNetworkButton(string iconPath)
        {
        }

        #endregion

        #region --- METHODS (PROPERTIES) ---

        [M(O.NoInlining)]
        private void RefreshDisplay()
        {
        }

        #endregion

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
