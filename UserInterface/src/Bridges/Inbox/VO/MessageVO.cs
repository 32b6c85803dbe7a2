/*
 * Builds the inbox view of one message: localized texts, a portrait path, a formatted date and its
 * rewards, plus read and claimed flags that InboxBridge sets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Inbox.VO
{
	public class MessageVO : VariableObject
	{
		public MessageVO(InboxMessage msg, InventoryBridge inventoryBridge)
		{
			this.Id = msg.Id;
			// Each text is looked up under "eInboxMessage_" + Id + a suffix, so id "42" gives
			// "eInboxMessage_42_Title".
			this.Title = LocalizationManager.GetString("eInboxMessage_" + this.Id + "_Title");
			this.SubTitle = LocalizationManager.GetString("eInboxMessage_" + this.Id + "_SubTitle");
			this.Body = LocalizationManager.GetString("eInboxMessage_" + this.Id + "_Body");
			this.Sender = LocalizationManager.GetString("eInboxMessage_" + this.Id + "_Sender");
			// The id fills both slots: id "42" gives
			// "UserInterface/Portraits/PlayerExpressions/42.asset:42_Icon".
			this.SenderPortrait = string.Format("UserInterface/Portraits/PlayerExpressions/{0}.asset:{0}_Icon", this.Id);
			// Shaped as the short day, then the long date, then "@" and the short time.
			this.DateOfMessage = string.Format("{0} {1} @ {2}", new object[]
			{
				msg.CreationDate.ToShortDayString(),
				msg.CreationDate.ToLongDateString(),
				msg.CreationDate.ToShortTimeString()
			});
			this.CreatedDate = msg.CreationDate;
			this.ExpirationOfMessage = msg.ExpirationDate;
			this.Rewards = new List<RewardVO>();
			foreach (LevelRewardData rewardItem in msg.Rewards)
			{
				RewardVO rewardVO = inventoryBridge.BuildRewardVO(rewardItem);
				// Rewards whose amount is 0 are dropped, so HasUnclaimedRewards counts only
				// rewards that have an amount.
				if (rewardVO.Amount != 0)
				{
					this.Rewards.Add(rewardVO);
				}
			}
		}

		public string Id { get; set; }

		public string Title { get; set; }

		public string SubTitle { get; set; }

		public string Body { get; set; }

		public string Sender { get; set; }

		public string SenderPortrait { get; set; }

		public string DateOfMessage { get; set; }

		public DateTime CreatedDate { get; set; }

		public DateTime ExpirationOfMessage { get; set; }

		/// <summary>
		/// Whether the message's time to claim is over (by the server's time).
		/// </summary>
		public bool IsExpired
		{
			// The <= makes a message count as expired at its exact expiration instant.
			get { return this.ExpirationOfMessage <= Ixtarex.Engine.GameApplication.Instance.ServerTime; }
		}

		/// <summary>
		/// Whether the message still holds rewards to claim.
		/// </summary>
		public bool HasUnclaimedRewards
		{
			get { return !this.IsClaimed && this.Rewards.Count != 0; }
		}

		/// <summary>
		/// Unread until opened; once read, Empty when nothing is left to claim.
		/// </summary>
		public MessageStatus Status
		{
			// A read message with rewards left gives Read. A read message that has been claimed,
			// or that has no rewards at all, gives Empty.
			get { return !this.IsRead ? MessageStatus.Unread : (this.HasUnclaimedRewards ? MessageStatus.Read : MessageStatus.Empty); }
		}

		public bool HasLink;

		public bool IsRead;

		public bool IsClaimed;

		public List<RewardVO> Rewards { get; set; }
	}
}
