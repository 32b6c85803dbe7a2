/*
 * Connects a native in-app purchase store to the game's component system and to the CRM. On the
 * client (isLocal), OnCreate pushes the game objects file to a native list and then constructs the
 * native store with static callback delegates. On the server no native store is built, so self
 * stays zero and Init, Refresh, BuyItem, RestoreTransactions and HasPendingTransactions return
 * early. CRM and provider events, app focus and identity changes call RefreshStore, which installs
 * an empty placeholder StoreData and asks the native side for products; OnStoreRefreshed hands the
 * JSON to PropagateNewDataRemote, which sets Data and raises StoreRefreshed. BuyItem records the
 * pending item and tag and returns a task that ProcessResult completes when the native result
 * reaches the main thread through the static mainInstance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Object = System.Object;

using MonoTouch;

using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.StandardCrm;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Json = Newtonsoft.Json;
using JsonLinq = Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Ixtarex.Engine.Math;

#pragma warning disable 0414, 0649

namespace Ixtarex.Engine
{
	// Inside the namespace, so that HashSet<T> is the framework's before Ixtarex.Collections'.
	using System.Collections.Generic;

	[Component("Online Platform/Business/IAP Store", false)]
	public partial class IapStoreComponent : CrmBaseComponent, IDisposable, INativeReference, IFastAccess
	{
		/// <summary>
		/// Static, so shared by every instance; OnPropertyChanged resets it to 0 each time Data
		/// changes.
		/// </summary>
		private static int reqId;

		private event EventHandler<RequestCompletedArgs> preTransactionCompleted;

		/// <summary>
		/// Each OnCreate overwrites it, so the last created component wins; OnDestroy clears it
		/// only while it still points at that component. The purchase, restore and refresh
		/// callbacks are static and reach the component only through it.
		/// </summary>
		private static IapStoreComponent mainInstance = null;

		/// <summary>
		/// The store of the running game (the one native code calls back).
		/// </summary>
		public static IapStoreComponent Instance
		{
			get { return mainInstance; }
		}

		/// <summary>
		/// Found by lookup in OnCreate; its AccessToken goes along with store refreshes and
		/// purchases.
		/// </summary>
		private ICrmStandardDataProvider provider;

		/// <summary>
		/// The player's items and their counts, as the CRM data tells them.
		/// </summary>
		private Dictionary<string, int> inventory = new Dictionary<string, int>();

		/// <summary>
		/// The client's store is the local one; the server's mirrors it.
		/// </summary>
		private bool isLocal
		{
			// Decides whether OnCreate builds the native store, and whether ProcessResult raises a
			// failure itself or sends it with InvokeRemote, and where PropagateNewData sends store
			// JSON.
			get { return !GameApplication.Instance.Args.Server; }
		}

		private DateTime _limitExpiration = default(DateTime);

		private StoreData _data;
		public StoreData Data
		{
			get { return _data; }
			set
			{
				// StoreData defines no equality, so this compares references: every new StoreData,
				// even one built from identical JSON, raises the change and so resets reqId.
				if (_data != value)
				{
					_data = value;
					OnPropertyChanged(nameof(Data));
				}
			}

		}

		public event EventHandler<GoogleRedeemCodeArgs> GoogleRedeemCode;
		public event EventHandler<PurchaseLimitReachedArgs> PurchaseLimitReached;
		public event EventHandler<PurchaseFailedArgs> PurchaseFailed;
		public event EventHandler<PurchaseCompletedArgs> PurchaseCompleted;
		public event EventHandler<RestoreFailedArgs> RestoreFailed;
		public event EventHandler<StoreRefreshedArgs> StoreRefreshed;

		private string _GameObjectsPath = null;

		public HashSet<string> nonConsumableItems;

		private CancellationTokenSource ctsrc;

		private PurchaseCompletedArgs pendingPurchaseCompletedArgs;

		private static TaskCompletionSource<bool> appReceiptTcs;

		private string pendingItem;
		private object pendingTag;

		private TaskCompletionSource<bool> buyItemTcs;

		private SharedTask restoreTransactionTask;

		private static AppReceiptCheckFunc AppReceiptCheckDelegate;
		private static PurchaseResultFunc PurchaseResultDelegate;
		private static RestoreFailedFunc RestoreFailedDelegate;
		private static PreTransactionResultFunc PreTransactionResultDelegate;
		private static StoreRefreshedFunc StoreRefreshedDelegate;

		/// <summary>
		/// Native store handle from IapStoreComponent_Construct; IntPtr.Zero on the server, before
		/// construction and after CloseHandle, which is what the public entry points test.
		/// </summary>
		[TemplateIgnore(true)]
		private IntPtr self;

		private bool autoDestroy;

		/// <summary>
		/// Set at the end of Dispose, so a second Dispose only logs an error.
		/// </summary>
		private bool disposed;

		[TemplateIgnore(false)]
		[FileName("Game Objects", "*.json")]
		private string GameObjectsPath
		{
			set
			{
				// Only a changed path rereads the file, and every reread first clears the native
				// list; with no getter, the rest of the class reads _GameObjectsPath directly.
				if (_GameObjectsPath != value)
				{
					_GameObjectsPath = value;
					ReadGameObjects();
				}
			}
		}

		public DateTime LimitExpiration
		{
			get { return this._limitExpiration; }
			private set
			{
				this._limitExpiration = value;
			}
		}

		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
		private PurchaseCompletedArgs PendingPurchaseCompletedArgs
		{
			set
			{
				// A non-null value raises PurchaseCompleted synchronously, before ProcessResult
				// completes the BuyItem task; null is stored without an event.
				pendingPurchaseCompletedArgs = value;
				if (value != null && PurchaseCompleted != null)
					PurchaseCompleted(this, value);
			}
		}

		private void DecrementRemainingPurchases(string entryId)
		{
			// Both tests must pass: the entry must be in the CRM inventory and in items, which
			// also holds local_items. Example: Remaining 3 becomes 2; a null Remaining stays null.
			if (inventory.Keys.Contains(entryId))
			{
				if (Data != null && Data.items.Any(x => x.Id == entryId))
				{
					var item = Data.items.First(x => x.Id == entryId);
					if (item.Remaining != null) item.Remaining--;
				}
			}
			// Raised in every case, even when nothing was decremented, and so also resets reqId.
			OnPropertyChanged(nameof(Data));
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			Log.Warning("[IAP] OnPropertyChanged");
			// RefreshStore sets Data, which lands here and only resets reqId, so the identity
			// branch below cannot recurse through it.
			if (propertyName == "Data")
			{
				reqId = 0;
			}
			else if (propertyName == "UserId" || propertyName == "DeviceId" || propertyName == "SessionToken" || propertyName == "Platform" || propertyName == "DeviceModel")
			{
				// Identity changes refresh the store only while no store data has been loaded yet.
				if (Data == null)
				{
					RefreshStore(provider.AccessToken, null);
				}
			}
		}

		private void EnsureTokenType(JsonReader reader, JsonToken token)
		{
			// The exception names the expected and the actual token, e.g. "Expected token
			// (String), got (Integer)".
			if (reader.TokenType != token)
				throw new JsonSerializationException(string.Format("Expected token ({0}), got ({1})", token, reader.TokenType));
		}

		/// <summary>
		/// Reads one "name": integer pair and requires that exact name. JsonTextReader reports
		/// integers as long; the value is narrowed to int and boxed, so T must be int, int? or
		/// object or the cast throws InvalidCastException.
		/// </summary>
		private void ReadProperty<T>(JsonReader reader, string name, ref T property)
		{
			reader.Read();
			EnsureTokenType(reader, JsonToken.PropertyName);
			if (name != (string)reader.Value)
				throw new JsonSerializationException(string.Format("Expected property ({0}), got ({1})", name, (string)reader.Value));

			reader.Read();
			EnsureTokenType(reader, JsonToken.Integer);
			property = (T)(object)(int)(long)reader.Value;
		}

		/// <summary>
		/// The object must hold data, seed1 and seed2 in exactly that order, each as a string; any
		/// other order or token type throws. The values are rebuilt into a JObject and passed to
		/// the native list as JSON text. The closing brace is checked only after that add, so an
		/// object with a fourth property is added and then throws.
		/// </summary>
		private void ReadGameObject(JsonReader reader)
		{
			var gameObj = new IAPGameObject();
			reader.Read();
			EnsureTokenType(reader, JsonToken.StartObject);
			reader.Read();
			EnsureTokenType(reader, JsonToken.PropertyName);
			if ("data" != (string)reader.Value)
				throw new JsonSerializationException(string.Format("Expected property ({0}), got ({1})", "data", (string)reader.Value));
			reader.Read();
			EnsureTokenType(reader, JsonToken.String);
			gameObj.data = (string)reader.Value;
			reader.Read();
			EnsureTokenType(reader, JsonToken.PropertyName);
			if ("seed1" != (string)reader.Value)
				throw new JsonSerializationException(string.Format("Expected property ({0}), got ({1})", "seed1", (string)reader.Value));
			reader.Read();
			EnsureTokenType(reader, JsonToken.String);
			gameObj.seed1 = (string)reader.Value;
			reader.Read();
			EnsureTokenType(reader, JsonToken.PropertyName);
			if ("seed2" != (string)reader.Value)
				throw new JsonSerializationException(string.Format("Expected property ({0}), got ({1})", "seed2", (string)reader.Value));
			reader.Read();
			EnsureTokenType(reader, JsonToken.String);
			gameObj.seed2 = (string)reader.Value;
			var json = new JObject();
			json["data"] = gameObj.data;
			json["seed1"] = gameObj.seed1;
			json["seed2"] = gameObj.seed2;
			IapStoreComponent_AddIAPGameObject_private(json.ToString());
			reader.Read();
			EnsureTokenType(reader, JsonToken.EndObject);
		}

		/// <summary>
		/// The game objects of the file set, when one is, go to the native list.
		/// </summary>
		private void UpdateIAPGameObject()
		{
			if (_GameObjectsPath != null)
				ReadGameObjects();
		}

		/// <summary>
		/// The native store is made with the callbacks it signals through. The delegates stay
		/// referenced (statics) as long as the native store may call them.
		/// </summary>
		private void UpdateSignatures()
		{
			// The ?? keeps the first delegate instances for the whole process, so later components
			// hand the same delegates to native code and none already given to it is replaced.
			PurchaseResultDelegate = PurchaseResultDelegate ?? OnPurchaseResult;
			RestoreFailedDelegate = RestoreFailedDelegate ?? OnRestoreFailed;
			StoreRefreshedDelegate = StoreRefreshedDelegate ?? OnStoreRefreshed;
			PreTransactionResultDelegate = PreTransactionResultDelegate ?? OnPreTransactionResult;
			// This goes through InitSelf, which destructs any native store this component already
			// held.
			ConstructNative(PurchaseResultDelegate, RestoreFailedDelegate, StoreRefreshedDelegate, PreTransactionResultDelegate);
		}

		private void ReadGameObjects()
		{
			try
			{
				// Clearing first means the list ends up holding only this file's objects: a failed
				// read leaves it empty, a failed parse leaves the objects read before the failure.
				IapStoreComponent_ClearIAPGameObject_private();

				string json;
				using (var stream = Game.GetApplicationAsset(_GameObjectsPath))
				{
					json = stream.ReadAsString();
				}

				// Each match is a brace block with no nested braces, so every innermost object is
				// read on its own whatever array surrounds it;
				// [{"data":"a","seed1":"b","seed2":"c"}] gives one match. A brace inside a string
				// value changes what is matched.
				var match = System.Text.RegularExpressions.Regex.Match(json, @"{[^{}]+}");
				while (match.Success)
				{
					using (var reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(match.Value)))
					{
						ReadGameObject(reader);
					}
					match = match.NextMatch();
				}
			}
			catch (System.Exception e)
			{
				// The catch surrounds the whole loop, so the first bad object ends the reading;
				// objects added before it stay in the native list.
				Log.Error("[IAP] error reading game objects {0}", e);
			}
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			mainInstance = this;
			// Only the client builds the native store; the game objects reach the native list
			// before it is constructed.
			if (isLocal)
			{
				UpdateIAPGameObject();
				UpdateSignatures();
			}
			provider = CrmBaseComponent.GetProvider();
			// Debug.Assert is compiled only into DEBUG builds; elsewhere a missing provider
			// surfaces as an exception on the next line.
			System.Diagnostics.Debug.Assert(provider != null, "[IAP] couldn't find CRM component in scene");
			// These five subscriptions are removed one for one in OnDestroy.
			provider.CrmStandardDataRefreshed += Provider_CrmStandardDataRefreshed;
			AppFocusGained += Instance_AppFocusGained;
			AlertsComponent.Instance.NewAlert += Alerts_NewAlert;
			CRMComponent.Instance.CrmRefreshAttempted += Crm_CrmRefreshAttempted;
			CRMComponent.Instance.CrmDataSet += Crm_CrmDataSet;
		}

		/// <summary>
		/// The store is set up for the player's datacenter once the session is there, and listed
		/// when the CRM already has its data.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			// Nothing to set up on the server, where no native store was constructed.
			if (self == IntPtr.Zero)
				return;
			string ecommerce = null, crmIap = null;
			// Inside this class Exception names the nested IapStoreComponent.Exception, so the
			// catch below handles only that type; when it does, the URLs not yet read reach native
			// code as null.
			try
			{
				ecommerce = OnlineService.Ecommerce.GetHostPort();
				crmIap = OnlineService.CrmIap.GetHostPort();
			}
			catch (Exception)
			{
			}
			Init_private(World?.OnlinePlatform?.Datacenter, ecommerce, crmIap);
			// Without CRM configuration yet, the product list is asked for later by
			// Crm_CrmDataSet.
			if (CRMComponent.Instance?.CrmConfig != null)
				Refresh();
		}

		private void Crm_CrmDataSet(object sender, CRMComponent.CrmDataSetArgs e)
		{
			// Refresh returns at once on the server, so this handler acts only on the client.
			Refresh();
		}

		/// <summary>
		/// The CRM's "iap" section (the products of the player's store), as JSON.
		/// </summary>
		private string CrmIapConfig
		{
			get
			{
				var text = CRMComponent.Instance?.CrmConfig?.JsonConfigStr;
				if (string.IsNullOrEmpty(text))
					return null;
				try
				{
					// Example: JsonConfigStr {"crm":{"iap":{"p":1}}} gives {"p":1} with no
					// whitespace; a missing "crm" or "iap" key gives null, as does text that fails
					// to parse.
					return JObject.Parse(text)["crm"]?["iap"]?.ToString(Formatting.None);
				}
				catch (JsonException)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// The store's details (price...) of the entry; false when the store does not list it.
		/// </summary>
		public bool TryGetStoreItemDetails(string entryId, out StoreData.ItemData details)
		{
			// Items holds only the "items" array, so entries from "local_items" are not found here
			// although BuyItem accepts them.
			details = _data?.Items.FirstOrDefault(item => item.Id == entryId);
			return details != null;
		}

		/// <summary>
		/// Asks the store for its products again; StoreRefreshed tells when they are listed.
		/// </summary>
		public void Refresh()
		{
			if (self == IntPtr.Zero)
				return;
			RefreshStore(provider?.AccessToken, CrmIapConfig);
		}

		/// <summary>
		/// Buys an item of the store: true when the store took the payment (PurchaseCompleted),
		/// false when it did not (PurchaseFailed says why). An item the store does not list is
		/// unavailable. The tag rides on the purchase's request (PurchaseCompletedArgs.Request).
		/// </summary>
		public Task<bool> BuyItem(string itemId, object tag = null)
		{
			// The check uses items, which include local_items. With self zero, a purchase on the
			// server always ends as Unavailable.
			if (self == IntPtr.Zero || Data == null || !Data.items.Any(x => x.Id == itemId))
			{
				RaisePurchaseFailed(PurchaseResult.Unavailable);
				return Task.FromResult(false);
			}
			// One purchase at a time: while the earlier task runs, the call returns false without
			// raising PurchaseFailed. Only ProcessResult ends that task.
			if (buyItemTcs != null && !buyItemTcs.Task.IsCompleted)
				return Task.FromResult(false);
			// ProcessResult reads these and clears them when the native result arrives.
			pendingItem = itemId;
			pendingTag = tag;
			buyItemTcs = new TaskCompletionSource<bool>();
			var task = buyItemTcs.Task;
			BuyItem_private(itemId, provider?.AccessToken);
			return task;
		}

		/// <summary>
		/// Restores the player's earlier purchases (RestoreFailed when there is nothing to).
		/// </summary>
		public void RestoreTransactions()
		{
			// On the server nothing happens and no event is raised.
			if (self != IntPtr.Zero)
				RestoreTransactions_private();
		}

		/// <summary>
		/// Whether purchases are still waiting for the store.
		/// </summary>
		public bool HasPendingTransactions
		{
			// False on the server, where no native store exists.
			get { return self != IntPtr.Zero && IapStoreComponent_HasPendingTransactions_private(); }
		}

		/// <summary>
		/// Runs on whichever thread the native side calls from, without MainThread; an empty or
		/// unparsable result becomes an empty JObject, and the raw string is logged with its
		/// request id.
		/// </summary>
		[MonoPInvokeCallback(typeof(PreTransactionResultFunc))]
		private static void OnPreTransactionResult(int requestId, string result)
		{
			JObject raw = null;
			try { raw = string.IsNullOrEmpty(result) ? new JObject() : JObject.Parse(result); } catch (JsonException) { raw = new JObject(); }
			Ixtarex.Log.Info("[IAP] PreTransaction " + requestId + ": " + result);
		}

		/// <summary>
		/// Unsubscribes the same handlers OnCreate added; provider is null-checked, being obtained
		/// by lookup, and the CRM, which may be destroyed first.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The CRM before it on the object may have gone already (its Instance then is null).
			if (CRMComponent.Instance != null)
			{
				CRMComponent.Instance.CrmRefreshAttempted -= Crm_CrmRefreshAttempted;
				CRMComponent.Instance.CrmDataSet -= Crm_CrmDataSet;
			}
			AlertsComponent.Instance.NewAlert -= Alerts_NewAlert;
			AppFocusGained -= Instance_AppFocusGained;
			if (provider != null) provider.CrmStandardDataRefreshed -= Provider_CrmStandardDataRefreshed;
			// Only the registered instance clears the static, so destroying an older component
			// leaves a newer one reachable by the callbacks.
			if (mainInstance == this)
				mainInstance = null;
		}

		private void Alerts_NewAlert(object sender, Alert e)
		{
			if (!string.IsNullOrEmpty(e.UrlCommand) && e.UrlCommand.StartsWith("capprefresh://"))
			{
				CRMComponent.RefreshAsync();
			}
		}

		private void Crm_CrmRefreshAttempted(object sender, Ixtarex.OnlinePlatform.StandardCrm.Data e)
		{
			// Refreshes with no IAP config, so native code receives IntPtr.Zero, and only when the
			// CRM reports that it should update.
			if (CRMComponent.Instance.ShouldUpdate)
			{
				RefreshStore(provider.AccessToken, null);
			}
		}

		private void Instance_AppFocusGained()
		{
			// Same rule as Crm_CrmRefreshAttempted, applied when the world regains focus.
			if (CRMComponent.Instance.ShouldUpdate)
			{
				RefreshStore(provider.AccessToken, null);
			}
		}

		private void Provider_CrmStandardDataRefreshed(object sender, CrmStandardData e)
		{
			// A null inventory keeps the previous one.
			inventory = e.Inventory ?? inventory;
			// With an IAP config the store is always refreshed with it; without one, only when no
			// store data exists, using the event's token instead of the provider's.
			if (e.IapConfig != null)
			{
				RefreshStore(provider.AccessToken, e.IapConfig.ToString());
			}
			else if (_data == null)
			{
				RefreshStore(e.AccessToken, null);
			}
		}

		private void RefreshStore(string accessToken, string iapConfig)
		{
			{
				var time = CRMComponent.Time;
				var date = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, DateTimeKind.Utc);
				var len = (int)date.Ticks;
				Data = new StoreData(GetWorld(), JObject.Parse(string.Format("{{\"global_data\":{{\"seconds_to_server_time\":{0}}},\"local_items\":[],\"promo\":{{}},\"items\":[]}}", len)));
			}
			// The config is copied into unmanaged ANSI memory; a null config is passed as
			// IntPtr.Zero.
			var config = iapConfig == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(iapConfig);
			try
			{
				IapStoreComponent_RefreshStore_private(config, accessToken);
			}
			finally
			{
				// The finally frees the copy right after the native call returns, also when it
				// throws, so the pointer is valid only during that call.
				if (config != IntPtr.Zero) Marshal.FreeHGlobal(config);
			}
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Server, true, false)]
		protected void CheckInventoryRemote(string additionalData = "")
		{
			// Pairs each inventory item with its saved count, then saves the current counts as the
			// new saved ones. Example: inventory {gems:5} with saved {gems:3} adds ("gems", 5, 3);
			// with no saved gems it adds ("gems", 0, 0), zeroing the current count too.
			var request = new CheckInventoryRequest(additionalData);
			var dict = LoadDict(GameObjectId, "inventory");
			foreach (var item in inventory)
			{
				if (dict.ContainsKey(item.Key))
				{
					request.AddItem(item.Key, item.Value, dict[item.Key]);
				}
				else
				{
					request.AddItem(item.Key, 0, 0);
				}
			}
			// Runs after the comparison, so the next check compares against the counts of this
			// one.
			RegisterTransactions();
		}

		/// <summary>
		/// The id of the game object the store is on.
		/// </summary>
		private int GameObjectId
		{
			get { return GameObject.Id; }
		}

		/// <summary>
		/// The application got the focus back (the world's event).
		/// </summary>
		private event Action AppFocusGained
		{
			add { World.AppFocusGained += value; }
			remove { World.AppFocusGained -= value; }
		}

		/// <summary>
		/// The counts saved for that object under the name, in the local storage (empty when none
		/// were saved).
		/// </summary>
		private Dictionary<string, int> LoadDict(int objectId, string name)
		{
			// Example: object 42 and name "inventory" read key "IAP.42.inventory", the key
			// RegisterTransactions writes. Without local storage, or with a value that is not a
			// JObject, the result is an empty dictionary.
			var saved = World.LocalStorage?.Get("IAP." + objectId + "." + name) as JObject;
			return saved == null ? new Dictionary<string, int>() : saved.ToObject<Dictionary<string, int>>();
		}

		/// <summary>
		/// The inventory's counts now become the registered ones: the next check reads them back as
		/// the saved counts.
		/// </summary>
		private void RegisterTransactions()
		{
			// Without local storage nothing is written.
			World.LocalStorage?.Set("IAP." + GameObjectId + ".inventory", JObject.FromObject(inventory));
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true, false)]
		private void RaiseGoogleRedeemCode(string extraData, IReadOnlyDictionary<string, int> diff)
		{
			// GoogleRedeemCodeArgs copies diff, so diff must not be null.
			if (GoogleRedeemCode != null)
				GoogleRedeemCode(this, new GoogleRedeemCodeArgs(extraData, diff));
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true, false)]
		private void RaisePurchaseFailed(PurchaseResult result)
		{
			if (PurchaseFailed != null)
				PurchaseFailed(this, new PurchaseFailedArgs(result));
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true, false)]
		private void RaiseRestoreFailed(int error)
		{
			// Values outside RestoreResult are kept as raw numbers by the cast.
			if (RestoreFailed != null)
				RestoreFailed(this, new RestoreFailedArgs((RestoreResult)error));
		}

		/// <summary>
		/// Ok completes the purchase. Every listed failure is raised on the local instance or
		/// forwarded to the server. Values outside the enum, possible since the result comes from
		/// native code, match no case and are dropped.
		/// </summary>
		private void ProcessResult(PurchaseResult result, string additionalData)
		{
			// The pending values are read and cleared before any handler runs, so a result always
			// belongs to the purchase started last.
			var item = pendingItem;
			var request = new PurchaseRequest(pendingItem, pendingTag);
			pendingItem = null;
			pendingTag = null;
			// buyItemTcs itself stays set; once completed below, BuyItem accepts a new purchase.
			// It is null when no BuyItem ran, which the ?. calls allow.
			var tcs = buyItemTcs;
			switch (result)
			{
				case PurchaseResult.Ok:
					// What the purchase gives: the "diff" the store answered with, else one of the item.
					JObject data = null;
					// Data that does not parse is treated as absent.
					try { data = string.IsNullOrEmpty(additionalData) ? null : JObject.Parse(additionalData); } catch (JsonException) { }
					// Example: {"item":"pack1","diff":{"gems":100}} gives item pack1 and diff
					// {gems:100}; empty data with pending item pack1 gives {pack1:1}; with
					// neither, the single key is "".
					item = (string)data?["item"] ?? item;
					var diff = (data?["diff"] as JObject)?.Properties().ToDictionary(x => x.Name, x => (int)x.Value)
						?? new Dictionary<string, int> { { item ?? string.Empty, 1 } };
					DecrementRemainingPurchases(item);
					// PurchaseCompleted handlers run inside this assignment, before the task
					// completes, so a BuyItem called from such a handler returns false.
					PendingPurchaseCompletedArgs = new PurchaseCompletedArgs(diff, item, false, false, additionalData) { Request = request };
					tcs?.TrySetResult(true);
					break;
				case PurchaseResult.Unavailable:
				case PurchaseResult.Unknown:
				case PurchaseResult.Canceled:
				case PurchaseResult.LimitReached:
				case PurchaseResult.PendingPurchase:
					if (isLocal)
					{
						RaisePurchaseFailed(result);
					}
					else
					{
						InvokeRemote(nameof(RaisePurchaseFailed), Player.Server, new object[] {result});
					}
					// The task completes only after the failure has been raised or sent.
					tcs?.TrySetResult(false);
					break;
			}
		}

		[MonoPInvokeCallback(typeof(AppReceiptCheckFunc))]
		private static void AppReceiptCheck()
		{

		}

		[MonoPInvokeCallback(typeof(PurchaseResultFunc))]
		private static void OnPurchaseResult(PurchaseResult result, string additionalData)
		{
			// ProcessResult, and the events it raises, run on the main thread through the static
			// instance.
			MainThread.Instance.Invoke(()=>
			{
				Ixtarex.Log.Info("[IAP] OnPurchaseResult: {0}", result);
				mainInstance.ProcessResult(result, additionalData);
			});
		}

		[MonoPInvokeCallback(typeof(RestoreFailedFunc))]
		private static void OnRestoreFailed(int error)
		{
			MainThread.Instance.Invoke(()=>
			{
				Ixtarex.Log.Info("[IAP] RestoreFailed: {0}", error);
				// By the time this runs on the main thread the component may already be destroyed
				// and the static cleared.
				if (mainInstance == null)
					return;
				RestoreFailedArgs args = new RestoreFailedArgs((RestoreResult)error);
				if (mainInstance.RestoreFailed != null) mainInstance.RestoreFailed(mainInstance, args);
			});
		}

		private void PropagateNewData(string data)
		{
			// The client sends the JSON to Player.Remote, the server to Player.Server, as UTF-8
			// bytes that PropagateNewDataRemote decodes.
			if (isLocal)
			{
				InvokeRemote(nameof(PropagateNewDataRemote), Player.Remote, UTF8Encoding.UTF8.GetBytes(data));
			}
			else
			{
				InvokeRemote(nameof(PropagateNewDataRemote), Player.Server, UTF8Encoding.UTF8.GetBytes(data));
			}
		}

		private void SetStoreData(string data)
		{
			var time = CRMComponent.Time;
			var date = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, DateTimeKind.Utc);
			var len = (int)date.Ticks;
			// Null or empty data installs the same placeholder as RefreshStore; other text must be
			// a JSON object with an "items" array, or StoreData throws.
			if (string.IsNullOrEmpty(data))
			{
				Data = new StoreData(GetWorld(), JObject.Parse(string.Format("{{\"global_data\":{{\"seconds_to_server_time\":{0}}},\"local_items\":[],\"promo\":{{}},\"items\":[]}}", len)));
				return;
			}
			Log.Info("[IAP] SetStoreData {0}", (object)data);
			Data = new StoreData(GetWorld(), JObject.Parse(data));
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Server, true, false)]
		private void PropagateNewDataRemote(byte[] data)
		{
			var str = UTF8Encoding.UTF8.GetString(data);
			// Data is set before StoreRefreshed is raised, so handlers already see the new list in
			// Data.
			SetStoreData(str);
			RaiseStoreRefreshed(str);
		}

		private void RaiseStoreRefreshed(string data)
		{
			// The data is parsed again into a separate StoreData, so args.Data is not the object
			// in Data. There is no empty-string case here: JObject.Parse throws on empty text.
			StoreRefreshedArgs args = new StoreRefreshedArgs(new StoreData(GetWorld(), JObject.Parse(data)));
			if (StoreRefreshed != null)
			{
				StoreRefreshed(this, args);
				// LimitExpiration changes only when a handler is subscribed and the data has a
				// promo; otherwise it keeps its last value.
				if (args.Data.HasPromo) LimitExpiration = args.Data.Promo.EndTime;
			}
		}

		[MonoPInvokeCallback(typeof(StoreRefreshedFunc))]
		private static unsafe void OnStoreRefreshed(IntPtr data, uint size)
		{
			// The size bytes are copied out before decoding, so the native buffer must stay valid
			// only for this call. Unlike the purchase callback, this one does not switch to the
			// main thread.
			var bytes = new byte[size];
			Marshal.Copy(data, bytes, 0, (int)size);
			var managedResult = Encoding.UTF8.GetString(bytes);
			mainInstance.PropagateNewData(managedResult);
		}

		private event EventHandler LibInitialized;

		public override void OnUpdate ()
		{
			base.OnUpdate ();
		}

		#region Generated from Plugin/xib/IapStore.h
		/// <summary>
		/// "__Internal" binds to functions linked into the application executable itself; the
		/// entries taking self act on the handle from Construct.
		/// </summary>
		[DllImport ("__Internal", EntryPoint="IapStoreComponent_Destruct", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_Destruct(IntPtr self);


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_GetJson", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static IntPtr IapStoreComponent_GetJson();


		/// <summary>
		/// The four delegates are marshaled to native code as function pointers; the returned
		/// handle becomes self through InitSelf.
		/// </summary>
		[DllImport ("__Internal", EntryPoint="IapStoreComponent_Construct", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static IntPtr IapStoreComponent_Construct(PurchaseResultFunc onPurchaseResult, RestoreFailedFunc onRestoreFailed, StoreRefreshedFunc onStoreRefreshed, PreTransactionResultFunc preTransactionResult);


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_Init_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_Init_private(IntPtr self, string datacenter, string ecommUrl, string crmIapUrl);


		/// <summary>
		/// U1 marshals the bool as a single byte, both here and on the other bool-returning
		/// entries.
		/// </summary>
		[DllImport ("__Internal", EntryPoint="IapStoreComponent_PreTransaction_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static bool IapStoreComponent_PreTransaction_private(IntPtr self, int requestId, string itemId);


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_RestoreTransactions_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_RestoreTransactions_private();


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_BuyItem_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_BuyItem_private(string itemId, string accessToken);


		/// <summary>
		/// Takes the config as a raw pointer, which RefreshStore allocates and frees around the
		/// call.
		/// </summary>
		[DllImport ("__Internal", EntryPoint="IapStoreComponent_RefreshStore_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_RefreshStore_private(IntPtr iapConfig, string accessToken);


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_SetServerTime_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_SetServerTime_private(string serverTime);


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_HasPendingTransactions_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static bool IapStoreComponent_HasPendingTransactions_private();


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_GetLimitationsActive", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static bool IapStoreComponent_GetLimitationsActive(IntPtr self);


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_CheckAppReceipt_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_CheckAppReceipt_private(AppReceiptCheckFunc appReceiptCheck, string accessToken);


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_ClearSignatures_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_ClearSignatures_private();


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_AddSignature_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_AddSignature_private(string json);


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_SetKey_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_SetKey_private(uint k0, uint k1, uint k2, uint k3);


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_ClearIAPGameObject_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_ClearIAPGameObject_private();


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_AddIAPGameObject_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void IapStoreComponent_AddIAPGameObject_private(string json);


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_IsInitialized_private", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static bool IapStoreComponent_IsInitialized_private();


		[DllImport ("__Internal", EntryPoint="IapStoreComponent_GetNativeStorePtr", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static IntPtr IapStoreComponent_GetNativeStorePtr(IntPtr self);



		public delegate void AppReceiptCheckFunc();


		public delegate void PreTransactionResultFunc(int reqId, string result);



		/// <summary>
		/// Native code reports results as these integers, so the numbers must match the ones it
		/// sends; ProcessResult handles each named value.
		/// </summary>
		public enum PurchaseResult {
			Ok = 0,
			Unavailable = 1,
			Canceled = 2,
			LimitReached = 3,
			PendingPurchase = 4,
			Unknown = 5,
		};


		public delegate void PurchaseResultFunc(PurchaseResult result, string additionalData);


		public delegate void RestoreFailedFunc(int error);



		/// <summary>
		/// Arrives as a plain int in OnRestoreFailed and RaiseRestoreFailed and is cast without a
		/// range check.
		/// </summary>
		public enum RestoreResult {
			Ok = 0,
			Unknown = 1,
			Canceled = 2,
			NothingToRestore = 3,
			AlreadyRestored = 4,
		};


		/// <summary>
		/// storeData points at size bytes, decoded as UTF-8 JSON by OnStoreRefreshed; no terminator
		/// is relied on.
		/// </summary>
		public delegate void StoreRefreshedFunc(IntPtr storeData, uint size);

		#endregion

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The current native handle: zero before construction, on the server, and after
				// CloseHandle.
				return self;
			}
		}

		protected event Action Disposing;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			// A handle already held is logged as an error and destructed before the new one
			// replaces it, so repeated construction leaves a single native store.
			if (self != IntPtr.Zero)
			{
				Log.Error(LogChannel.Core, "InitSelf: self already initialized");
				IapStoreComponent_Destruct(self);
			}

			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Disposing handlers run once and are then dropped, so a later CloseHandle does not
			// call them again.
			if (Disposing != null)
			{
				Disposing();
				Disposing = null;
			}

			// Zeroing the handle makes later calls that test self return early instead of reaching
			// a destructed store.
			if (self != IntPtr.Zero)
			{
				IapStoreComponent_Destruct(self);
				self = IntPtr.Zero;
			}

			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (disposed)
			{
				Log.Error("Already disposed: " + this);
				return;
			}

			// Order: the native store is destructed first, then Dispose2 runs for subclasses, and
			// only then is the object marked as disposed.
			CloseHandle();
			Dispose2(true);
			disposed = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
		}

		/// <summary>
		/// A subclass overriding this takes over building the native store, including how the
		/// callbacks reach native code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(PurchaseResultFunc onPurchaseResult, RestoreFailedFunc onRestoreFailed, StoreRefreshedFunc onStoreRefreshed, PreTransactionResultFunc preTransactionResult)
		{
			InitSelf(IapStoreComponent_Construct(onPurchaseResult, onRestoreFailed, onStoreRefreshed, preTransactionResult));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Init_private(string datacenter, string ecommUrl, string crmIapUrl)
		{
			IapStoreComponent_Init_private(self, datacenter, ecommUrl, crmIapUrl);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void RestoreTransactions_private()
		{
			IapStoreComponent_RestoreTransactions_private();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void BuyItem_private(string itemId, string accessToken)
		{
			IapStoreComponent_BuyItem_private(itemId, accessToken);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void RefreshStore_private(IntPtr iapConfig, string accessToken)
		{
			IapStoreComponent_RefreshStore_private(iapConfig, accessToken);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetServerTime_private(string serverTime)
		{
			IapStoreComponent_SetServerTime_private(serverTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void CheckAppReceipt_private(AppReceiptCheckFunc appReceiptCheck, string accessToken)
		{
			IapStoreComponent_CheckAppReceipt_private(appReceiptCheck, accessToken);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void ClearSignatures_private()
		{
			IapStoreComponent_ClearSignatures_private();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void AddSignature_private(string json)
		{
			IapStoreComponent_AddSignature_private(json);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetKey_private(uint k0, uint k1, uint k2, uint k3)
		{
			IapStoreComponent_SetKey_private(k0, k1, k2, k3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void ClearIAPGameObject_private()
		{
			IapStoreComponent_ClearIAPGameObject_private();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void AddIAPGameObject_private(string json)
		{
			IapStoreComponent_AddIAPGameObject_private(json);
		}

		public bool LimitationsActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Passes the handle as it currently stands.
				return IapStoreComponent_GetLimitationsActive(self);
			}
		}

		public IntPtr NativeStorePtr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return IapStoreComponent_GetNativeStorePtr(self);
			}
		}

		private class RequestCompletedArgs
		{
			private JObject raw { get { return Raw; } }
			public JObject Raw { get; private set; }
			/// <summary>
			/// Success needs both codes at zero; e.g. IAP code 0 with ecommerce code 3 is a
			/// failure.
			/// </summary>
			public bool IsSuccess { get { return IapErrorCode == 0 && EcommErrorCode == 0; } }
			public int RequestId { get; private set; }
			public int IapErrorCode { get; private set; }
			public string IapErrorString { get; private set; }
			public int EcommErrorCode { get; private set; }
			public string EcommErrorString { get; private set; }
			public string EcommErrorMessage { get; private set; }
			public DateTime? TransactionTime { get; private set; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			private RequestCompletedArgs(int reqId, JObject jobject, int iapErrorCode, string iapErrorString,
				int ecommErrorCode, string ecommErrorString, string ecommErrorMessage, DateTime? transactionTime)
			{
				RequestId = reqId;
				Raw = jobject;
				IapErrorCode = iapErrorCode;
				IapErrorString = iapErrorString;
				EcommErrorCode = ecommErrorCode;
				EcommErrorString = ecommErrorString;
				EcommErrorMessage = ecommErrorMessage;
				TransactionTime = transactionTime;
			}
		}

		public struct Signature
		{
			public string key;
			public string signature;
			public ulong v0, v1;
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Signature(string key, string signature, ulong v0, ulong v1)
			{
				this.key = key;
				this.signature = signature;
				this.v0 = v0;
				this.v1 = v1;
			}
		}

		public struct IAPGameObject
		{
			/// <summary>
			/// The three strings ReadGameObject requires, in the same order.
			/// </summary>
			public string data;
			public string seed1;
			public string seed2;
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			public IAPGameObject(string data, string seed1, string seed2)
			{
				this.data = data;
				this.seed1 = seed1;
				this.seed2 = seed2;
			}
		}

		/// <summary>
		/// Inside IapStoreComponent this type hides System.Exception, so an unqualified catch
		/// (Exception) here catches only this type and its subclasses; ReadGameObjects names
		/// System.Exception to catch all.
		/// </summary>
		public class Exception : System.Exception
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Exception(string msg, System.Exception inner = null)
				: base(msg, inner)
			{
			}
		}

		public class Error
		{
			public int Code
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
				private set;
			}

			public int Domain
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
				private set;
			}

			/// <summary>
			/// Code and Domain are fixed at construction, as their setters are private.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Error(int code, int domain)
			{
				Code = code;
				Domain = domain;
			}
		}

		public class PurchaseFailedException : Exception
		{
			public PurchaseResult Result
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
				private set;
			}

			public Error Error
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
				private set;
			}

			/// <summary>
			/// The message names the result, e.g. "Purchase failed: Canceled".
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public PurchaseFailedException(PurchaseResult result, Error error)
				: base("Purchase failed: " + result)
			{
				Result = result;
				Error = error;
			}
		}

		public class PurchaseCompletedArgs : IDiffEvent
		{
			/// <summary>
			/// One counter for all purchases in the process, incremented atomically so concurrent
			/// constructions get distinct values.
			/// </summary>
			private static uint currentId;

			/// <summary>
			/// Only fields marked Serialize carry the purchase across; request is not among them,
			/// which is why Request falls back to None elsewhere.
			/// </summary>
			[Serialize]
			private uint transactionId;

			public bool IsRestore
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return isRestore; }
			}

			public bool IsInit
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return isInit; }
			}

			[Serialize]
			private bool isRestore;
			[Serialize]
			private bool isInit;

			public IReadOnlyDictionary<string, int> Diff
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return diff; }
			}

			public string PackId
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return packId; }
			}

			public string FullPackId
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return fullPackId; }
			}

			/// <summary>
			/// The purchase request this completes, on the side that bought (not synchronized); an
			/// empty request (no item, no tag) elsewhere.
			/// </summary>
			public PurchaseRequest Request
			{
				get { return request ?? PurchaseRequest.None; }
				internal set { request = value; }
			}

			private PurchaseRequest request;

			[Serialize]
			private Dictionary<string, int> diff;
			[Serialize]
			private string packId;
			[Serialize]
			private string fullPackId;
			[Serialize]
			private string additionalData = "";

			[MethodImpl(MethodImplOptions.NoInlining)]
			public PurchaseCompletedArgs(IReadOnlyDictionary<string, int> diff, string packId, bool isInit, bool isRestore, string additionalData)
			{
				// The id is the session id XORed with the counter: session id 16 with counter 3
				// gives 19.
				var id = System.Threading.Interlocked.Increment(ref currentId);
				transactionId = Session.Instance.Id.value ^ id;
				// The diff is copied, so later changes to the caller's dictionary do not show
				// here; a null diff throws.
				this.diff = diff.ToDictionary(x => x.Key, x => x.Value);
				this.packId = packId;
				// Example: packId pack1 gives FullPackId "PackId:pack1".
				fullPackId = "PackId:" + packId;
				this.isInit = isInit;
				this.isRestore = isRestore;
				// Null or empty input keeps the default "".
				if (!string.IsNullOrEmpty(additionalData)) this.additionalData = additionalData;
			}

			/// <summary>
			/// Leaves every field at its default.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private PurchaseCompletedArgs()
			{
			}
		}

		/// <summary>
		/// A check of the player's inventory: each item with its count now and its saved count, and
		/// the data the check was asked with.
		/// </summary>
		public class CheckInventoryRequest
		{
			public string AdditionalData { get; private set; }

			/// <summary>
			/// Each tuple is (item id, current count, saved count), in the order AddItem received
			/// them.
			/// </summary>
			public List<Tuple<string, int, int>> Items { get; } = new List<Tuple<string, int, int>>();

			public CheckInventoryRequest(string additionalData)
			{
				AdditionalData = additionalData;
			}

			public void AddItem(string itemId, int quantity, int savedQuantity)
			{
				Items.Add(Tuple.Create(itemId, quantity, savedQuantity));
			}
		}

		/// <summary>
		/// A purchase asked of the store: the item and the tag its caller gave BuyItem.
		/// </summary>
		public class PurchaseRequest
		{
			/// <summary>
			/// No request: no item, no tag.
			/// </summary>
			public static readonly PurchaseRequest None = new PurchaseRequest(null, null);

			public string ItemId { get; private set; }

			public object Tag { get; private set; }

			public PurchaseRequest(string itemId, object tag)
			{
				ItemId = itemId;
				Tag = tag;
			}
		}

		public class PurchaseLimitReachedArgs
		{
			public DateTime EndDate
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
				private set;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public PurchaseLimitReachedArgs(DateTime endDate)
			{
				EndDate = endDate;
			}
		}

		public class GoogleRedeemCodeArgs
		{
			public string Result
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
				private set;
			}

			public IReadOnlyDictionary<string, int> Diff
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return diff; }
			}

			/// <summary>
			/// Only diff is marked Serialize; Result is not.
			/// </summary>
			[Serialize]
			private Dictionary<string, int> diff;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public GoogleRedeemCodeArgs(string result, IReadOnlyDictionary<string, int> diff)
			{
				Result = result;
				// The diff is copied; a null diff throws.
				this.diff = diff.ToDictionary(x => x.Key, x => x.Value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private GoogleRedeemCodeArgs()
			{
			}
		}

		public class PurchaseFailedArgs
		{
			public PurchaseResult Result
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
				private set;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public PurchaseFailedArgs(PurchaseResult result)
			{
				Result = result;
			}
		}

		public class RestoreFailedArgs
		{
			public RestoreResult Error
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
				private set;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public RestoreFailedArgs(RestoreResult error)
			{
				Error = error;
			}
		}

		public class StoreRefreshedArgs
		{
			public StoreData Data
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
				private set;
			}

			/// <summary>
			/// The constructor is internal, so only this assembly builds these args.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal StoreRefreshedArgs(StoreData data)
			{
				Data = data;
			}
		}

		public class StoreData
		{
			internal IList<ItemData> items { get; private set; }
			public IReadOnlyList<ItemData> Items { get; private set; }
			public PromoData Promo { get; private set; }
			public bool HasPromo { get { return Promo != null; } }
			public JObject RawData { get; private set; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public StoreData(World world, JObject storeData)
			{
				RawData = storeData;
				// "items" must be an array: a missing key makes the Select below throw, and a
				// non-array token fails the cast.
				var itemArray = (JArray)storeData["items"];
				items = itemArray.Select(x => new ItemData(world, (JObject)x)).ToList();
				// Copied before local items are added, so Items lists only "items" while items
				// lists "items" and then "local_items".
				Items = new List<ItemData>(items);
				var localItemArray = (JArray)storeData["local_items"];
				if (localItemArray != null)
					foreach (var item in localItemArray.Select(x => new ItemData(world, (JObject)x)))
						items.Add(item);
				// A missing or empty promo object, as in the placeholder, leaves Promo null.
				var promoData = (JObject)storeData["promo"];
				if (promoData != null && promoData.HasValues)
				{
					Promo = new PromoData(world, promoData);
				}
			}

			public class ItemData
			{
				private World world;

				public IReadOnlyList<BundleItemData> BundleItems { get; private set; }
				public PricingData Pricing { get; private set; }
				public IReadOnlyList<string> Categories { get; private set; }
				public bool HasPromo { get; private set; }

				public bool Hidden { get; private set; }
				public string Id { get; private set; }
				public string Type { get; private set; }
				public string Icon { get; private set; }
				public string Image { get; private set; }
				public string Name { get; private set; }
				public string Description { get; private set; }
				public int Cid { get; private set; }
				public int Sku { get; private set; }
				public int OrderId { get; private set; }
				public DateTime? EndTime { get; private set; }
				public int? Remaining { get; internal set; }

				public TimeSpan? RemainingTime
				{
					get
					{
						// Example: EndTime 12:00 and Game.Now 11:45 give 15 minutes; from 12:00 on
						// the result is zero, never negative.
						if (EndTime == null) return null;
						var now = Game.Now;
						if (now < EndTime.Value) return EndTime.Value - now;
						return new TimeSpan();
					}
				}

				public async Task<TimeSpan?> GetRemainingTimeAsync(CancellationToken ct)
				{
					if (EndTime == null) return null;
					// Uses server time instead of Game.Now; cancellation is checked only once the
					// time has arrived.
					var now = await Game.GetServerTime();
					ct.ThrowIfCancellationRequested();
					if (now < EndTime.Value) return EndTime.Value - now;
					return new TimeSpan();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				internal ItemData(World world, JObject itemData)
				{
					this.world = world;
					var bundleItemArray = (JArray)itemData["bundle_items"];
					if (bundleItemArray != null)
						BundleItems = bundleItemArray.Select(x => new ItemData.BundleItemData((JObject)x)).ToList();
					else
						BundleItems = new List<ItemData.BundleItemData>();
					// "pricing" is required; PricingData indexes into it directly.
					Pricing = new PricingData((JObject)itemData["pricing"]);

					var categoryArray = (JArray)itemData["categories"];
					if (categoryArray != null)
						Categories = categoryArray.Select(x => x.ToString()).ToList();
					else
						Categories = new List<string>();

					// Missing flags default to false, missing numbers to 0, missing end_time and
					// remaining to null.
					HasPromo = itemData["has_promo"] == null ? false : (bool)itemData["has_promo"];
					Hidden = itemData["hidden"] == null ? false : (bool)itemData["hidden"];
					Id = (string)itemData["id"];
					Type = (string)itemData["type"];
					Icon = (string)itemData["icon"];
					Image = (string)itemData["image"];
					Name = (string)itemData["name"];
					Description = (string)itemData["description"];
					Cid = itemData["cid"] == null ? 0 : (int)itemData["cid"];
					Sku = itemData["sku"] == null ? 0 : (int)itemData["sku"];
					OrderId = itemData["order_id"] == null ? 0 : (int)itemData["order_id"];
					EndTime = itemData["end_time"] == null ? null : (DateTime?)itemData["end_time"];
					Remaining = itemData["remaining"] == null ? null : (int?)itemData["remaining"];
				}

				public class BundleItemData
				{
					public string Item { get; private set; }
					public int Quantity { get; private set; }
					public int? OldQuantity { get; private set; }

					public int? BonusQuantity
					{
						// Example: quantity 120 with old_quantity 100 gives 20; without
						// old_quantity there is no bonus.
						get { return OldQuantity == null ? null : (int?)(Quantity - OldQuantity.Value); }
					}

					public float? BonusQuantityPercent
					{
						// A fraction, not a percentage: 120 against 100 gives 0.2. A zero old
						// quantity gives null instead of dividing by zero.
						get { return OldQuantity == null || OldQuantity.Value == 0 ? null : (float?)((float)(Quantity - OldQuantity.Value) / OldQuantity.Value); }
					}

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal BundleItemData(JObject bundleItemData)
					{
						Item = (string)bundleItemData["item"];
						// quantity is required; a missing value makes the int conversion throw.
						Quantity = (int)bundleItemData["quantity"];
						OldQuantity = bundleItemData.IsNull("old_quantity") ? null : (int?)bundleItemData["old_quantity"];
					}
				}

				public class PricingData
				{
					public string CurrencyCode { get; private set; }
					public string CountryCode { get; private set; }
					public PriceData Current { get; private set; }
					public PriceData Old { get; private set; }
					public float? Variation { get; private set; }

					[MethodImpl(MethodImplOptions.NoInlining)]
					internal PricingData(JObject itemData)
					{
						CurrencyCode = (string)itemData["currency_code"];
						CountryCode = (string)itemData["country_code"];
						// The "current" block is required; "old" and "variation" are optional.
						Current = new PriceData((float)itemData["current"]["price"], (string)itemData["current"]["display_price"], (string)itemData["current"]["content_id"]);
						Old = itemData["old"] == null
							  ? null
							  : new PriceData((float)itemData["old"]["price"], (string)itemData["old"]["display_price"], (string)itemData["old"]["content_id"]);
						Variation = itemData["variation"] == null ? null : (float?)itemData["variation"];
					}

					public class PriceData
					{
						public float Price { get; set; }
						public string DisplayPrice { get; set; }
						public string ContentId { get; set; }

						[MethodImpl(MethodImplOptions.NoInlining)]
						internal PriceData(float price, string displayPrice, string contentId)
						{
							Price = price;
							DisplayPrice = displayPrice;
							ContentId = contentId;
						}
					}
				}
			}

			public class PromoData
			{
				private readonly World world;

				private readonly string remainingTimeMessage;

				public DateTime EndTime { get; private set; }

				public TimeSpan? RemainingTime
				{
					get
					{
						// Never null here despite the nullable type; past or missing end times
						// give zero.
						var now = Game.Now;
						if (now < EndTime) return EndTime - now;
						return new TimeSpan();
					}
				}

				public string RemainingTimeMessage
				{
					get { return remainingTimeMessage; }
				}

				public string Description { get; private set; }

				[MethodImpl(MethodImplOptions.NoInlining)]
				public PromoData(World world, JObject promoData)
				{
					this.world = world;
					if (promoData != null)
					{
						// A missing end_time gives DateTime.MinValue, so RemainingTime is zero
						// from the start.
						EndTime = promoData["end_time"] == null ? new DateTime() : (DateTime)promoData["end_time"];
						remainingTimeMessage = promoData["remaining_time_message"] == null ? null : (string)promoData["remaining_time_message"];
						Description = promoData["description"] == null ? null : (string)promoData["description"];
					}
				}

				public async Task<TimeSpan> GetRemainingTimeAsync(CancellationToken ct)
				{
					var now = await Game.GetServerTime();
					ct.ThrowIfCancellationRequested();
					// A zero or negative tick difference gives a zero TimeSpan.
					if (EndTime.Ticks - now.Ticks > 0)
					{
						return EndTime - now;
					}
					return new TimeSpan();
				}

				public async Task<string> GetRemainingTimeMessage(CancellationToken ct)
				{
					// The fetched time is discarded; the await only gives cancellation a point to
					// be noticed, and the stored message is returned unchanged.
					await GetRemainingTimeAsync(ct);
					ct.ThrowIfCancellationRequested();
					return RemainingTimeMessage;
				}
			}
		}

		public class RestoreFailedException : Exception
		{
			private RestoreResult _error;

			public RestoreResult Error
			{
				get { return _error; }
				// Error can change after construction, but the exception message keeps the value
				// given to the constructor.
				set { _error = value; }
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public RestoreFailedException(RestoreResult error)
				: base("Restore failed: " + error)
			{
				_error = error;
			}
		}

		/// <summary>
		/// The world the store's data belongs to.
		/// </summary>
		private World GetWorld()
		{
			return World;
		}
	}
}
