/*
 * Pop-up where the player writes a reply to a support ticket. Event registration wires the close
 * and send buttons and the input's focus events, and unregistration removes the same handlers.
 * Sending picks the ticket set through CurrentIssue, or else the last ticket in the
 * CustomerCareComponent's list, and passes its id and the typed text to ReplyTicket; a successful
 * response closes the pop-up and shows the registered GenericAlert. A placeholder label over the
 * input hides on focus and comes back only if the input is left empty.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.Setting
{
    internal class ReplyIssuePopUp : PopUp
    {
        private Sprite mc_background;
        private Sprite mc_replyBg;
        private TextBase tf_replyInput;
        private TextBase tf_replyLabel;
        private TextBase tf_title;

        private CustomerCareIssueVO currentIssue;
        public CustomerCareIssueVO CurrentIssue
        {
            set { currentIssue = value; }
        }

        public ReplyIssuePopUp()
        {
        }

        /// <summary>
        /// The game's customer care service, on the game definition beside the player profile.
        /// </summary>
        private CustomerCareComponent CustomerCareComponent
        {
            // Looked up again on each access by scanning the profile's components for the first
            // CustomerCareComponent; the cast gives null if none is found.
            get { return RootManager.Instance.Profile.GameObject.FindComponent(x => x is CustomerCareComponent) as CustomerCareComponent; }
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            (this.GetChildByName("btn_close") as Button).TouchEnd += this.CloseTouchEndHandler;
            (this.mc_replyBg.GetChildByName("btnSend") as Button).TouchEnd += this.BtnReplyEndtouchHandler;

            this.tf_replyInput.label.FocusIn += InputTextFocusInHandler;
            this.tf_replyInput.label.FocusOut += InputTextFocusOutHandler;
        }

        protected override void UnregisterEventListeners()
        {
            (this.GetChildByName("btn_close") as Button).TouchEnd -= this.CloseTouchEndHandler;
            (this.mc_replyBg.GetChildByName("btnSend") as Button).TouchEnd -= this.BtnReplyEndtouchHandler;

            this.tf_replyInput.label.FocusIn -= InputTextFocusInHandler;
            this.tf_replyInput.label.FocusOut -= InputTextFocusOutHandler;

            base.UnregisterEventListeners();
        }


        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.Close();
        }

        private void BtnReplyEndtouchHandler(object sender, TouchEventArgs touchEvent)
        {
            // Both strings start empty and are replaced in either branch.
            string ticketID = "";
            string ticketMask = "";
            if (this.currentIssue != null)
            {
                ticketID = currentIssue.TicketID.ToString();
                ticketMask = currentIssue.TicketMask;
            }
            else
            {
                // get last ticket
                List<string> keys = CustomerCareComponent.Tickets.ConvertAll(x => x.TicketID.ToString());

                // The last entry in Tickets list order is used, so the list must hold at least one
                // ticket here: with an empty list keys[Count - 1] is out of range.
                ticketID = keys[keys.Count - 1];
                // The mask is found by matching the same id string back in Tickets; with duplicate
                // ids Find returns the first match.
                ticketMask = CustomerCareComponent.Tickets.Find(x => x.TicketID.ToString() == ticketID).TicketMask;
            }

            ReplyIssue(ticketID, ticketMask, tf_replyInput.Text);
        }


        /// <summary>
        /// Reply a support ticket to the server
        /// <param name="ticketID">Ticket id you ware going to reply </param>
        /// <param name="ticketMask">Ticket Mark you ware going to reply </param>
        /// <param name="userComment">Message reply</param>
        /// </summary>        
        private void ReplyIssue(string ticketID, string ticketMask, string userComment)
        {
            CustomerCareReplyParameters param = new CustomerCareReplyParameters();
            param.ticketId = ticketID;
            param.ticketMask = ticketMask;
            param.comment = userComment;
            // ReplyTicket receives the ticket id and the comment, and ReplyIssueCallback handles
            // the server's answer.
            CustomerCareComponent.ReplyTicket(param.ticketId, param.comment, this.ReplyIssueCallback);
        }

        /// <summary>
        /// When a customer care server call returns
        /// </summary>
        /// <param name="response">the server response</param>
        private void ReplyIssueCallback(CustomerCareResponse response)
        {
            // The bool is mapped to "1" or "0" and compared back, so only success acts; a failed
            // reply leaves the pop-up open with nothing shown.
            string result = response.IsSuccessful ? "1" : "0";
            if (result == "1")
            {
                // Close runs first, and the alert is shown only if a GenericAlert is registered in
                // ControlsByType.
                Close();

                (RootManager.Instance.ControlsByType.GetValueOrDefault(typeof(GenericAlert)) as GenericAlert)?.Show();
            }
        }

        /// <summary>
        /// Restores the placeholder only for an empty input, so typed text is never covered by it.
        /// </summary>
        private void InputTextFocusOutHandler(object sender, FocusEventArgs e)
        {
            if (this.tf_replyInput.Text == string.Empty)
            {
                this.tf_replyLabel.Visible = true;
            }
            else
            {
                this.tf_replyLabel.Visible = false;
            }
        }

        private void InputTextFocusInHandler(object sender, FocusEventArgs e)
        {
            this.tf_replyLabel.Visible = false;
        }

    }
}
