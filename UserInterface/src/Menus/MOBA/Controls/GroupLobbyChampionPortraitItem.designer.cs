using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Designer code for GroupLobbyChampionPortraitItem component.
    /// </summary>
    public class GroupLobbyChampionPortraitItem : ChampionPortraitItem, IFastAccess
    {
        #region public properties

        public bool IsReady { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public PlayerVO PlayerVo { [MethodImpl(MethodImplOptions.NoInlining)] set; get; }

        public bool IsLobbyReady { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        #endregion //---- public properties ----

        #region constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GroupLobbyChampionPortraitItem()
        {
        }
		
		/// <summary>
        /// Handles touch hold event on this item.
        /// </summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="touchEvent">Event parameters.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {

        }
        #endregion //---- constructor ----
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }

    }
}
