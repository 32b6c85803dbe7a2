/*
 * Shows one pending guild request with the player's level, portrait and accept and decline
 * buttons. The owner supplies the request object and three callbacks. A touch on the portrait hit
 * zone, the accept button or the decline button stops the touch event. It then calls the matching
 * callback with the request's m_userId and m_name. Touch handlers are attached in
 * AddedToStageHandler and removed in RemovedFromStageHandler. RefreshDisplay hides the decline
 * button once the request's response is anything other than waiting.
 */
#region

using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;

#endregion

namespace UserInterface.Menus.Guild.Controls
{
    [UI_VarSyncPrimitive]

    partial class GuildRequestItem : Sprite
    {

        #region Delegates

        /// <summary>
        /// Every callback receives the requesting user's id and display name, taken from the
        /// current request object.
        /// </summary>
        public delegate void RequestInteractionDelegate(string id, string name);

        #endregion

        #region Private Delegates

        private RequestInteractionDelegate inviteRejectAction;
        private RequestInteractionDelegate inviteAcceptAction;

        private RequestInteractionDelegate showProfileMethod;

        #endregion

        #region Accessors

        public RequestInteractionDelegate DeclineSentRequestMethod { set { inviteRejectAction = value; } }
        public RequestInteractionDelegate AcceptSentRequestMethod { set { inviteAcceptAction = value; } }
        public RequestInteractionDelegate ShowProfileMethod { set { showProfileMethod = value; } }

        public Rectangle BoundsRect { get; protected set; }
        public GameClanComponent.GameSocialRequestObject RequestData { set { _requestObject = value; } }
        /// <summary>
        /// Assigning a path starts loading it into mc_portrait right away.
        /// </summary>
        public string PlayerPortrait { set { _portrait = value; UpdatePortrait(); } }

        public int Level
        {
            set { tf_playerLevel.Text = value.ToString(); }
        }

        public bool IsSelected { set { mc_backgroundSelected.Visible = value; } }

        #endregion

        #region Member variables

        private string _portrait;

        private GameClanComponent.GameSocialRequestObject _requestObject;

        private int _valueA;

        #endregion

        #region Sub-elements

        [UI_FieldMapping("mc_backgroundSelected")]
        private BitmapBase mc_backgroundSelected = null;

        [UI_FieldMapping("tf_playerName")]
        private TextBase tf_playerName = null;

        [UI_FieldMapping("tf_playerLevel")]
        private TextBase tf_playerLevel = null;

        [UI_FieldMapping("mc_battleRating")]
        private BattleRating mc_battleRating = null;

        [UI_FieldMapping("mc_hitzone")]
        private Sprite mc_hitzone = null;

        [UI_FieldMapping("mc_portrait")]
        private BitmapBase mc_portrait = null;

        [UI_FieldMapping("mc_button_accept")]
        private Sprite mc_button_accept = null;

        [UI_FieldMapping("mc_button_decline")]
        private Sprite mc_button_decline = null;

        #endregion

        #region Initialization

        public GuildRequestItem()
        {
            SetMinimumLoadingLevel(LoadingLevel.AfterRenderingLevel1);
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            // Subscribes the three touch handlers, and RemovedFromStageHandler removes exactly
            // these. Each add must be matched by a removal, or the same handler would run twice
            // per touch.
            mc_hitzone.TouchEnd += PortraitTouchEndHandler;
            mc_button_accept.TouchEnd += AcceptBtnTouchEndHandler;
            mc_button_decline.TouchEnd += DeclineBtnTouchEndHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            mc_hitzone.TouchEnd -= PortraitTouchEndHandler;
            mc_button_accept.TouchEnd -= AcceptBtnTouchEndHandler;
            mc_button_decline.TouchEnd -= DeclineBtnTouchEndHandler;
        }

        #endregion

        #region Public Methods

        public void RefreshDisplay()
        {
            // Decline stays visible when there is no request at all or while m_response is E_WAIT;
            // any other response value hides it. The accept button is not changed here.
            mc_button_decline.Visible = (_requestObject == null || _requestObject.m_response == GameClanComponent.InvitResponse.E_WAIT);
        }

        #endregion

        #region Private Methods

        private void UpdatePortrait()
        {
            mc_portrait.LoadBitmap(_portrait);
        }

        #endregion

        #region Touch Events

        private void PortraitTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Stops the touch from also bubbling up to this row's parents.
            touchEvent.StopPropagation();
            // Nothing happens when either the callback or the request is missing, so a row filled
            // in before its callbacks are set does nothing instead of failing.
            if (showProfileMethod != null && _requestObject != null)
            {
                showProfileMethod(_requestObject.m_userId, _requestObject.m_name);
            }
        }

        private void DeclineBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            touchEvent.StopPropagation();
            // Uses the same guard as the portrait handler; the decline callback is the one set
            // through DeclineSentRequestMethod.
            if (inviteRejectAction != null && _requestObject != null)
            {
                inviteRejectAction(_requestObject.m_userId, _requestObject.m_name);
            }
        }

        private void AcceptBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            touchEvent.StopPropagation();
            // Runs whatever the request's m_response is, since RefreshDisplay hides only the
            // decline button.
            if (inviteAcceptAction != null && _requestObject != null)
            {
                inviteAcceptAction(_requestObject.m_userId, _requestObject.m_name);
            }
        }

        #endregion
    }

}
