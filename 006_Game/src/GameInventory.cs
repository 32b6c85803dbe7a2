using Ixtarex.Engine;
using Ixtarex.Engine.Kernel;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Base record for anything the inventory can hold. Id is the string key exposed through
	/// IHasId&lt;string&gt;, and the boolean flags describe how the item may be used.
	/// </summary>
	public class GameObjectItem : IHasId<string>
	{
		public string Id
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string id;
		public bool Consumable
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private bool consumable;
		/// <summary>
		/// Members take the default values 0, 1 and 2 in declaration order. Any stored numeric form
		/// depends on that order, so add new members at the end.
		/// </summary>
		public enum DeliveryMethod
		{
			Profile,
			Direct,
			Inbox
		}
		public DeliveryMethod Delivery
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private DeliveryMethod delivery;
		public string Category
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string category;
		public bool Giftable
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private bool giftable;
		public bool Ownable
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private bool ownable;
		public bool Bundleable
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private bool bundleable;
		public bool Awardable
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private bool awardable;
	}
	/// <summary>
	/// Abstract base for every purchasable entry. Each subclass supplies its own Give and
	/// GetRewards. The spending and messaging helpers are shared, but only subclasses can reach
	/// them.
	/// </summary>
	public abstract class ShopItem : Game.GameObjectItem
	{
		/// <summary>
		/// Grants the item to the given profile. source and screen are tracking tags: where the
		/// income came from and which screen started it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public abstract void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen);
		/// <summary>
		/// Protected helper for subclasses that charge the profile. It takes a SpendAction tag,
		/// which is a different enum from the IncomeSource that Give receives, so spending and
		/// income are tagged separately.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SpendCurrencies(PlayerProfileComponent cmp, Game.Tracking.SpendAction source, Game.Tracking.Screen screen)
		{
		}
		/// <summary>
		/// Rewards this item yields for the given profile, as LevelRewardData entries. The profile
		/// is passed in so the result can depend on it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public abstract System.Collections.Generic.List<LevelRewardData> GetRewards(PlayerProfileComponent cmp);
		/// <summary>
		/// Helper that attaches a message, identified by a localization id, together with a reward
		/// list to the profile.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void AddMessage(PlayerProfileComponent cmp, string locId, System.Collections.Generic.List<LevelRewardData> rewards)
		{
		}
		/// <summary>
		/// Outcome codes of a purchase attempt. Success is the first member, so its value is 0 and
		/// default(BuyResult) reads as Success, not None. None is the last member, with value 18.
		/// </summary>
		public enum BuyResult
		{
			Success,
			NotEnoughCurrency,
			Offline,
			EnergyFull,
			OverLimit,
			CRMOverLimit,
			UnknownItem,
			OutfitAlreadyUnlocked,
			OutfitBundleAlreadyUnlocked,
			CascadeItemLocked,
			UnknownCanceled,
			UnknownPendingPurchase,
			UnknownUnknown,
			UnknownOk,
			Unknown,
			Canceled,
			CrmConfigExpired,
			UpgradeLimit,
			None,
		};
		/// <summary>
		/// Price as a map from string key to integer amount, so one item can cost several entries
		/// at once.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, int> Cost
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private System.Collections.Generic.Dictionary<string, int> cost;
		public string LocId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string locId;
		public string Image
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string image;
		public string ShopCategory
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string shopCategory;
		public string DeliveryType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string deliveryType;
		/// <summary>
		/// Read together with LimitationCount. An int field left unset is 0.
		/// </summary>
		public BuyLimitation Limitation
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private BuyLimitation limitation;
		public int LimitationCount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private int limitationCount;
		public TrackingSource Source
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private TrackingSource source;
		/// <summary>
		/// Private with no accessor on this type, so only ShopItem's own code can change it.
		/// </summary>
		private bool isAvailable;
		public string Guid
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string _guid;
	}
	/// <summary>
	/// Hero purchase. InitialStar, InitialLevel and Awakened describe the hero as it is granted.
	/// TrackingId is get-only and satisfies TrackableItem.
	/// </summary>
	public class HeroItem : Game.ShopItem, TrackableItem
	{
		public string HeroId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string heroId;
		public int InitialStar
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private int initialStar;
		public int InitialLevel
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private int initialLevel;
		public bool Awakened
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private bool awakened;
		public Game.Tracking.ItemName TrackingId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen)
		{
		}
	}
	/// <summary>
	/// Energy refill that is tracked as currency through TrackableCurrency. EnergyId names the
	/// energy being refilled.
	/// </summary>
	public class RefillEnergyItem : Game.ShopItem, TrackableCurrency
	{
		public string EnergyId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string energyId;
		public Game.Tracking.Currency CurrencyId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		public Game.Tracking.ItemName ItemName
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		public bool IsCurrency
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen)
		{
		}
	}
	/// <summary>
	/// Currency pack. Bonus has the same string-to-int shape as Cost.
	/// </summary>
	public class CurrencyShopItem : Game.ShopItem, TrackableCurrency
	{
		public System.Collections.Generic.Dictionary<string, int> Bonus
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private System.Collections.Generic.Dictionary<string, int> bonus;
		public Game.Tracking.Currency CurrencyId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		public Game.Tracking.ItemName ItemName
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		public bool IsCurrency
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen)
		{
		}
	}
	/// <summary>
	/// Derives from CurrencyShopItem, so a bundle also carries Bonus and the currency tracking
	/// members, and it adds TrackableItem on top. Items holds the contents as strings.
	/// </summary>
	public class BundleShopItem : Game.CurrencyShopItem, TrackableItem
	{
		public System.Collections.Generic.List<string> Items
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private System.Collections.Generic.List<string> items;
		public Game.Tracking.ItemName TrackingId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen)
		{
		}
	}
	/// <summary>
	/// Timed boost. The duration is split into three fields; for example, 1 day, 2 hours and 30
	/// minutes would be 1440 + 120 + 30 = 1590 minutes in total.
	/// </summary>
	public class PlayerBoostItem : Game.ShopItem
	{
		public enum BoostType
		{
			PlayerStat,
			DailyReward
		}
		private int durationDays;
		public int DurationDays
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private int durationHours;
		public int DurationHours
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private int durationMinutes;
		public int DurationMinutes
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		public BoostType Type
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private BoostType type;
		public PlayerStats.Type PlayerStatType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private PlayerStats.Type playerStatType;
		public LevelRewardData Reward
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private LevelRewardData reward;
		public int FrequencyHours
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private int frequencyHours;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen)
		{
		}
	}
	/// <summary>
	/// Rename purchase. It declares no fields of its own, so its price and limits come entirely
	/// from ShopItem.
	/// </summary>
	public class PlayerRenameItem : Game.ShopItem
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen)
		{
		}
	}
}
