using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using Game;

using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// One quick-chat row, with a background and the message text for a single MobaQuickChat entry.
    /// </summary>
    class MobaHUDQuickChatItem : Sprite, IFastAccess
    {
        private Sprite mc_background;
        private TextBase tf_message;

        public MobaHUDQuickChatItem()
        {
        }

        public void RefreshData(MOBADataComponent.MobaQuickChat quickChat)
        {
        }

        #region ASSET_BUNDLES_GENERATED_CODE - D0 NOT EDIT OR MOVE THIS REGION

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
	}

	/// <summary>
	/// Public, while its row type is internal to the assembly.
	/// </summary>
	public class MobaHUDQuickChat : ContainerBase, IFastAccess
    {
        private List<MOBADataComponent.MobaQuickChat> _quickChatItems;
        private Sprite mc_background;


        public MobaHUDQuickChat()
        {
            InitSymbols();
        }

        protected override void RegisterEventListeners()
        {
            // Base registration runs first. Any listener added after it should be removed again in
            // UnregisterEventListeners.
            base.RegisterEventListeners();
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
        }

        /// <summary>
        /// The signature matches the ListView item data event, with the sender and
        /// ListViewItemEventArgs.
        /// </summary>
        private void QuickChatItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        public void RefreshData(List<MOBADataComponent.MobaQuickChat> quickChatItems)
        {
        }

        /// <summary>
        /// The keyboard a text of the quick chat opened closes: the touches' focus leaves it.
        /// </summary>
        public void DeactivateKeyboard()
        {
            if (IsChild(FlashEngine.Instance.TouchManager.Focus))
            {
                FlashEngine.Instance.TouchManager.ResetFocus();
            }
        }

        /// <summary>
        /// Opens the quick chat's list when it is closed, closes it when it is open.
        /// </summary>
        public void QuickChatToggleBtnHandler(object sender, TouchEventArgs touchEvent)
        {
            Visible = !Visible;
        }

        #region ASSET_BUNDLES_GENERATED_CODE - D0 NOT EDIT OR MOVE THIS REGION

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
	}
	}
