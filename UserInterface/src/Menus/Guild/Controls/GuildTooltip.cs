/*
 * Shows a pop-up of actions for one guild member and turns taps on its buttons into friend,
 * promote, demote or kick requests. The buttons and member data arrive through the fast-access
 * setters, which attach the touch handlers. Every action except viewing a profile first opens a
 * ConfirmationController on the stage, and only its confirm callback shows a loader and sends the
 * request. Show listens for touches anywhere on the stage so that a touch outside the tooltip
 * hides it, and it schedules a delayed call that disposes the tooltip; Destroy undoes both.
 * Successful clan operations hide the tooltip and raise GuildRefresh.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Controls;
using ClanComponent = Ixtarex.Engine.ClanComponent;
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Social;
using UserInterface.Managers;

namespace UserInterface.Menus.Guild.Controls {
	using Debug = Ixtarex.Logs.DebugLogger;
	[Aspect]
	internal class GuildTooltip : ContainerBase, IFastAccess {
		public delegate void GuildRefreshDelegate(object sender, EventArgs args);


		/// <summary>
		/// Raised only after a promote, demote or kick reports Success, and after Hide has run, so
		/// a listener can reload the member list.
		/// </summary>
		public event GuildRefreshDelegate GuildRefresh;

		private Dictionary<string, object> _playerData;

        #region FAST ACCESSES

        public bool AutoSize {
            get;
            internal set;
        }

        public  bool AutoDispose {
            get;
            private set;
        }

        public string PlayerName {
            get;
            set;
        }

        public string PlayerFedid {
            get;
            set;
        }

        public ClanHierarchy Rank {
            get;
            set;
        }

        /// <summary>
        /// Write-only: the promote, demote, kick and add-friend handlers read the "PlayerData"
        /// entry and cast it to PlayerData. If that key is absent, the Dictionary indexer throws
        /// KeyNotFoundException, so the entry must be set before those buttons are tapped.
        /// </summary>
        public Dictionary<string, object> PlayerData {
            set { _playerData = value; }
        }

        /// <summary>
        /// Each button setter only subscribes the matching handler to TOUCH_END and ignores null.
        /// Nothing in this class removes these listeners.
        /// </summary>
        public SimpleButton ViewProfileButton {
            set {
                if (value != null) value.AddEventListener(EventType.TOUCH_END, OnViewProfileTouchEndHandler);
            }
        }

        public SimpleButton AddFriendButton {
            set {
                if (value != null) value.AddEventListener(EventType.TOUCH_END, OnAddFriendTouchEndHandler);
            }
        }

        public SimpleButton PromoteButton {
            set {
                if (value != null) value.AddEventListener(EventType.TOUCH_END, OnPromoteTouchEndHandler);
            }
        }

        public SimpleButton DemoteButton {
            set {
                if (value != null) value.AddEventListener(EventType.TOUCH_END, OnDemoteTouchEndHandler);
            }
        }

        public SimpleButton KickButton {
            set {
                if (value != null) value.AddEventListener(EventType.TOUCH_END, OnKickTouchEndHandler);
            }
        }

        public GameClanComponent GuildComponent {
            get;
            set;
        }

        #endregion FAST ACCESSES

		/// <summary>
		/// Holds the delayed call started in Show, so that Destroy can kill it if the tooltip goes
		/// away first.
		/// </summary>
		private Tween tween_delayCall;

		/// <summary>
		/// The stage Show listens on: the tooltip is off it by the time Destroy runs.
		/// </summary>
		private Stage listenedStage;

		public GuildTooltip(bool autoDispose = false) : base()
		{
			_uiType = (int)UIActions.Ignore;
			AutoDispose = autoDispose;
		}

		public override void Show()
		{
			// Registered with the flag true; removal in Destroy passes the same flag so that it
			// matches this registration.
			Stage.AddEventListener(EventType.TOUCH_BEGIN, StageTouchBeginHandler,true);
			listenedStage = Stage;
			// After 0.4 seconds removeToolTip runs and disposes the tooltip.
			tween_delayCall = Tween.DelayedCall(0.4f, removeToolTip, null);
		}

		protected override void Destroy()
		{
			// The null-conditional call lets Destroy run for a tooltip whose Show was never
			// called.
			listenedStage?.RemoveEventListener(EventType.TOUCH_BEGIN, StageTouchBeginHandler,true);

			if (tween_delayCall != null) tween_delayCall.Kill();
			base.Destroy();
		}
        private void removeToolTip(object param)
        {
            try
            {
                // Detaches from OnLoad before disposing. Any exception is logged with the message
                // and not rethrown, so the delayed call never throws out of the tween.
                OnLoad -= removeToolTip;
                Dispose();
            }
            catch (Exception e)
            {
                Debug.LogError("GuildTooltip / Remove: " + e.Message);
            }
        }

		private void FriendRequestConfirm(object sender, PopUpAnswer args)
		{
			int action = (int)args.Action;
			// Only an action value of 0 sends the request; any other answer closes the popup with
			// no request.
			if (action == 0)
			{
				ControllerHelper.ShowLoader("Please Wait");
				((SocialBridge)Root.BridgesByType[typeof(SocialBridge)]).SendFriendRequest(PlayerFedid, FriendRequestCallback, "Guild");
			}
		}

		/// <summary>
		/// The loader is cleared on every response, but the tooltip hides only on success and stays
		/// open after a failure.
		/// </summary>
		private void FriendRequestCallback(GameSocialComponent.SocialRequestResponse obj)
        {
	        ControllerHelper.ShowLoader(false);
            if(obj.IsSuccess)
            {
	            Hide();
            }
        }
		/// <summary>
		/// Promote, demote and kick share this pattern: clear the loader, then on Success hide and
		/// raise GuildRefresh.
		/// </summary>
		private void PromoteCallBack(ClanOperationRequestResponse obj)
		{
			ControllerHelper.ShowLoader(false);
			if (obj.Result == ClanOperationResult.Success)
			{
				Hide();
				if (GuildRefresh != null) {
					GuildRefresh(this, EventArgs.Empty);
				}
			}
		}
		
		private void DemoteCallBack(ClanOperationRequestResponse obj)
		{
			ControllerHelper.ShowLoader(false);
			if (obj.Result == ClanOperationResult.Success)
			{
				Hide();
				if (GuildRefresh != null) {
					GuildRefresh(this, EventArgs.Empty);
				}
			}
		}
		
		private void KickCallBack(ClanOperationRequestResponse obj)
		{
			ControllerHelper.ShowLoader(false);
			if (obj.Result == ClanOperationResult.Success)
			{
				Hide();
				if (GuildRefresh != null) {
					GuildRefresh(this, EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Walks up the Parent chain from the touched object. If it reaches this tooltip, the touch
		/// was inside (for example on one of its own buttons) and nothing happens. Any other
		/// target, or a null event, hides it.
		/// </summary>
		private void StageTouchBeginHandler(object sender = null, TouchEventArgs touchEvent = null)
		{
			if (touchEvent != null) {
				var tg = touchEvent.Target;
				while (tg != null) {
					if (tg == this) return;
					tg = ((DisplayObject)tg).Parent;
				}
			}
			Hide();
		}

		public override void Hide()
		{
            // Clearing PlayerFedid means any later request built from it uses an empty id until
            // the property is set again, as OnAddFriendTouchEndHandler does.
            PlayerFedid = "";
			base.Hide();
		}

		private void OnKickTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var confirmation = new ConfirmationController(LocalizationManager.GetString("GUILD_PLAYER_MIGHT_LEAVE_WARNING"),
				KickConfirm);
			Stage.AddChild(confirmation);
		}
		
		private void KickConfirm(object sender, PopUpAnswer args)
		{
			int action = (int)args.Action;
			if (action == 0)
			{
				ControllerHelper.ShowLoader("Please wait...");
				// Only the KickMember call below uses a value here; the member is picked by
				// comparing each member's FedId.ToString() with PlayerFedid.
				var playerForRemove = (PlayerData)_playerData["PlayerData"];
				var ID = playerForRemove.clan_id;
				GuildComponent.KickMember(GuildComponent.Members.Find(member => member.FedId.ToString() == PlayerFedid), KickCallBack);
			}
		}

		private void OnDemoteTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var playerData = (PlayerData)_playerData["PlayerData"];
			ControllerHelper.ShowLoader("GUILD_DEMOTE_MEMBER_ACTION_FAIL");
			string content = string.Format(LocalizationManager.GetString("GUILD_DOWNGRADE_DESCRIPTION"), playerData.alias);
			var confirmation = new ConfirmationController(content, DemoteConfirm);
			Stage.AddChild(confirmation);
		}
		
		private void DemoteConfirm(object sender, PopUpAnswer args)
		{
			int action = (int)args.Action;
			if (action == 0)
			{
				ControllerHelper.ShowLoader("GUILD_DEMOTE_MEMBER_ACTION_PROCEED");
				var playerData = (PlayerData)_playerData["PlayerData"];
				var ID = playerData.clan_id;
				// Demote and promote pass PlayerFedid directly, where kick passes the matching
				// member object.
				GuildComponent.DemoteMember(PlayerFedid, DemoteCallBack);
			}
		}

		private void OnPromoteTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var playerData = (PlayerData)_playerData["PlayerData"];
			var content = string.Format(LocalizationManager.GetString("GUILD_UPGRADE_DESCRIPTION"), playerData.alias);
			ControllerHelper.ShowLoader("GUILD_PROMOTE_MEMBER_ACTION_FAIL");
			var confirmation = new ConfirmationController(content, PromoteConfirm);
			Stage.AddChild(confirmation);
		}
		
		private void PromoteConfirm(object sender, PopUpAnswer args)
		{
			int action = (int)args.Action;
			if (action == 0)
			{
				ControllerHelper.ShowLoader("GUILD_PROMOTE_MEMBER_ACTION_PROCEED");
				var playerData = (PlayerData)_playerData["PlayerData"];
				var ID = playerData.clan_id;
				GuildComponent.PromoteMember(PlayerFedid, PromoteCallBack);
			}
		}

		private void OnAddFriendTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var playerData = (PlayerData)_playerData["PlayerData"];
			string message = string.Format(LocalizationManager.GetString("GUILD_ADD_FRIEND_DESC"),
				playerData.alias);
			// Copies the fedid from the player data so that FriendRequestConfirm sends the request
			// to this player.
			PlayerFedid = playerData.fedid;
			Stage.AddChild(new ConfirmationController(
				message, FriendRequestConfirm));
		}

		/// <summary>
		/// Uses PlayerFedid as it stands, so the profile opened depends on the value set through
		/// fast access or by the add-friend handler.
		/// </summary>
		private void OnViewProfileTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Opens the profile of the member keyed by PlayerFedid over the screen.
			PlayerProfileBridge.Instance.ShowPlayerProfile(PlayerFedid);
		}

        #region FAST ACCESS

        /// <summary>
        /// Routes a token to the matching property setter. Each case casts value, so a value of the
        /// wrong type throws InvalidCastException. An unknown token goes to MemberAccessError, and
        /// level is not read.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) {
        	switch (token) {
        		case -1707608311:
        			AutoSize = (bool)value;
        			break;
        		case -744424614:
        			AutoDispose = (bool)value;
        			break;
        		case 318379250:
        			PlayerName = (string)value;
        			break;
        		case -1193751581:
        			PlayerFedid = (string)value;
        			break;
        		case -93259016:
        			Rank = (ClanHierarchy)value;
        			break;
        		case -2146375795:
        			PlayerData = (Dictionary<string, object>)value;
        			break;
        		case -411327285:
        			ViewProfileButton = (SimpleButton)value;
        			break;
        		case -1700992800:
        			AddFriendButton = (SimpleButton)value;
        			break;
        		case -1051242066:
        			PromoteButton = (SimpleButton)value;
        			break;
        		case 234790076:
        			DemoteButton = (SimpleButton)value;
        			break;
        		case 44831861:
        			KickButton = (SimpleButton)value;
        			break;
        		case -883154796:
        			GuildComponent = (GameClanComponent)value;
        			break;
        		default:
        			this.MemberAccessError(token);
        			break;
        	}
        }

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		#endregion FAST ACCESS
	}
}
