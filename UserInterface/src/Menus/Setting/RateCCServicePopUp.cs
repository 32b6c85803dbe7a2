/*
 * Pop-up that rates a customer-care ticket with stars. The ticket arrives wrapped in
 * RateCCServicePopUpParam. While the pop-up has focus, the submit button sends the ticket id and
 * the star tier from the LinearStarComponent to the CustomerCareComponent, and the close button
 * closes the pop-up.
 */
using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting
{
    /// <summary>
    /// Carries the ticket to be rated.
    /// </summary>
    internal class RateCCServicePopUpParam
    {
        public CustomerCareIssueVO ticket;
        public RateCCServicePopUpParam(CustomerCareIssueVO ticket)
        {
            this.ticket = ticket;
        }
    }
    internal class RateCCServicePopUp : PopUpMenu
    {
        private global::UserInterface.Controls.StarComponent.LinearStarComponent list_tierFilter;
        private Sprite mc_background;
        private Sprite mc_replyHolder;
        private TextBase tf_title;

        private RateCCServicePopUpParam _param;
        /// <summary>
        /// Buttons are found by name on each focus change, so btnSubmitYellow must sit in
        /// mc_replyHolder and btn_close in mc_background; a missing one makes the cast null and the
        /// subscription throw.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            (mc_replyHolder.GetChildByName("btnSubmitYellow") as Button).TouchEnd += SendRateServiceHandler;
            (this.mc_background.GetChildByName("btn_close") as Button).TouchEnd += CloseTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            (mc_replyHolder.GetChildByName("btnSubmitYellow") as Button).TouchEnd -= SendRateServiceHandler;
            (this.mc_background.GetChildByName("btn_close") as Button).TouchEnd -= CloseTouchEndHandler;

            base.UnregisterFocusedListeners();
        }

        /// <summary>
        /// Fills CustomerCareRateParameters, using "functionality" when the ticket has no Type and
        /// an empty comment, but RateCustomerCareService receives only the ticket id string and the
        /// tier selected in list_tierFilter.
        /// </summary>
        private void SendRateServiceHandler(object sender, TouchEventArgs touchEvent)
        {
            CustomerCareRateParameters ccrp = new CustomerCareRateParameters();
            ccrp.ticketId = _param.ticket.TicketID.ToString();
            ccrp.ticketMask = _param.ticket.TicketMask;
            ccrp.rating = this.list_tierFilter.Tier;
            ccrp.problemType = _param.ticket.Type == null ? "functionality" : _param.ticket.Type;
            ccrp.comment = "";
            (RootManager.Instance.Profile.GameObject.FindComponent(x => x is CustomerCareComponent) as CustomerCareComponent).RateCustomerCareService(ccrp.ticketId, ccrp.rating);
        }

        private void IncreaseStarHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.Close();
        }

        public override void OnBackKeyPress()
        {
            base.OnBackKeyPress();
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }
    }
}
