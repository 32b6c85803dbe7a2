/*
 * Declares a MOBA champion portrait that builds on TeamSelectionChampionPortrait. It adds
 * write-only setters for the ready state, the player, a throbber, and the empty-slot icon and
 * background, and it overrides the two refresh hooks. Each setter and method body is empty, so
 * assigned values are discarded. The overridden RefreshData and RefreshEmptyDisplay replace the
 * base versions without calling them. None of these properties has a getter, so code can assign
 * them but never read them back through this type.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI;

using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Menus.Moba;
using UserInterface.Menus.TeamSelection.Controls;

using TextFormat = Ixtarex.Engine.UI.Flash.Text.TextFormat;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;


namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Designer code for MobaChampionPortraitItem component.
    /// </summary>
    public class MobaChampionPortraitItem : TeamSelectionChampionPortrait, IFastAccess
    {
        #region public properties

        /// <summary>
        /// Write-only: there is no getter, and the empty setter discards the value.
        /// </summary>
        public bool IsReady { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        /// <summary>
        /// GroupLobbyChampionPortraitItem.PlayerVo is an auto-property with a getter; this one,
        /// unlike it, is write-only.
        /// </summary>
        public PlayerVO PlayerVo { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        /// <summary>
        /// Takes the portrait's PortraitThrobber. ReleaseThrobber is the separate public call that
        /// deals with the throbber afterwards.
        /// </summary>
        public PortraitThrobber AssetThrobber { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        /// <summary>
        /// The empty-slot icon and its background bitmap are set through two separate write-only
        /// properties.
        /// </summary>
        public AssetBase AssetEmptyIcon { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public BitmapBase AssetEmptyBG { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        #endregion //---- public properties ----

        #region constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobaChampionPortraitItem()
        {
        }

        /// <summary>
        /// Public, so the item's owner decides when to call it; as shown, a call leaves the item
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseThrobber()
        {
        }

  
        /// <summary>
        /// Overrides the base refresh without calling base.RefreshData, so the
        /// TeamSelectionChampionPortrait version does not run for this type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RefreshData()
        {
        }

        /// <summary>
        /// Likewise replaces the base RefreshEmptyDisplay without calling it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RefreshEmptyDisplay()
        {
        }

        #endregion //---- constructor ----

        /// <summary>
        /// The class lists IFastAccess itself and supplies this explicit method, so calls through
        /// IFastAccess on this type land here rather than on any base implementation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
