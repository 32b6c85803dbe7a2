/*
 * Keeps the inbox screen's view objects in step with InboxComponent: one MessageVO list per
 * category, indexed by the category's number, plus allMessages holding all of them. Claims,
 * claim-all, read marking and removal of read mail go to the component or are applied to its
 * messages, and the matching view objects then get the same flags. Init has to run first, because
 * the other methods read the lists it creates. RefreshMessages rebuilds those lists from the
 * component's categories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.Inbox.VO;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls;
using UserInterface.Managers;

namespace UserInterface.Bridges.Inbox
{
	internal class InboxBridge : Bridge
	{
		/// <summary>
		/// The bridge the UI root registered for this type.
		/// </summary>
		public static InboxBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(InboxBridge)) as InboxBridge; } }

		public void Init()
		{
			this.messages = new List<List<MessageVO>>();
			// Five lists, one for each category index 0 to 4; RemoveAllReadMessages walks the same
			// count.
			for (int i = 0; i < 5; i++)
			{
				this.messages.Add(new List<MessageVO>());
			}
			this.allMessages = new List<MessageVO>();
			this.BuildFakeMessageItems();
		}

		public void Claim(string messageId, Action<ClaimInboxMessageResponse> onClaimInboxMessageHandler)
		{
			// The category is read before the request and captured, so the callback finds the
			// message, and picks the view list, by that same index.
			int categoryIndex = (int)InboxComponent.Instance.GetMessageCategoryById(messageId);
			InboxComponent.Instance.ClaimMessageWithCategory(messageId, (InboxMessage.Category)categoryIndex, delegate(ClaimInboxMessageResponse response)
			{
				InboxMessage message = InboxComponent.Instance.GetMessageByIdAndCategory(messageId, (InboxMessage.Category)categoryIndex);
				// Local claimed flags are set on SUCCESS when the message still exists. The handler
				// is called only on SUCCESS.
				if (message != null && response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
				{
					message.IsClaimed = true;
					// A claimed message with no view object in that category changes only the
					// model.
					MessageVO messageVO = this.messages[categoryIndex].Find((MessageVO x) => x.Id == message.Id);
					if (messageVO != null)
					{
						messageVO.IsClaimed = true;
					}
				}
				if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
				{
					if (onClaimInboxMessageHandler != null)
					{
						onClaimInboxMessageHandler(response);
					}
				}
			});
		}

		public void Read(string messageId)
		{
			InboxMessage message = InboxComponent.Instance.GetMessageById(messageId);
			// Unknown ids are ignored.
			if (message == null)
			{
				return;
			}
			MessageVO messageVO = this.allMessages.Find((MessageVO x) => x.Id == message.Id);
			// Without a view object only the model is marked, with no counter sync and no
			// analytics.
			if (messageVO == null)
			{
				message.IsRead = true;
				return;
			}
			// An already-read message changes nothing, so the counter sync and the openedMail
			// event happen once per message. The mailType is the subtitle, or "Mail" when the
			// subtitle is null.
			if (!message.IsRead)
			{
				message.IsRead = true;
				NotificationsManager.Instance.SyncNotificationCounter(NotificationType.UNREAD_MAIL, message.Id);
				NotificationsManager.Instance.GetNotificationCategory(NotificationType.BASE);
				messageVO.IsRead = true;
				Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent("openedMail", new Dictionary<string, object> { { "messageID", messageId }, { "trigger", "Manual" }, { "mailType", (messageVO.SubTitle != null) ? messageVO.SubTitle : "Mail" } });
			}
		}

		public void ClaimAll(Action<ClaimAllInboxMessagesResponse> onClaimAllInboxMessagesHandler)
		{
			InboxComponent.Instance.ClaimAllMessages(delegate(ClaimAllInboxMessagesResponse response)
			{
				if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
				{
					if (response.categoryList != null)
					{
						for (int i = 0; i < response.categoryList.Count; i++)
						{
							// Index i of categoryList is taken as category i. A category counts
							// only when its ClaimedMessages string is non-empty and not "0", and
							// every message then in that category is marked claimed.
							if (response.categoryList[i] == null || string.IsNullOrEmpty(response.categoryList[i].ClaimedMessages) || response.categoryList[i].ClaimedMessages == "0")
							{
								continue;
							}
							foreach (string messageId in InboxComponent.Instance.GetMessageIdsWithcategory((InboxMessage.Category)i))
							{
								InboxMessage message = InboxComponent.Instance.GetMessageByIdAndCategory(messageId, (InboxMessage.Category)i);
								if (message != null)
								{
									message.IsClaimed = true;
									MessageVO messageVO = this.messages[i].Find((MessageVO x) => x.Id == message.Id);
									if (messageVO != null)
									{
										messageVO.IsClaimed = true;
									}
								}
							}
						}
					}
					// The handler runs only on success.
					if (onClaimAllInboxMessagesHandler != null)
					{
						onClaimAllInboxMessagesHandler(response);
					}
				}
			});
		}

		public void SetAllMessageRead()
		{
			InboxComponent instance = InboxComponent.Instance;
			// Toggle index 0 means every category, and any other value limits the marking to that
			// category. With 2, only category 2's messages are marked read and the counter is
			// synced with "ALL" once. With 0, it is synced for each category that returns a list.
			int toggleCategoryIndex = PreferenceManager.GetInt("INBOX_TOGGLE_INDEX");
			if (this.messages == null || this.messages[toggleCategoryIndex] == null || instance == null)
			{
				return;
			}
			foreach (InboxMessage.Category category in (InboxMessage.Category[])Enum.GetValues(typeof(InboxMessage.Category)))
			{
				List<InboxMessage> messageList = instance.GetCategory(category);
				if (messageList != null)
				{
					foreach (InboxMessage inboxMessage in messageList)
					{
						if (toggleCategoryIndex == 0 || (int)category == toggleCategoryIndex)
						{
							// View objects are looked up in the list of the message's category.
							MessageVO msg = (from x in this.messages[(int)category]
							where x.Id == inboxMessage.Id
							select x).FirstOrDefault<MessageVO>();
							inboxMessage.IsRead = true;
							if (msg != null)
							{
								msg.IsRead = true;
							}
						}
					}
					if (toggleCategoryIndex == 0 || (int)category == toggleCategoryIndex)
					{
						NotificationsManager.Instance.SyncNotificationCounter(NotificationType.UNREAD_MAIL, "ALL");
					}
				}
				NotificationsManager.Instance.GetNotificationCategory(NotificationType.BASE);
			}
		}

		public void RemoveAllReadMessages(Action<RemoveAllReadMessagesResponse> callback)
		{
			// With no callback, the request is never sent.
			if (callback != null)
			{
				InboxComponent.Instance.RemoveAllReadMessages(delegate(RemoveAllReadMessagesResponse response)
				{
					if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
					{
						int i = 0;
						int inboxCategoriesCount = 5;
						while (i < inboxCategoriesCount)
						{
							List<InboxMessage> messageList = InboxComponent.Instance.GetCategory((InboxMessage.Category)i);
							// First, read view objects whose id is still in the component's
							// category are removed from allMessages. Then every read view object
							// is removed from the category list, whether or not its id was found
							// there.
							foreach (MessageVO item in this.messages[i])
							{
								if (messageList != null)
								{
									foreach (InboxMessage message in messageList)
									{
										if (item.IsRead && item.Id == message.Id)
										{
											this.allMessages.Remove(item);
											break;
										}
									}
								}
							}
							List<MessageVO> messageVoList = (from x in this.messages[i]
							where x.IsRead
							select x).ToList<MessageVO>();
							foreach (MessageVO msgRemove in messageVoList)
							{
								this.messages[i].Remove(msgRemove);
							}
							i++;
						}
					}
					// The callback gets every response, failed ones included.
					callback(response);
				});
			}
		}

		/// <summary>
		/// Builds the view objects again from the player's inbox, in step with InboxComponent: one
		/// list a category, and all of them together.
		/// </summary>
		public void RefreshMessages()
		{
			this.allMessages.Clear();
			for (int i = 0; i < this.messages.Count; i++)
			{
				this.messages[i].Clear();
				foreach (InboxMessage message in InboxComponent.Instance.GetCategory((InboxMessage.Category)i))
				{
					// The read and claimed flags are copied from the model.
					MessageVO messageVO = new MessageVO(message, InventoryBridge.Instance) { IsRead = message.IsRead, IsClaimed = message.IsClaimed };
					this.messages[i].Add(messageVO);
					this.allMessages.Add(messageVO);
				}
			}
		}

		private void BuildFakeMessageItems()
		{
		}

		public List<List<MessageVO>> messages { get; private set; }

		public List<MessageVO> allMessages { get; private set; }
	}
}
