/*
 * Handles the player's customer-care tickets through the game portal. The public async void
 * methods resolve the player's id where needed and call private Task methods, which all go through
 * QueryPortal. QueryPortal turns name/value pairs into request parameters and wraps the reply in a
 * CustomerCareResponse that starts as Failure. Create, reply and close refresh the list through
 * GetCustomerCareMessages after a success, and the list is stored through the Tickets setter,
 * which drops nulls and reorders. SetReadStatus re-fetches only after a server checksum matches
 * one recomputed locally. A read-ticket dictionary is kept in preferences as JSON.
 */
namespace Game
{
	using Ixtarex.Engine;
	using Ixtarex.Util;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Aspects;

	public partial class CustomerCareComponent : Component
	{
		public event EventHandler<CustomerCareArgs> CustomerCareDoneEvent;
		/// <summary>
		/// A message of customer care came from the remote service (any component's; the settings' customer-care list listens).
		/// </summary>
		public static event EventHandler<CustomerCareArgs> OnReceivedRemoteMessage;
		public delegate void CustomerCareUnreadEvent(EventArgs args);
		public static string CUSTOMER_CARE_KEY = "CUSTOMER_CARE_SHARED_PREF";
		public class CustomerCareUnreadEventArgs : EventArgs
		{}

		/// <summary>
		/// Loaded lazily by LoadLocalCustomerCareReadTicketList and written back as JSON under the
		/// CustomerCareReadTicketList preference.
		/// </summary>
		private Dictionary<double, int> LocalCustomerCareReadTicketList;
		/// <summary>
		/// Client ids that still need syncing, replaced wholesale by GetTicketListToBeSync.
		/// </summary>
		private List<string> ListTicketSyncWithPortal;
		private List<CustomerCareTicket> tickets;
		private bool hasUnreadMessages;
		private bool isShown;
		private CustomerCareUnreadEvent customerCareNewUnreadMessages;
		private CustomerCareUnreadEvent customerCareShowNotification;

		public List<CustomerCareTicket> Tickets
		{
			get
			{
				return this.tickets;
			}
			set
			{
				// Assigning null is ignored, so the previous list stays. OrderByDescending on a
				// bool puts true (category 2) before false, and the sort is stable: categories
				// [1,2,1,2] become [2,2,1,1], with each group keeping its original order.
				if (value != null)
				{
					this.tickets = value;
					// just to make sure that we are working with a sorted list.
					// usually, the portal gives us the messages it in descending order already, but in case OP change it, i've made this fix.
					this.tickets = this.tickets
						.Where(item => { return item != null; }).ToList() // remove null objects
						.OrderByDescending(item => { return item.Category == 2; }) //show all messages with category AGENT first. THen USER messages
						.ToList();
				}
			}
		}

		public bool HasUnreadMessages
		{
			set
			{
				this.hasUnreadMessages = value;
			}
		}

		public bool IsShown
		{
			set
			{
				this.isShown = value;
			}
		}

		/// <summary>
		/// Custom accessors keep the combined delegate in a private field so the class can copy and
		/// invoke it directly. Combine and Remove return new delegates, so a copy taken before
		/// invoking is unaffected by later subscriptions.
		/// </summary>
		public event CustomerCareUnreadEvent CustomerCareNewUnreadMessages
		{
			add
			{
				this.customerCareNewUnreadMessages = (CustomerCareUnreadEvent)Delegate.Combine(this.customerCareNewUnreadMessages, value);
			}
			remove
			{
				this.customerCareNewUnreadMessages = (CustomerCareUnreadEvent)Delegate.Remove(this.customerCareNewUnreadMessages, value);
			}
		}
			
		public event CustomerCareUnreadEvent CustomerCareShowNotification
		{
			add
			{
				this.customerCareShowNotification = (CustomerCareUnreadEvent)Delegate.Combine(this.customerCareShowNotification, value);
			}
			remove
			{
				this.customerCareShowNotification = (CustomerCareUnreadEvent)Delegate.Remove(this.customerCareShowNotification, value);
			}
		}

		public async void ShowUnreadNotification()
		{
			// then check in local record if user have enough messages, then fire this event to have a intersitial
			CustomerCareComponent.CustomerCareUnreadEvent customerCareUnreadEvent = this.customerCareShowNotification;
			// The null-conditional gives null when no GameplayComponent exists, and null != true,
			// so a missing component counts as "level not started", the same as LevelStarted being
			// false.
			if (customerCareUnreadEvent != null && World.Root.GetComponent<GameplayComponent>(true)?.LevelStarted != true)
			{
				Task<object> showMessageTask = this.CheckShowMessage("cc_unread_msg_popup");
				await showMessageTask;
				// CheckShowMessage returns either a boxed bool or null, so the cast is reached
				// only for a real boolean. The event fires only when the portal answered true.
				if (showMessageTask.Result != null && (bool)showMessageTask.Result)
				{
					customerCareUnreadEvent(null);
				}
			}
		}

		/// <summary>
		/// Asks the server core for a checksum of ticketMask. On a non-empty reply, fetches the
		/// player mask, recomputes the checksum locally and re-fetches messages only if both match.
		/// </summary>
		public void SetReadStatus(string ticketMask)
		{
			Action<string> onMessageSignal = new Action<string>(delegate(string message)
				{
					if (!string.IsNullOrEmpty(message))
					{
						Task<string> getPlayerMask = PlayerProfileComponent.Instance.GetPlayerMask();
						getPlayerMask.ContinueWith(delegate(Task<string> task)
							{
								string text = task.Result;
								if (!string.IsNullOrEmpty(text))
								{
									//verfify integrity 
									string[] array = text.Split(new char[]
										{ '.' });
									string uid_mask = array[0];
									string uToken_mask = array[1];
									ProcessCore core = OnlinePlatformManager.Instance.GetCore(3);
									Session session = OnlinePlatformManager.Instance.Session;
									if (core == null || session == null)
									{
										return;
									}
									string secret_key = session.Password;
									// The input is the first two dot-separated parts of the player
									// mask, the ticket mask and the session password, joined by
									// '|': masks "a.b", ticket "t" and password "p" give
									// "a|b|t|p".
									string checksumString = core.GetChecksumString(string.Concat(new string[]
										{ uid_mask, "|", uToken_mask, "|", ticketMask, "|", secret_key }), true);
									// string.Equals is an ordinal, case-sensitive comparison, so
									// any difference stops here without a refresh.
									if (!string.Equals(checksumString, message))
									{
										return;
									}
									this.CheckUnReadMessages();
								}
							});
					}
				});
			MessageSignal<string> oasGetClientChecksumSignal2 = ServerCore.Instance.oasGetClientChecksumSignal;
			if (oasGetClientChecksumSignal2 != null)
			{
				// If no signal is assigned, nothing is requested and onMessageSignal never runs.
				oasGetClientChecksumSignal2(ticketMask, onMessageSignal);
			}
		}

		/// <summary>
		/// Without a session this is a no-op; otherwise it starts the async fetch without waiting
		/// for it.
		/// </summary>
		public void CheckUnReadMessages()
		{
			Ixtarex.OnlinePlatform.Session session = OnlinePlatformManager.Instance.Session;
			if (session == null)
			{
				return;
			}
			this.GetCustomerCareMessages();
		}

		/// <summary>
		/// The order is: player id, then the ticket list, then the unread event (raised whatever
		/// the outcome), and only then the store into Tickets. Subscribers therefore run before the
		/// new list is assigned. A failed reply leaves the previous list untouched.
		/// </summary>
		public async void GetCustomerCareMessages()
		{
			string fedId = await PlayerProfileComponent.Instance.GetPlayerFID();
			CustomerCareResponse listResponse = await this.ListTickets(fedId, new CancellationToken());
			CustomerCareComponent.CustomerCareUnreadEvent customerCareUnreadEvent = this.customerCareNewUnreadMessages;
			if (customerCareUnreadEvent != null)
			{
				customerCareUnreadEvent(null);
			}
			Action<CustomerCareResponse> callback = delegate(CustomerCareResponse response)
				{
					if (response != null)
					{
						if (response.IsSuccessful == true)
						{
							this.Tickets = response.CustomerCareTickets;
						}
					}
				};
			if (callback != null)
			{
				callback(listResponse);
			}
		}

		/// <summary>
		/// The callback gets both successful and failed responses. On success the refresh is
		/// started but not awaited, so the callback can run before the refreshed list is stored.
		/// </summary>
		public async void CreateTicket(string category, string problem, string comment, Action<CustomerCareResponse> callback = null)
		{
			CancellationToken ct = new CancellationToken();
			string fedId = await PlayerProfileComponent.Instance.GetPlayerFID();
			CustomerCareResponse creationResponse = await this.CreateTicket(fedId, category, problem, comment, ct);
			Action<CustomerCareResponse> onTicketCreationCallback = delegate(CustomerCareResponse response)
				{
					if (response != null)
					{
						if (response.IsSuccessful == true)
						{
							this.GetCustomerCareMessages();
							if (callback != null)
							{
								callback(response);
							}
						}
						else
						{
							Action<CustomerCareResponse> callback2 = callback;
							if (callback2 != null)
							{
								callback2(response);
							}
						}
					}
				};
			if (onTicketCreationCallback != null)
			{
				onTicketCreationCallback(creationResponse);
			}
		}

		public async void ReplyTicket(string ticketID, string userComment, Action<CustomerCareResponse> callback = null)
		{
			CancellationToken ct = new CancellationToken();
			// An empty id returns at once without calling the callback.
			if (string.IsNullOrEmpty(ticketID))
			{
				return;
			}
			CustomerCareResponse replyResponse = await this.ReplyTicket(ticketID, userComment, ct);
			Action<CustomerCareResponse> onTicketReplyCallback = delegate(CustomerCareResponse response)
				{
					if (response != null)
					{
						if (response.IsSuccessful == true)
						{
							this.GetCustomerCareMessages();// fetch latest messages in the first page
							if (callback != null)
							{
								callback(response);
							}
						}
						else
						{
							Action<CustomerCareResponse> callback2 = callback;
							if (callback2 != null)
							{
								callback2(response);
							}
						}
					}
				};
			if (onTicketReplyCallback != null)
			{
				onTicketReplyCallback(replyResponse);
			}
		}

		/// <summary>
		/// Unlike create and reply, the callback runs only on success; a failed close reports
		/// nothing.
		/// </summary>
		public async void CloseTicket(string ticketid, Action<CustomerCareResponse> callback = null)
		{
			CancellationToken ct = new CancellationToken();
			if (string.IsNullOrEmpty(ticketid))
			{
				return;
			}
			CustomerCareResponse closeResponse = await this.CloseTicket(ticketid, ct);
			Action<CustomerCareResponse> onTicketCloseCallback = delegate(CustomerCareResponse response)
				{
					if (response != null && response.IsSuccessful == true)
					{
						this.GetCustomerCareMessages();
						if (callback != null)
						{
							callback(response);
						}
					}
				};
			if (onTicketCloseCallback != null)
			{
				onTicketCloseCallback(closeResponse);
			}
		}

		public async void RateCustomerCareService(string ticketID, int star)
		{
			if (string.IsNullOrEmpty(ticketID))
			{
				return;
			}
			Task<CustomerCareResponse> t = this.RateTicket(ticketID, star, new CancellationToken());
			// The response is awaited but not used, so a failed rating is not reported.
			CustomerCareResponse response = await t;
		}

		/// <summary>
		/// Builds tickets from a JSON array of ticket objects and maps each portal "tid" to a local
		/// id through LocalStorageManager. Storing through the Tickets setter applies its null
		/// filter and its ordering.
		/// </summary>
		private void ParseMessageList(JToken ticketList)
		{
			if (ticketList == null)
			{
				return;
			}
			List<CustomerCareTicket> list = new List<CustomerCareTicket>();
			foreach (JToken current in ticketList.Children<JToken>())
			{
				CustomerCareTicket item = new CustomerCareTicket();
				item.createtime = current["createtime"];
				item.modifytime = current["modifytime"];
				item.problem = current["problem"];
				item.category = current["category"];
				item.TicketID = LocalStorageManager.singletonInstance.AddOrGetLocalId(current["tid"]);
				item.Status = (int)current["status"];
				item.star = current["star"];
				if (current["messages"] != null)
				{
					List<CustomerCareMsg> comments = new List<CustomerCareMsg>();
					foreach (JToken messageToken in current["messages"].Children<JToken>())
					{
						if (messageToken != null)
						{
							// Tokens without child values, such as empty objects or primitives,
							// are skipped and never become comments.
							if (messageToken.HasValues == true)
							{
								CustomerCareMsg comment = new CustomerCareMsg
								{
									createTime = messageToken["createtime"],
									message = messageToken["msg"],
									date = messageToken["date"],
									category = messageToken["category"]
								};
								comments.Add(comment);
							}
						}
					}
					// A ticket without a "messages" field keeps whatever Comments a new
					// CustomerCareTicket has by default.
					item.Comments = comments;
				}
				list.Add(item);
			}
			this.Tickets = list;
		}

		public void SetStatusForCCAgent()
		{
			this.GetTicketListToBeSync();
			if (this.ListTicketSyncWithPortal == null || this.ListTicketSyncWithPortal.Count <= 0)
			{
				return;
			}
		}

		private void UpdateNewLocalMessages(JToken data)
		{
		}

		private void UpdateNewestMessagesForLocalTicketID(string ticketID)
		{
		}

		/// <summary>
		/// Replaces ListTicketSyncWithPortal with the ids the sync database reports.
		/// </summary>
		private void GetTicketListToBeSync()
		{
			DataEntryCustomerCareList instance = DataEntryCustomerCareList.Instance;
			this.ListTicketSyncWithPortal = AssetManager.Instance.customerCareSyncTicketDatabase.GetListClientIdNeedSync();
		}

		private void LoadLocalTicketList()
		{
			// Assigns the field directly, which skips the setter's null filtering and ordering.
			this.tickets = DataEntryCustomerCareList.Instance.LoadHistory();
		}

		/// <summary>
		/// Runs only while the dictionary is null, so later calls keep the copy in memory. An empty
		/// preference or the literal "null" (what SerializeObject writes for a null dictionary)
		/// both give an empty dictionary.
		/// </summary>
		private void LoadLocalCustomerCareReadTicketList()
		{
			if (this.LocalCustomerCareReadTicketList == null)
			{
				string value = PreferenceManager.GetValue("CustomerCareReadTicketList", string.Empty);
				if (string.IsNullOrEmpty(value) == false)
				{
					if (value.Equals("null") == false)
					{
						this.LocalCustomerCareReadTicketList = JsonConvert.DeserializeObject<Dictionary<double, int>>(value);
					}
					else
					{
						this.LocalCustomerCareReadTicketList = new Dictionary<double, int>();
					}
				}
				else
				{
					this.LocalCustomerCareReadTicketList = new Dictionary<double, int>();
				}
			}
		}

		private void SaveLocalCustomerCareReadTicketList()
		{
			string value = JsonConvert.SerializeObject(this.LocalCustomerCareReadTicketList);
			PreferenceManager.SetValue("CustomerCareReadTicketList", value);
		}

		/// <summary>
		/// The player's tickets on the game portal.
		/// </summary>
		private Task<CustomerCareResponse> ListTickets(string fedId, CancellationToken ct)
		{
			return this.QueryPortal("ListTickets", ct, "fedId", fedId);
		}

		/// <summary>
		/// Opens a ticket on the game portal for the player.
		/// </summary>
		private Task<CustomerCareResponse> CreateTicket(string fedId, string category, string problem, string comment, CancellationToken ct)
		{
			return this.QueryPortal("CreateTicket", ct, "fedId", fedId, "category", category, "problem", problem, "comment", comment);
		}

		/// <summary>
		/// Unlike create and list, no player id is sent; the ticket id and the comment are the only
		/// parameters.
		/// </summary>
		private Task<CustomerCareResponse> ReplyTicket(string ticketID, string userComment, CancellationToken ct)
		{
			return this.QueryPortal("ReplyTicket", ct, "ticketId", ticketID, "comment", userComment);
		}

		private Task<CustomerCareResponse> CloseTicket(string ticketid, CancellationToken ct)
		{
			return this.QueryPortal("CloseTicket", ct, "ticketId", ticketid);
		}

		private Task<CustomerCareResponse> RateTicket(string ticketID, int star, CancellationToken ct)
		{
			// The star count is passed as a boxed int, not as a string.
			return this.QueryPortal("RateTicket", ct, "ticketId", ticketID, "star", star);
		}

		/// <summary>
		/// Whether the game portal says to show that message: the reply's result when it is a
		/// boolean, else null (no session, a failed or another reply).
		/// </summary>
		private async Task<object> CheckShowMessage(string messageName)
		{
			// The message name itself is the portal query, sent with no parameters.
			CustomerCareResponse response = await this.QueryPortal(messageName, new CancellationToken());
			// An object or array result fails the JValue cast and ends as null, just like a failed
			// reply.
			JValue result = response.IsSuccessful ? response.JResult as JValue : null;
			return result != null && result.Type == JTokenType.Boolean ? (object)(bool)result : null;
		}

		/// <summary>
		/// Sends the request to the game portal (its query of that name, with the name/value pairs
		/// as parameters) over the player's session. A successful reply gives Success with its
		/// result as the ticket data; otherwise Failure with the reply's message, or with the reason
		/// when there is no session or the request fails.
		/// </summary>
		private async Task<CustomerCareResponse> QueryPortal(string request, CancellationToken ct, params object[] namesAndValues)
		{
			// Starting at Failure means every early exit and error path reports failure; only a
			// successful reply changes it.
			CustomerCareResponse response = new CustomerCareResponse();
			response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			Session session = OnlinePlatformManager.Instance.Session;
			if (session == null)
			{
				response.ErrorMessage = "No session";
				return response;
			}
			RequestParameters parameters = new RequestParameters();
			// Items are read in pairs, so a trailing unpaired item is ignored: ("ticketId", "42",
			// "star", 5) gives the two parameters ticketId and star. Each name must be a string
			// for the cast to succeed.
			for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
			{
				parameters.Add((string)namesAndValues[i], new RequestValue(namesAndValues[i + 1]));
			}
			try
			{
				// Any exception from the query, including a cancellation, is turned into a Failure
				// carrying the exception's message.
				JsonResponse reply = await session.GetService<GamePortalService>().Query(request, parameters, ct);
				if (reply != null && reply.IsSuccessful)
				{
					response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
					response.JResult = reply.Result;
					// Formatting.None stores the result as compact single-line JSON text next to
					// the token in JResult.
					response.CustomerCareTicketData = reply.Result != null ? reply.Result.ToString(Formatting.None) : null;
				}
				else
				{
					// A null reply is told apart from a failed one by its fixed message.
					response.ErrorMessage = reply != null ? reply.Message : "Null response";
				}
			}
			catch (Exception e)
			{
				response.ErrorMessage = e.Message;
			}
			return response;
		}
	}
}
