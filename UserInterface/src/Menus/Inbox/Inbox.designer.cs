using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Menus.Inbox.Controls;

namespace UserInterface.Menus.Inbox
{
    public partial class Inbox
    {
        /// <summary>
        /// The list of the messages, a row a message: the message's item and its claim button.
        /// </summary>
        private ListView messageList
        {
            get
            {
                ListView list = GetChildByName("messageList") as ListView;
                if (list == null)
                {
                    list = new ListView(typeof(ListViewItem)) { Name = "messageList", CreateItemFunction = CreateMessageRow };
                    AddChild(list);
                }
                return list;
            }
        }

        private DisplayObject CreateMessageRow(int itemIndex, params object[] args)
        {
            ListViewItem row = new ListViewItem();
            row.ItemRenderer = new InboxMessageItem();
            row.AddChild(row.ItemRenderer);
            Sprite claimBtn = new Sprite("claim_btn");
            claimBtn.TouchEnd += ClaimBtnTouchEndHandler;
            row.AddChild(claimBtn);
            return row;
        }

        /// <summary>
        /// Shows the player's messages, as the inbox bridge holds them, in the list.
        /// </summary>
        private void RefreshDisplay()
        {
            _inboxBridge.RefreshMessages();
            messageList.DataProvider = _inboxBridge.allMessages;
            messageList.RefreshList();
        }
    }
}
