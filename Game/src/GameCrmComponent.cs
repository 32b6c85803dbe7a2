#define CONTENT
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using Ixtarex.Logs;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Collections;
using Ixtarex.Util;

namespace Game
{
	[Component("Game Specific/Online/Crm")]
	public partial class GameCrmComponent : Ixtarex.Engine.CRMComponent, IFastAccess
	{
		public class RedeemMenuInfo
		{
			public RedeemMenuInfo()
			{
			}

			public class RedeemCouponPool
			{
				public RedeemCouponPool()
				{

				}
			}
		}

		public class ExclusiveChampionStatus
		{
			/// <summary>
			/// Setters are public but getters are private, so outside code can fill these values
			/// and only this class can read them.
			/// </summary>
			public string Id { set; private get; }

			public bool IsExclusive { set; private get; }

			public List<string> Status { set; private get; }
		}

		public class OutfitStatus
		{
			public string Id { set; private get; }

			public List<string> Status { set; private get; }
		}

		private partial class DownloadableAssetInfo
		{
			public string Id { get; private set; }

			public DownloadableAssetInfo(string id)
			{
				Id = id;
			}

			public void ResetUpdateTimer(bool isError = false)
			{
			}
		}

		/// <summary>
		/// ExpandableObjectConverter lets property grids show an item as an expandable node so its
		/// members can be edited in place.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class GameNewsFeedItem
		{
			public string Id { get; set; }

			public string NewsType { get; set; }

			public string Label { get; set; }

			public string Title { get; set; }

			public string ShortDescription { get; set; }

			public string LongDescription { get; set; }

			public string Image { get; set; }

			public string SmallImage { get; set; }

			public string AltImage { get; set; }

			public bool IsIrisAsset { get; set; }

			public string Redirection { get; set; }

			public DateTime EndDate { get; set; }

			public string PreviewButtonLabel { get; set; }

			public string RedirectionButtonLabel { get; set; }

			public List<string> IAPs { get; set; }

			/// <summary>
			/// Nullable, so an unset colour stays distinct from a colour value of zero.
			/// </summary>
			public int? Color { get; set; }

			public Dictionary<string, string> Colors { get; set; }

			public int Priority { get; set; }

			public GameNewsFeedItem()
			{
			}

			/// <summary>
			/// Copies only Id. Every other property keeps its default: text, images, IAPs and
			/// Colors are null, Priority is 0 and EndDate is DateTime.MinValue.
			/// </summary>
			public GameNewsFeedItem(NewsFeedItem news)
			{
				Id = news.Id;
			}
		}

		public class NewsfeedRequestResponse : UserInterfaceRequestResponse
		{
			/// <summary>
			/// The big image the response is about.
			/// </summary>
			public string Image_Big;
		}

		/// <summary>
		/// The news of the CRM's news feed as the game shows them, each with its asset as its image.
		/// </summary>
		public List<GameNewsFeedItem> NewsFeedItems
		{
			get
			{
				List<NewsFeedItem> news = CrmConfig?.NewsFeed?.Items;
				return news == null ? new List<GameNewsFeedItem>() : news.ConvertAll(item => new GameNewsFeedItem(item) { Image = item.AssetName ?? string.Empty });
			}
		}

		/// <summary>
		/// Heard when the big image of a news item asked for with ForceNewsFeedImageDownload is there.
		/// </summary>
		public Action<NewsfeedRequestResponse> OnNewsFeedFullImageCompleted;

		/// <summary>
		/// Whether the image of every news item is on the device.
		/// </summary>
		public bool HasAllNewsFeedImages()
		{
			return NewsFeedItems.TrueForAll(item => GetNewsFeedImagePath(item.Image).Length != 0);
		}

		/// <summary>
		/// Where the news image of that name is on the device; empty when it is not there.
		/// </summary>
		public string GetNewsFeedImagePath(string image)
		{
			return (string.IsNullOrEmpty(image) ? null : GameApplication.FindDataFile(image)) ?? string.Empty;
		}

		/// <summary>
		/// Asks for the news image now; OnNewsFeedFullImageCompleted hears when it is there.
		/// </summary>
		public void ForceNewsFeedImageDownload(string image)
		{
			GetNewsFeedImagePath(image, OnNewsFeedFullImageCompleted);
		}

		#region Fast Access

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			{
				// No token has a case of its own, so every write, whatever its token, goes to the
				// base component's SetFastValue.
				switch (token)
				{
					default:
						base.SetFastValue(token, level, value);
						break;
				}
			}
		}

		#endregion

		public bool CanTriggerPointcuts { set { } }

		private bool PointcutsEnabled { set { } }

		[RemoteAttribute(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		public void EnablePointcuts(bool enabled)
		{
		}

		[DebugAttribute("CRM")]
		public static void GetExclusiveChampionStatusDebug()
		{
		}
		[DebugAttribute("CRM")]
		public static void HasIapLimitationsDebug()
		{
		}

		private void GameCrmComponent_PointcutActionTriggered(object sender, global::Ixtarex.Engine.CRMComponent.PointcutActionTriggeredArgs e)
		{
		}

		public void OnLanguageChanged(object sender, EventArgs e)
		{
		}

		public override void OnConstantUpdate()
		{
		}

		[RemoteAttribute(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
		private void SetLanguageServer()
		{
		}

		public override void OnPostStart()
		{
		}

		[DebugAttribute("Online")]
		public static void DebugAreSpeedStonesActive()
		{
		}

		/// <summary>
		/// The game's CRM is created as the engine's CRM is (it becomes the running CRM and loads the player's data).
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
		}

		public override void OnStart()
		{
		}

		public override void OnStop()
		{
		}

		protected override void OnPropertyChanged(string propertyName)
		{
		}

		protected override void OnCrmExpired()
		{
		}

		public void DEBUG_RefreshDatabases()
		{
		}

		public void PreloadNewsFeedIcons()
		{
		}

		[DebugAttribute("Newsfeed")]
		public static void DebugMOTD()
		{
		}

		public void DebugNewsfeed()
		{
		}

		public void DebugNewsfeedPopup()
		{
		}

		public void GetNewsFeedImagePath(string zipName, Action<NewsfeedRequestResponse> callback = null)
		{
		}

		public GameCrmComponent()
		{
		}

		/// <summary>
		/// The CRM's current outfit status (empty until the CRM sends one).
		/// </summary>
		public OutfitStatus CurrentOutfitStatus { get; private set; } = new OutfitStatus();

		/// <summary>
		/// Raised with the new outfit status each time the CRM sends one.
		/// </summary>
		public event Action<OutfitStatus> GameUpdate;

		/// <summary>
		/// The components whose data follow the CRM.
		/// </summary>
		readonly System.Collections.Generic.HashSet<Ixtarex.Engine.Component> synchronizedComponents = new System.Collections.Generic.HashSet<Ixtarex.Engine.Component>();

		/// <summary>
		/// Takes the outfit status the CRM sent and tells the listeners.
		/// </summary>
		public void UpdateOutfitStatus(OutfitStatus status)
		{
			CurrentOutfitStatus = status ?? new OutfitStatus();
			GameUpdate?.Invoke(CurrentOutfitStatus);
		}

		public void MarkComponentAsSynchronized(Ixtarex.Engine.Component component)
		{
			synchronizedComponents.Add(component);
		}

		public void MarkComponentAsNotSynchronized(Ixtarex.Engine.Component component)
		{
			synchronizedComponents.Remove(component);
		}

		/// <summary>
		/// True while the component's data follow the CRM.
		/// </summary>
		public bool IsComponentSynchronized(Ixtarex.Engine.Component component)
		{
			return synchronizedComponents.Contains(component);
		}

		/// <summary>
		/// The game's tables in the CRM's game parameters (none before the CRM sent its data).
		/// </summary>
		public GameCrmTables Tables
		{
			get { return new GameCrmTables(CrmConfig?.RawGameParameters); }
		}

		public bool GetShopOffer(string offerId, out ShopOffer offer)
		{
			return Tables.TryGetRow(offerId, out offer);
		}

		public bool TryGetUnlockOutfitGDrop(string itemId, out UnlockGDrop drop)
		{
			return Tables.TryGetRow(itemId, out drop);
		}

		public bool TryGetGachaEvoItem(string gachaEvoItemId, out Outfit outfit)
		{
			return Tables.TryGetRow(gachaEvoItemId, out outfit);
		}

		/// <summary>
		/// The cost of the shop entry, read from the CRM's shop table: the rich players' cost when
		/// asked for and set, else its cost. False when the entry or a readable cost is missing.
		/// </summary>
		public bool TryParseCostInCrm(string itemId, bool isRichPlayer, out float cost)
		{
			cost = 0;
			CrmShopTable row;
			if (!Tables.TryGetGameCrmShopTable(itemId, out row))
				return false;
			string text = isRichPlayer && !string.IsNullOrEmpty(row.RichPlayerCost) ? row.RichPlayerCost : row.Cost;
			return float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out cost);
		}

		/// <summary>
		/// The cost of the shop entry as TryParseCostInCrm reads it (0 when it has none).
		/// </summary>
		public float ParseCostLocID(string itemId, bool isRichPlayer)
		{
			float cost;
			TryParseCostInCrm(itemId, isRichPlayer, out cost);
			return cost;
		}
	}
}
