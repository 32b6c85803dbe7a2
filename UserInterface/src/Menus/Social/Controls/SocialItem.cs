/*
 * Shows one social row, a player's name and level, inside a list, and passes taps on to the menu
 * that owns the list. The menu first injects its actions as delegates through write-only
 * properties, then sets ItemVO, which redraws the row. The add button is wired once in the
 * constructor; when tapped, it hands the row's FedID to the injected send-request delegate. The
 * row keeps no result of its own: it calls out, and the menu does the request work and the list
 * refresh.
 */
#define ENABLE_LOGS
#define ENABLE_ERRORS
using System;

using Game;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Social.VO;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.Social.Controls
{
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;
	using Ixtarex.OnlinePlatform;
	using Components;
	using UserInterface.Controls.CommonButtons;
	using UserInterface.Controls.Social;
	using static Ixtarex.OnlinePlatform.SocialApi;
	
	public class SocialItem : Sprite, IFastAccess
	{
		#region Event handling
		public delegate void PendingRequestDelegate (RequestOperation operation, string id);
		public delegate void FriendInteractionDelegate (string id);
		public delegate void GuildInvitationPendingRequestDelegate (RequestOperation operation, SocialRequestObject GuildInfo);
		#endregion

		#region Acccessors
		/// <summary>
		/// A recycled row is reused for another player by setting a new value object; the name and
		/// level texts are rewritten on every set.
		/// </summary>
		public SocialItemVO ItemVO
		{
			set
			{
				_itemVO = value;
				RefreshDisplay();
			}
		}
		
		public bool IsGuild
		{
			set
			{
				_isGuild = value;
			}
		}
		public SocialRequestObject GuildData
		{
			set
			{
				_guildData = value;
			}
		}
		
		public Rectangle BoundsRect { get; private set; }
		
		public PendingRequestDelegate PendingRequestMethod
		{
			set
			{
				_pendingRequestMethod = value;
			}
		}
		
		public FriendInteractionDelegate CancelSentRequestMethod
		{
			set
			{
				_cancelSentRequestMethod = value;
			}
		}
		
		public FriendInteractionDelegate SendRequestMethod
		{
			set
			{
				_sendRequestMethod = value;
			}
		}
		
		public FriendInteractionDelegate GiftMethod
		{
			set
			{
				_giftMethod = value;
			}
		}

		public FriendInteractionDelegate RemoveFriendMethod
		{
			set
			{
				_removeFriendMethod = value;
			}
		}
		
		public FriendInteractionDelegate ShowProfileMethod
		{
			set
			{
				_showProfileMethod = value;
			}
		}

		public GuildInvitationPendingRequestDelegate GuildInvitationMethod
		{
			set
			{
				_guildInvitationMethod = value;
			}
		}

		public bool IsManaging
		{
			set
			{
				_isManaging = value;
			}
		}
		
		/// <summary>
		/// The button must not be null, because its Tapped is assigned without a check. Assigning
		/// with = replaces any tap handler the button already had, so the row's handler is its only
		/// one.
		/// </summary>
		public SimpleButton AssetAddBtn
		{
			set
			{
				value.Tapped = AddBtnTouchEndHandler;
			}
		}
		
		/// <summary>
		/// Unlike AssetAddBtn, a null button is skipped rather than dereferenced.
		/// </summary>
		public SimpleButton AssetAddGuildBtn
		{
			set
			{
				if (value != null)
				{
					value.Tapped = GuildInviteBtnTouchEndHandler;
				}
			}
		}
		#endregion
		
		#region Fields
		
		private SocialItemVO _itemVO;
		private bool _isGuild;
		
		private SocialRequestObject _guildData;

		private PendingRequestDelegate _pendingRequestMethod;
		private FriendInteractionDelegate _cancelSentRequestMethod;
		private FriendInteractionDelegate _sendRequestMethod;
		private FriendInteractionDelegate _giftMethod;
		private FriendInteractionDelegate _removeFriendMethod;
		private FriendInteractionDelegate _showProfileMethod;

		private GuildInvitationPendingRequestDelegate _guildInvitationMethod;
		private bool _isManaging;
		
		#endregion
		
		#region UI
		
		private BitmapBase mc_portrait;
		
		private TextBase tf_userName;
		private TextBase tf_guildAlias;
		private TextBase tf_userLevel;
		private TextBase tf_lastLogin;
		
		private BattleRating mc_battleRating;
		
		private Sprite mc_hitzone;
		private BitmapBase mc_addIcon;
		#endregion

		#region Constructors

		/// <summary>
		/// The add button is wired here, before the menu injects any delegate or ItemVO, so a tap
		/// that lands before both are set reaches a null reference.
		/// </summary>
		public SocialItem()
		{
			// constructor
			// The row's add button, as the symbol's timeline hands it over.
			AssetAddBtn = GetAS3Member<SimpleButton>("btn_add");
		}
		
		#endregion
		
		#region Event Handlers
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddedToStageHandler(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GuildInviteBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GuildInvitationCallBack(ClanOperationRequestResponse obj)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Needs both SendRequestMethod and ItemVO to be set; the Social menu's item-data
			// handler sets them in that order. For a row whose FedID is "abc", a tap calls
			// Social.SendRequest("abc"), which asks the social bridge to send a friend request
			// with an empty string as its last argument.
			_sendRequestMethod(_itemVO.FedID);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GiftBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveFriendConfirm(object sender, PopUpAnswer args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PortraitTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		#endregion
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshDisplay()
		{
			// Throws if ItemVO was set to null, since the setter calls this straight away. Level
			// is turned into text with ToString, so a level of 12 reads "12".
			tf_userName.Text = _itemVO.Name;
			tf_userLevel.Text = _itemVO.Level.ToString();
		}

        #region IFastAccess Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
		    // All tokens reach the default case, so this setter changes nothing on the row.
		    switch(token)
		    {
		    	default:                
		            break;
		    }
		}

        #endregion
	}
}
