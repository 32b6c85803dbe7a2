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
            tf_message.StringID = quickChat.StringId;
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
        /// <summary>
        /// The quick chat's list of messages, as its timeline holds it: a row a message.
        /// </summary>
        private QuickChatList list_quickChat;


        public MobaHUDQuickChat()
        {
            InitSymbols();
        }

        protected override void RegisterEventListeners()
        {
            // Base registration runs first. Any listener added after it should be removed again in
            // UnregisterEventListeners.
            base.RegisterEventListeners();
            list_quickChat.ItemData += QuickChatItemDataHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            list_quickChat.ItemData -= QuickChatItemDataHandler;
        }

        /// <summary>
        /// The signature matches the ListView item data event, with the sender and
        /// ListViewItemEventArgs.
        /// </summary>
        private void QuickChatItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((MobaHUDQuickChatItem)e.ItemRenderer).RefreshData(_quickChatItems[e.ItemIndex]);
        }

        /// <summary>
        /// The list shows the messages, a row each, in their order.
        /// </summary>
        public void RefreshData(List<MOBADataComponent.MobaQuickChat> quickChatItems)
        {
            _quickChatItems = quickChatItems;
            list_quickChat.DataProvider = quickChatItems;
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

        /// <summary>
        /// The list's rows as the timeline lays them out: each a list item that takes touches, holding the
        /// message's row made as its symbol.
        /// </summary>
        private class QuickChatList : ListView
        {
            public QuickChatList() : base(typeof(ListViewItem))
            {
                CreateItemFunction = (index, args) =>
                {
                    ListViewItem row = new ListViewItem { MouseEnabled = true };
                    row.ItemRenderer = Library.CreateInstance(typeof(MobaHUDQuickChatItem).FullName, null);
                    row.AddChild(row.ItemRenderer);
                    return row;
                };
            }
        }

        #region ASSET_BUNDLES_GENERATED_CODE - D0 NOT EDIT OR MOVE THIS REGION

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
	}
	}
