/*
 * Makes a team-selection champion portrait stand for a friend's champion. It takes a FriendVO and
 * a callback of type FriendChampionRepDelegate, which is the only place here where a FriendVO is
 * passed along. It also replaces the base portrait's touch-hold and touch-end reactions with its
 * own handlers.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;

using UserInterface.Bridges.Social.VO;
using UserInterface.Components;
using UserInterface.Menus.TeamSelection.Controls;

namespace UserInterface.Controls.ChampionPortraitItem
{
    public class FriendRepChampionItem : TeamSelectionChampionPortrait, IFastAccess
    {
        /// <summary>
        /// This is the callback signature accepted by ShowChampionPreviewMethod. It receives a
        /// FriendVO.
        /// </summary>
        public delegate void FriendChampionRepDelegate(FriendVO friendVo);

        #region Properties
        
        /// <summary>
        /// Write-only: there is no getter, so a delegate assigned here cannot be read back from
        /// outside.
        /// </summary>
        public FriendChampionRepDelegate ShowChampionPreviewMethod
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Write-only like ShowChampionPreviewMethod, so the friend data can be set but not queried
        /// through this property.
        /// </summary>
        public FriendVO FriendVO
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region Constructors /Destructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FriendRepChampionItem()
        { 
        }

        #endregion

        #region Initialization

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
        }

        #endregion

        #region OperationsState
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshFriendDisplay()
        {
        }
        #endregion

        #region Handlers

        /// <summary>
        /// This override does not call base.TouchHoldHandler, so the base portrait's touch-hold
        /// behavior does not run for this item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        /// <summary>
        /// This override does not call base.TouchEndHandler either, so the base touch-end behavior
        /// is replaced for this item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        #endregion

        #region IFastAccess

        /// <summary>
        /// This is an explicit interface implementation, so it can only be reached through an
        /// IFastAccess reference and not through the class type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
        #endregion
    }
}
