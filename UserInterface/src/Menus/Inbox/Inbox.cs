/*
 * Runs the inbox menu. Init attaches InboxBridge, finds the message detail pane and the
 * empty-inbox text, and wires the message list's data, select and deselect events plus the
 * claim-all and refresh buttons. OnPush and every reload callback call RefreshData, which runs
 * RefreshDisplay and redraws the freeium bar. Selecting a row puts its message in the detail pane.
 * Claims go through the bridge, and their responses ask PlayerProfileComponent to reload messages
 * with RefreshData as the callback. Closing slides the bar and background out with two tweens and
 * pops the menu once both finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.Inbox.VO;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Menus.Inbox.Controls;
using Game;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Geom;
namespace UserInterface.Menus.Inbox
{
    public partial class Inbox : MenuBase
    {
        private InboxBridge _inboxBridge;

        #region Constants

        private const int MSG_LIST_X = 48;
        private const int MSG_LIST_Y = 176;

        private const int MSG_BODY_X = 1047;
        private const int MSG_BODY_Y = 176;

        private const int CLAIM_ALL_BTN_X = 1780;
        private const int CLAIM_ALL_BTN_Y = 1068;

        private const int REFRESH_BTN_X = 1545;
        private const int REFRESH_BTN_Y = 1068;

        #endregion

        #region Members

        /// <summary>
        /// The single detail pane. Select and deselect set or clear its MessageVO, and
        /// MessageItemDataHandler compares against it to restore the selection after a redraw.
        /// </summary>
        private InboxMessageBody messageBody = null;
        private TextBase tf_empty = null;
        #endregion

        //-----------------------------------------------------------------------
        #region Cosntructors
        //-----------------------------------------------------------------------
        public Inbox()
           
        { }

        #endregion

        //-----------------------------------------------------------------------
        #region MenuBase Overriden Methods
        //-----------------------------------------------------------------------
        protected override void Init()
        {
            base.Init();
            #region Components Registration

            _inboxBridge = AttachBridge<InboxBridge>();
            


            #endregion
            // The pane and the empty text are looked up once per Init and kept for the handlers.
            messageBody = this.GetAS3Member<InboxMessageBody>("msg_body");
            #region List Item Data Placement
            
            tf_empty = this.GetAS3Member<TextBase>("tf_empty");

            messageList.ItemData += MessageItemDataHandler;
            messageList.ItemSelect += MessageItemSelectHandler;
            messageList.ItemDeselect += MessageItemDeselectionHandler;

             var claimBtn = this.GetAS3Member<Sprite>("claimAll_btn");
            claimBtn.TouchEnd += ClaimAllBtnTouchEndHandler;

            var refreshBtn = this.GetAS3Member<Sprite>("refresh_btn");
            refreshBtn.TouchEnd += RefreshBtnTouchEndHandler;

            #endregion 
        }
        protected override void Destroy()
        {
            // Its close leaves the members it asks for by name slid out and disabled: they go with
            // the closed inbox, and the next opening's Init asks for them afresh.
            RemoveAllChildren();
            base.Destroy();
        }
        /// <summary>
        /// The close button is wired on focus, removing the handler before adding it so it is never
        /// attached twice.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            var goBtn = this.GetAS3Member<Sprite>("close_btn");
            goBtn.TouchEnd -= GoBtnTouchEndHandler;
            goBtn.TouchEnd += GoBtnTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {

        }
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
             RegisterFocusedListeners();
             // Each focus opens the "InboxCombination"; the close handler calls
             // CloseMenuCombination.
             Game.GameManager.Instance.OpenMenuCombination("InboxCombination");

            RefreshFreeiumBar();
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Opening the menu loads the list and the bar.
            RefreshData();
        }

        #endregion
        //-----------------------------------------------------------------------

        #region TouchHandlers

            //-------------------------------------------------------------------
            private void ClaimBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
            {
                // The claim button's parent is a ListViewItem, and that item's renderer is the row
                // whose message Id is claimed.
                var obj = ((Sprite)sender).Parent;
                var tmp = (InboxMessageItem)((ListViewItem)obj).ItemRenderer;
                var itemVO = tmp.ItemVO;

                    _inboxBridge.Claim(itemVO.Id, OnClaimInboxMessageHandler);
                    // The bar is redrawn right after sending, before any response; RefreshData
                    // redraws it again once the reload completes.
                    RefreshFreeiumBar();
            }

            private void OnClaimInboxMessageHandler(ClaimInboxMessageResponse obj)
            {
                 // Messages are reloaded with RefreshData as the callback, while row 0 is redrawn
                 // at once against the current provider.
                 PlayerProfileComponent.Instance.RefreshMessages(RefreshData);

                 if (messageList.DataProvider != null)
                 {
                    var msgCollect = (List<MessageVO>)messageList.DataProvider;
                    if (msgCollect.Count > 0)
                    {
                        // The data handler is called by hand with index 0 and the first message,
                        // so the first row is redrawn and reselected if it matches the detail
                        // pane.
                        MessageItemDataHandler(messageList, new ListViewItemEventArgs(0, msgCollect[0]) { DisplayItem = messageList.GetItemAt(0) });
                    }
                 }
            }

            private void OnClaimAllInboxMessageHandler(ClaimAllInboxMessagesResponse obj)
            {
                PlayerProfileComponent.Instance.RefreshMessages(RefreshData);
            }

            private void OnRemoveAllReadMessagesHandler(RemoveAllReadMessagesResponse obj)
            {
                PlayerProfileComponent.Instance.RefreshMessages(RefreshData);
            }

            /// <summary>
            /// Closing disables the close, claim-all and refresh buttons, so none can be used
            /// during the slide. It then tweens the bar to x -1000 and the background to minus its
            /// width, and pops the menu once both tweens finish.
            /// </summary>
            private void GoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
            {
                Game.GameManager.Instance.CloseMenuCombination();

                var close_btn = this.GetAS3Member<Sprite>("close_btn");
                close_btn.MouseEnabled = false;

                var claimAll_btn = this.GetAS3Member<Sprite>("claimAll_btn");
                claimAll_btn.MouseEnabled = false;

                var refresh_btn = this.GetAS3Member<Sprite>("refresh_btn");
                refresh_btn.MouseEnabled = false;

                var pr_freeium = this.GetAS3Member<Sprite>("pr_freeium");
                Tween barTween = new Tween(0.5f, pr_freeium);

                Point barDestination = new Point();
                barDestination.X = -1000.0f;
                barDestination.Y = pr_freeium.Y;
                // Each tween lasts 0.5 seconds and eases out quadratically on x.
                barTween.calcEquationTo("x", barDestination, Ixtarex.Engine.UI.Animation.Easing.Quadratic.EaseOut);

                Point backgroundDestination = new Point();
                var inbox_bg = this.GetAS3Member<BitmapBase>("inbox");
                backgroundDestination.X = -inbox_bg.Width;
                backgroundDestination.Y = inbox_bg.Y;
                PlayerProfileComponent.Instance.RefreshMessages(null, true);
                

                Tween backgroundTween = new Tween(0.5f, inbox_bg);
                backgroundTween.calcEquationTo("x", backgroundDestination, Ixtarex.Engine.UI.Animation.Easing.Quadratic.EaseOut);

                // syncPlay runs both tweens and calls OnTweenComplete when they are done.
                Tween.syncPlay(this.OnTweenComplete, barTween, backgroundTween);

            }

            private void OnTweenComplete(object sender)
            {
                // Removes this menu from the menu stack.
                Root.MenuStack.Pop();
            }

            private void ClaimAllBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
            {
                // An empty list only shows an OK notice. Otherwise a yes/no confirmation is shown,
                // and both answers go to ClaimAllConfirmationHandler.
                var list = (List<MessageVO>)messageList.DataProvider;

                if (list.Count <= 0)
                {
                    var callbacks = new Dictionary<PopUpAnswer, EventHandler<PopUpAnswer>>();
                    callbacks.Add(PopUpAnswer.OK, null);
                    (Root.ControlsByType.GetValueOrDefault(typeof(GenericAlert)) as GenericAlert).Show("Ok", "Inbox is empty", callbacks, string.Empty, 350, "Inbox_Panel");
                }
                else
                {
                    var callbacks = new Dictionary<PopUpAnswer, EventHandler<PopUpAnswer>>();
                    callbacks.Add(PopUpAnswer.YES, ClaimAllConfirmationHandler);
                    callbacks.Add(PopUpAnswer.NO, ClaimAllConfirmationHandler);
                    (Root.ControlsByType.GetValueOrDefault(typeof(GenericAlert)) as GenericAlert).Show("Ok", "Are you sure you want to claim all messages?", callbacks, string.Empty, 350, "Inbox_Panel");
                }

            }

            private void ClaimAllConfirmationHandler(object sender, PopUpAnswer args)
            {
                // Only YES sends the claim-all request; NO does nothing.
                if (args == PopUpAnswer.YES)
                {
                  _inboxBridge.ClaimAll(OnClaimAllInboxMessageHandler);
                  RefreshFreeiumBar();
                }
            }

            private void RefreshBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
            {
                PlayerProfileComponent.Instance.RefreshMessages(RefreshData, true);
                // In case the container was NOT updated due to a caching effect, refresh again
                // (Profile.RefreshMessages only uses APS for messages)
                PlayerProfileComponent.Instance.RefreshData();
            }

            /// <summary>
            /// The selected row's message becomes the detail pane's content.
            /// </summary>
            private void MessageItemSelectHandler(object sender, ListViewItemEventArgs e)
            {
                var tmp = (InboxMessageItem)e.ItemRenderer;
                var itemVO = tmp.ItemVO;
                messageBody.MessageVO = itemVO;
            }

            private void MessageItemDeselectionHandler(object sender, ListViewItemEventArgs e)
            {
                var tmp = (InboxMessageItem)e.ItemRenderer;
                var itemVO = tmp.ItemVO;
                messageBody.MessageVO = null;
            }

            #endregion
        //-----------------------------------------------------------------------

            private void MessageItemDataHandler(object sender, ListViewItemEventArgs e)
            {
                // The empty-inbox text is set from the whole list's count each time a row is
                // drawn.
                var list = (List<MessageVO>)messageList.DataProvider;

                if (list.Count == 0)
                {
                    tf_empty.Text = "THERE ARE NO MESSAGES IN YOUR INBOX.\n THE MESSAGES WILL EXPIRE IF YOU TAKE NO ACTION!";
                }
                else
                {
                    tf_empty.Text = "";
                }

                var view = (InboxMessageItem)e.ItemRenderer;
                // Assigning the message redraws the row through InboxMessageItem.ItemVO.
                view.ItemVO = (MessageVO)e.Data;

                // The messages are compared by reference, so only the same MessageVO instance
                // makes the row selected again.
                if (messageBody.MessageVO != null)
                {
                    if (messageBody.MessageVO == view.ItemVO)
                    {
                        messageList.SelectedIndex = e.ItemIndex;
                    }
                }
            }

            /// <summary>
            /// Redraws the list and the freeium bar together; it is the callback for every message
            /// reload.
            /// </summary>
            private void RefreshData()
        {
            RefreshDisplay();
            RefreshFreeiumBar();
        }

            private void RefreshFreeiumBar()
            {
                var fShards = PlayerProfileComponent.Instance.GetCurrencyAmount(Game.Currencies.FreeiumShards);
                var fBar = PlayerProfileComponent.Instance.GetCurrentLevel();

                var ftf_bar = this.GetAS3Member<TextBase>("tf_barValue");
                var freeiumBar = this.GetAS3Member<Sprite>("pr_freeium");
                // 30 shards against a level of 120 gives 25 percent, a Scale9Grid height of 75 and
                // the text "30/120". Because the division is in doubles, a level of 0 yields an
                // infinite or NaN percent rather than an exception.
                double percent = (((double)fShards) / ((double)fBar)) * 100;
                freeiumBar.Scale9Grid = new Rectangle(20, 10, 80, (float)(100 - percent));
                ftf_bar.Text = fShards + "/" + fBar;
            
            }
        //-----------------------------------------------------------------------
    }
}
