/*
 * Models a player inbox message with its localized title, subtitle and body, sender, category,
 * read and claim state, creation, expiry and deletion dates, and rewards. The file also holds two
 * event-argument classes that carry a sender or fed id and a message body. Localized text is kept
 * in nested LocInfo objects, each with a message name, a body loc id and optional parameters. The
 * full constructor builds new LocInfo objects from its arguments and sets the expiry from the
 * local clock. Claim state is one ClaimResult value, and IsClaimed reads and writes it as a
 * boolean.
 */
using Ixtarex.Engine.UI.Diagnostics;
using Newtonsoft.Json;
using Ixtarex.Collections;
using System.Collections.Generic;
using System;
using Ixtarex.Engine;

namespace Game
{

	public class InboxMessage : PropertyChanger
	{
		// Constructor
		public InboxMessage() { }

		/// <summary>
		/// expiration counts days from DateTime.Now in local time and is 99 by default, so a
		/// message built with the defaults expires 99 days after it is made; CreationDate is not
		/// set here and keeps default(DateTime).
		/// </summary>
		public InboxMessage(Category messageCategory, LocInfo title, LocInfo subtitle, LocInfo message, string from, int expiration = 99)
		{
			MessageCategory = messageCategory;
			TitleLocInfo = new LocInfo(title);
			SubtitleLocInfo = new LocInfo(subtitle);
			MessageLocInfo = new LocInfo(message);
			From = from;
			ExpirationDate = DateTime.Now.AddDays(expiration);
		}

		// Rewards message constructor
		public InboxMessage(InboxMessage message, LocInfo msg, string from)
		{

		}

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public Category MessageCategory
		{
			get { return messageCategory; }
			set { messageCategory = value; }
		}

		public string Title
		{
			set { title = value; }
		}

		public string Subtitle
		{
			set { subTitle = value; }
		}

		public string Message
		{
			set { message = value; }
		}

		public string From
		{ 
			set { from = value; }
		}

		public string IapContentId
		{ 
			set { iapContentId = value; }
		}

		public string IapTransactionId
		{ 
			set { iapTransactionId = value; }
		}

		public ClaimResult Status
		{ 
			set { status = value; }
		}
		 public bool IsRead
		{ 
			get { return isRead; } 
			set { isRead = value; }
		}

		public bool IsClaimable
		{ 
			get { return isClaimable; }
			set { isClaimable = value; }
		}

		/// <summary>
		/// The message's rewards were claimed (its Status is Claimed).
		/// </summary>
		public bool IsClaimed
		{
			get { return status == ClaimResult.Claimed; }
			// Writing true stores Claimed and writing false stores None, which replaces any other
			// status such as Deleted; reading gives true only for Claimed.
			set { status = value ? ClaimResult.Claimed : ClaimResult.None; }
		}

		public DateTime CreationDate
		{ 
			get { return creationDate; } 
			set { creationDate = value; }
		}


		public DateTime ExpirationDate
		{ 
			get { return expirationDate; } 
			set { expirationDate = value; }
		}

		public DateTime DeletionDate
		{ 
			set { deletionDate = value; }
		}

		public List<LevelRewardData> Rewards
		{ 
			get { return rewards; } 
			set { rewards = value; }
		}

		public LocInfo TitleLocInfo;
		public LocInfo MessageLocInfo;
		public LocInfo SubtitleLocInfo;
		private string id;
		private Category messageCategory;
		private string title;
		private string subTitle;
		private string message;
		private string from;
		private string iapContentId;
		private string iapTransactionId;
		private ClaimResult status;
		private bool isRead;
		protected bool isClaimable;
		private DateTime creationDate;
		private DateTime expirationDate;
		private DateTime deletionDate;
		private List<LevelRewardData> rewards;

		public enum MessageType
		{
			PrivateInvitationRequest,
			GWDefenseReward,
			BoostReward
		}

		public enum Category
		{
			Inbox,
			SystemNotification,
			SystemRestart,

			/// <summary>
			/// Count comes after the real categories, so its value equals their number, 3.
			/// </summary>
			Count
		}

		public enum Sender
		{
			Ixtarex,
			CustomerCare,
			DailyGift,
			PointCut,
			Shop,
			DailyLogin,
			EndArenaSeasonEvent,
			EndMobaSeasonEvent,
			SpendingEventMilestone,
			Coop,
			Guildwar,
			Recruit,
			Twitch
		}

		/// <summary>
		/// Success is the first member and so the default value, which means a message from the
		/// parameterless constructor starts with Success, not None.
		/// </summary>
		public enum ClaimResult
		{
			Success,
			None,
			Unclaimable,
			Claimed,
			Deleted,
			Invalid
		}

		public class LocInfo
		{
			public class LocPart
			{
				public LocPart() {}

				public LocPart(params object[] parts)
				{
				}

				public string LocJson;
			}
			public List<LocPart> Locs;

			/// <summary>
			/// Loc ids of the message's title and body, and the parameters of its text.
			/// </summary>
			public string MessageName { get; set; }

			public string MessageBody { get; set; }

			public object[] LocParams { get; set; }

			public LocInfo() {}
			/// <summary>
			/// Copies the strings and the LocParams reference, so both objects share one parameter
			/// array; a null argument throws because its properties are read.
			/// </summary>
			public LocInfo(LocInfo locInfo) { MessageName = locInfo.MessageName; MessageBody = locInfo.MessageBody; LocParams = locInfo.LocParams; }
			public LocInfo(string locId) { MessageBody = locId; }
			public LocInfo(string locId, object[] locParams) { MessageBody = locId; LocParams = locParams; }
			/// <summary>
			/// The dictionary becomes the only element of LocParams; a null dictionary leaves
			/// LocParams null rather than an array holding null.
			/// </summary>
			public LocInfo(string locId, Dictionary<string, object> locParams) { MessageBody = locId; LocParams = locParams == null ? null : new object[] { locParams }; }
		}

		[Debug("Test")]
		public static void DbgLoc()
		{
		}
	} // class InboxMessage

	public class HermesMessageReceivedEventArgs : EventArgs
	{
		public string From
		{
			set { from = value; }
		}

		public string FedId
		{
			set { fedId = value; }
		}

		private string from;
		private string fedId;
	}

	public class MessageContentForIAPRefundArgs : EventArgs
	{
		public string FedId
		{
			set { fedId = value; }
		}

		public string MessageBody
		{
			set { messageBody = value; }
		}

		private string fedId;
		private string messageBody;
	}
} // namespace Game
