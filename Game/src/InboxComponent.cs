using Ixtarex;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// Registered under the "Meta/Inbox" path and flagged to stay in headless mode.
	/// </summary>
	[Ixtarex.Engine.ComponentAttribute("Meta/Inbox", false), Ixtarex.Engine.KeepInHeadlessMode(true)]
	public class InboxComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// The inbox of the running meta; set while the component exists.
		/// </summary>
		public static InboxComponent Instance { get; private set; }

		public event EventHandler<HermesMessageReceivedEventArgs> HermesMessageReceived;

		/// <summary>
		/// Invitation payloads arrive as raw JObject, so each subscriber reads the keys it needs
		/// and must cope with absent ones.
		/// </summary>
		public event EventHandler<JObject> GroupPlayInvitationReceived;

		public event EventHandler<JObject> GroupPlayInvitationAnswerReceived;

		public event EventHandler<JObject> MultipleConnectionDetected;

		/// <summary>
		/// Claims the attachments of the player's inbox message of that id: each of its rewards is given to the
		/// player and the message is claimed (no longer claimable); the callback fails for a message that is
		/// unknown or has nothing left to claim.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClaimRewardsForMessage(string messageId, Action<UserInterfaceRequestResponse> callback = null)
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			InboxMessage message = profile == null ? null : profile.GetInboxMessage(messageId);
			if (message == null || !message.IsClaimable)
			{
				callback?.Invoke(new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "Inbox message " + messageId + " has nothing to claim" });
				return;
			}
			foreach (LevelRewardData reward in message.Rewards ?? new List<LevelRewardData>())
				reward.Give(profile, msg: message);
			message.IsClaimable = false;
			message.Status = InboxMessage.ClaimResult.Claimed;
			callback?.Invoke(new UserInterfaceRequestResponse());
		}

		/// <summary>
		/// The player's inbox message of that id; null when there is none.
		/// </summary>
		public InboxMessage GetMessageById(string messageId)
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			return profile == null ? null : profile.GetInboxMessage(messageId);
		}

		/// <summary>
		/// The category of the player's inbox message of that id.
		/// </summary>
		public InboxMessage.Category GetMessageCategoryById(string messageId)
		{
			return GetMessageById(messageId).MessageCategory;
		}

		/// <summary>
		/// The player's inbox messages of that category, in the order they came.
		/// </summary>
		public List<InboxMessage> GetCategory(InboxMessage.Category category)
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			return profile == null ? null : profile.InboxMessages.FindAll(message => message.MessageCategory == category);
		}

		/// <summary>
		/// The player's inbox message of that id in that category; null when there is none.
		/// </summary>
		public InboxMessage GetMessageByIdAndCategory(string messageId, InboxMessage.Category category)
		{
			List<InboxMessage> messages = GetCategory(category);
			return messages == null ? null : messages.Find(message => message.Id == messageId);
		}

		/// <summary>
		/// The ids of the player's inbox messages of that category.
		/// </summary>
		public List<string> GetMessageIdsWithcategory(InboxMessage.Category category)
		{
			List<InboxMessage> messages = GetCategory(category);
			return messages == null ? new List<string>() : messages.ConvertAll(message => message.Id);
		}

		/// <summary>
		/// Claims the message of that id in that category (see ClaimRewardsForMessage); the response carries
		/// the rewards it gave.
		/// </summary>
		public void ClaimMessageWithCategory(string messageId, InboxMessage.Category category, Action<ClaimInboxMessageResponse> callback)
		{
			InboxMessage message = GetMessageByIdAndCategory(messageId, category);
			ClaimRewardsForMessage(messageId, response => callback?.Invoke(new ClaimInboxMessageResponse
			{
				Status = response.Status,
				ErrorMessage = response.ErrorMessage,
				SubStatus = response.Status == UserInterfaceRequestResponse.RequestStatus.Success ? InboxMessage.ClaimResult.Claimed : InboxMessage.ClaimResult.Unclaimable,
				Rewards = message == null ? null : message.Rewards
			}));
		}

		/// <summary>
		/// Claims every claimable message of the player's inbox; the response counts the claims of each
		/// category (entry i for the category of value i) and carries all the rewards given.
		/// </summary>
		public void ClaimAllMessages(Action<ClaimAllInboxMessagesResponse> callback)
		{
			ClaimAllInboxMessagesResponse allResponse = new ClaimAllInboxMessagesResponse
			{
				Rewards = new List<LevelRewardData>(),
				categoryList = new List<ClaimAllInboxMessagesResponse.CategoryClaim>()
			};
			for (InboxMessage.Category category = 0; category < InboxMessage.Category.Count; category++)
			{
				int claimed = 0;
				foreach (InboxMessage message in GetCategory(category) ?? new List<InboxMessage>())
				{
					if (!message.IsClaimable)
						continue;
					ClaimRewardsForMessage(message.Id, response =>
					{
						if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
						{
							claimed++;
							allResponse.Rewards.AddRange(message.Rewards ?? new List<LevelRewardData>());
						}
					});
				}
				allResponse.categoryList.Add(new ClaimAllInboxMessagesResponse.CategoryClaim { ClaimedMessages = claimed.ToString() });
			}
			callback?.Invoke(allResponse);
		}

		/// <summary>
		/// Takes every read message out of the player's inbox.
		/// </summary>
		public void RemoveAllReadMessages(Action<RemoveAllReadMessagesResponse> callback)
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			if (profile != null)
				profile.InboxMessages.RemoveAll(message => message.IsRead);
			callback?.Invoke(new RemoveAllReadMessagesResponse
			{
				Status = profile == null ? UserInterfaceRequestResponse.RequestStatus.Failure : UserInterfaceRequestResponse.RequestStatus.Success
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void FormatMessageTexts(ref string title, ref string subtitle, ref string msg)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InboxMessage_MessageReceived(object sender, IEnumerable<Messaging.MessageData> messagesList)
		{
			// A group play invitation or answer is the message named as the event it raises; its data is the invite's.
			foreach (Messaging.MessageData message in messagesList)
			{
				JObject messageData = new JObject { { "from", new JObject { { "fedId", message.From } } }, { "template", message.Message }, { "date", message.CreationDate }, { "data", message.AdditionalData } };
				if (message.Message == nameof(GroupPlayInvitationReceived))
					GroupPlayInvitationReceived?.Invoke(this, messageData);
				else if (message.Message == nameof(GroupPlayInvitationAnswerReceived))
					GroupPlayInvitationAnswerReceived?.Invoke(this, messageData);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InboxComponent()
		{
		}

		/// <summary>
		/// The inbox that was the running meta's before this one; it is again once this one goes.
		/// </summary>
		private InboxComponent replaced;

		protected override void OnCreate()
		{
			replaced = Instance;
			Instance = this;
			base.OnCreate();
		}

		/// <summary>
		/// The inbox reads the messages of the messaging session beside it.
		/// </summary>
		public override void OnStart()
		{
			messaging = GameObject.GetComponent<MessagingSessionComponent>();
			if (messaging != null)
				messaging.MessageReceived += InboxMessage_MessageReceived;
		}

		private MessagingSessionComponent messaging;

		protected override void OnDestroy()
		{
			if (messaging != null)
				messaging.MessageReceived -= InboxMessage_MessageReceived;
			if (Instance == this)
				Instance = replaced;
			base.OnDestroy();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}
