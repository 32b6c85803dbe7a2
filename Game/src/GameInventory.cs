/*
 * Defines the shop catalogue, where each item turns one purchase into the list of LevelRewardData
 * a player receives. GameObjectItem holds an item's id, its flags and how it is delivered.
 * ShopItem adds price, display text, image, buy limits and a tracking Source, and leaves Give and
 * GetRewards to subclasses. Subclasses build their rewards from their own data: a hero id, an
 * energy id, a Bonus map, an item list or a stored reward. Every override shown returns a new list
 * on each call, so a caller may add to the result without changing the item.
 */
using Ixtarex.Engine;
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
	/// Base of every catalogue entry: an id plus flags that say what may be done with the item and
	/// how it is delivered.
	/// </summary>
	public class GameObjectItem : IHasId<string>
	{
		public string Id
		{
			get { return id; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { id = value; }
		}
		private string id;
		public bool Consumable
		{
			get { return consumable; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { consumable = value; }
		}
		private bool consumable;
		public enum DeliveryMethod
		{
			Profile,
			Direct,
			Inbox
		}
		public DeliveryMethod Delivery
		{
			get { return delivery; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { delivery = value; }
		}
		private DeliveryMethod delivery;
		public string Category
		{
			get { return category; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { category = value; }
		}
		private string category;
		public bool Giftable
		{
			get { return giftable; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { giftable = value; }
		}
		private bool giftable;
		public bool Ownable
		{
			get { return ownable; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { ownable = value; }
		}
		private bool ownable;
		public bool Bundleable
		{
			get { return bundleable; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { bundleable = value; }
		}
		private bool bundleable;
		public bool Awardable
		{
			get { return awardable; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { awardable = value; }
		}
		private bool awardable;
		/// <summary>
		/// Reads the same backing field as the Id property, so the two always agree.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public string GetId()
		{
			return id;
		}
	}
	/// <summary>
	/// A purchasable catalogue item. Subclasses supply Give and GetRewards, the second listing what
	/// one purchase yields.
	/// </summary>
	public abstract class ShopItem : Game.GameObjectItem
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public abstract void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void SpendCurrencies(PlayerProfileComponent cmp, Game.Tracking.SpendAction source, Game.Tracking.Screen screen)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public abstract System.Collections.Generic.List<LevelRewardData> GetRewards(PlayerProfileComponent cmp);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected void AddMessage(PlayerProfileComponent cmp, string locId, System.Collections.Generic.List<LevelRewardData> rewards)
		{
		}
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
		/// Price as amounts keyed by string, so one item can cost several currencies at once.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, int> Cost
		{
			get { return cost; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { cost = value; }
		}
		private System.Collections.Generic.Dictionary<string, int> cost;
		public string LocId
		{
			get { return locId; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { locId = value; }
		}
		private string locId;
		public string Image
		{
			get { return image; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { image = value; }
		}
		private string image;
		public string ShopCategory
		{
			get { return shopCategory; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { shopCategory = value; }
		}
		private string shopCategory;
		public string DeliveryType
		{
			get { return deliveryType; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { deliveryType = value; }
		}
		private string deliveryType;
		public BuyLimitation Limitation
		{
			get { return limitation; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { limitation = value; }
		}
		private BuyLimitation limitation;
		public int LimitationCount
		{
			get { return limitationCount; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { limitationCount = value; }
		}
		private int limitationCount;
		/// <summary>
		/// Tracking source that HeroItem, RefillEnergyItem, CurrencyShopItem and BundleShopItem
		/// pass into every reward they build.
		/// </summary>
		public TrackingSource Source
		{
			get { return source; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { source = value; }
		}
		private TrackingSource source;
		private bool isAvailable;
		public string Guid
		{
			get { return _guid; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _guid = value; }
		}
		private string _guid;
	}
	/// <summary>
	/// Sells one hero, named by HeroId. InitialStar, InitialLevel and Awakened are stored on the
	/// item, but GetRewards reads only HeroId and Source.
	/// </summary>
	public class HeroItem : Game.ShopItem, TrackableItem
	{
		public string HeroId
		{
			get { return heroId; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { heroId = value; }
		}
		private string heroId;
		public int InitialStar
		{
			get { return initialStar; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { initialStar = value; }
		}
		private int initialStar;
		public int InitialLevel
		{
			get { return initialLevel; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { initialLevel = value; }
		}
		private int initialLevel;
		public bool Awakened
		{
			get { return awakened; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { awakened = value; }
		}
		private bool awakened;
		public Game.Tracking.ItemName TrackingId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen)
		{
		}
		/// <summary>
		/// The hero, once.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override System.Collections.Generic.List<LevelRewardData> GetRewards(PlayerProfileComponent cmp)
		{
			// The profile component goes to HeroReward with HeroId, a fixed count of 1 and this
			// item's Source. A null HeroId is passed on as it is.
			return new System.Collections.Generic.List<LevelRewardData> { new HeroReward(cmp, heroId, 1, Source) };
		}
	}
	/// <summary>
	/// Refills the energy named by EnergyId. The item is tracked as a currency through CurrencyId,
	/// ItemName and IsCurrency.
	/// </summary>
	public class RefillEnergyItem : Game.ShopItem, TrackableCurrency
	{
		public string EnergyId
		{
			get { return energyId; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { energyId = value; }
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
		/// <summary>
		/// The refilled energy.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override System.Collections.Generic.List<LevelRewardData> GetRewards(PlayerProfileComponent cmp)
		{
			// Builds one EnergyReward for EnergyId with a count of 1 and this item's Source, and
			// hands the profile component on with it.
			return new System.Collections.Generic.List<LevelRewardData> { new EnergyReward(cmp, energyId, 1, Source) };
		}
	}
	/// <summary>
	/// A currency pack. Bonus maps each granted key to its amount, and GetRewards turns that map
	/// into rewards. BundleShopItem starts from this list.
	/// </summary>
	public class CurrencyShopItem : Game.ShopItem, TrackableCurrency
	{
		public System.Collections.Generic.Dictionary<string, int> Bonus
		{
			get { return bonus; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { bonus = value; }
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
		/// <summary>
		/// One reward for each currency of the pack (Bonus).
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override System.Collections.Generic.List<LevelRewardData> GetRewards(PlayerProfileComponent cmp)
		{
			System.Collections.Generic.List<LevelRewardData> rewards = new System.Collections.Generic.List<LevelRewardData>();
			// A null Bonus yields an empty list rather than an error, so a pack with nothing
			// configured grants nothing.
			if (bonus != null)
			{
				// Rewards follow the dictionary's enumeration order. For example, Bonus {"gold":
				// 500, "gems": 20} gives two CurrencyReward entries, ("gold", 500) and ("gems",
				// 20), each carrying Source.
				foreach (System.Collections.Generic.KeyValuePair<string, int> entry in bonus)
				{
					// Amounts are passed as stored. A zero or negative value in Bonus is not
					// filtered here.
					rewards.Add(new CurrencyReward(entry.Key, entry.Value, Source));
				}
			}
			return rewards;
		}
	}
	/// <summary>
	/// A currency pack that also carries named items. It inherits Bonus, adds Items, and is tracked
	/// as an item as well as a currency.
	/// </summary>
	public class BundleShopItem : Game.CurrencyShopItem, TrackableItem
	{
		public System.Collections.Generic.List<string> Items
		{
			get { return items; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { items = value; }
		}
		private System.Collections.Generic.List<string> items;
		public Game.Tracking.ItemName TrackingId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen)
		{
		}
		/// <summary>
		/// The pack's currencies, then each item of the bundle once.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override System.Collections.Generic.List<LevelRewardData> GetRewards(PlayerProfileComponent cmp)
		{
			// Starts from the base pack's currency rewards, so the bundle's currencies come first.
			// The base builds a new list, so adding to it leaves the item untouched.
			System.Collections.Generic.List<LevelRewardData> rewards = base.GetRewards(cmp);
			if (items != null)
			{
				// Each string in Items becomes its own reward, so a duplicated id is granted
				// twice. For example, Bonus {"gems": 50} with Items ["a", "b"] gives three
				// rewards: gems 50, a 1 and b 1.
				foreach (string item in items)
				{
					// Items also go through CurrencyReward with a count of 1. The extra fourth
					// argument, true, is what sets these entries apart from the currency entries
					// the base builds.
					rewards.Add(new CurrencyReward(item, 1, Source, true));
				}
			}
			return rewards;
		}
	}
	/// <summary>
	/// A timed boost of one of two kinds. A stat boost raises PlayerStatType by a percentage, and a
	/// daily-reward boost hands out Reward. Its length is stored as days, hours and minutes and
	/// read back as one TimeSpan.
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
			get { return durationDays; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { durationDays = value; }
		}
		private int durationHours;
		public int DurationHours
		{
			get { return durationHours; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { durationHours = value; }
		}
		private int durationMinutes;
		public int DurationMinutes
		{
			get { return durationMinutes; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { durationMinutes = value; }
		}
		public BoostType Type
		{
			get { return type; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { type = value; }
		}
		private BoostType type;
		public PlayerStats.Type PlayerStatType
		{
			get { return playerStatType; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { playerStatType = value; }
		}
		private PlayerStats.Type playerStatType;
		public LevelRewardData Reward
		{
			get { return reward; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { reward = value; }
		}
		private LevelRewardData reward;
		public int FrequencyHours
		{
			get { return frequencyHours; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { frequencyHours = value; }
		}
		private int frequencyHours;
		/// <summary>
		/// The boost's duration: DurationDays, DurationHours and DurationMinutes together.
		/// </summary>
		public System.TimeSpan Duration
		{
			// Seconds are always zero here; for example, 1 day, 2 hours and 30 minutes reads as
			// 1.02:30:00. TimeSpan carries hours or minutes above their range, so 0 days and 30
			// hours reads as 1.06:00:00.
			get { return new System.TimeSpan(durationDays, durationHours, durationMinutes, 0); }
		}
		/// <summary>
		/// First parameter of a stat boost: its PlayerStats.Type, as an int.
		/// </summary>
		public int Param1
		{
			// Casts the enum to its underlying int whatever Type is, so a daily-reward boost still
			// reports a stat here.
			get { return (int)playerStatType; }
		}
		/// <summary>
		/// Second parameter of a stat boost: the percentage it adds.
		/// </summary>
		public int Param2
		{
			get { return percent; }
		}
		/// <summary>
		/// Set by the stat-boost constructor. The other constructors leave it at 0.
		/// </summary>
		private int percent;
		/// <summary>
		/// Leaves every field at its default: a zero duration, and Type set to PlayerStat, the
		/// enum's first value.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public PlayerBoostItem()
		{
		}
		/// <summary>
		/// A boost lasting the given time (whole minutes are kept).
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public PlayerBoostItem(System.TimeSpan duration)
		{
			// Only days, hours and minutes are kept; seconds and smaller units are dropped. For
			// example, 1:30:45 becomes 0 days, 1 hour and 30 minutes, and Duration then reads
			// 01:30:00.
			durationDays = duration.Days;
			durationHours = duration.Hours;
			durationMinutes = duration.Minutes;
		}
		/// <summary>
		/// A stat boost: the stat, how long, and the percentage it adds.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public PlayerBoostItem(PlayerStats.Type playerStatType, System.TimeSpan duration, int percent) : this(duration)
		{
			// The duration is already set by this(duration). Type is then forced to PlayerStat, so
			// this constructor never builds a daily-reward boost.
			this.type = BoostType.PlayerStat;
			this.playerStatType = playerStatType;
			this.percent = percent;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen)
		{
		}
		/// <summary>
		/// A daily-reward boost yields its reward; a stat boost yields none.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override System.Collections.Generic.List<LevelRewardData> GetRewards(PlayerProfileComponent cmp)
		{
			System.Collections.Generic.List<LevelRewardData> rewards = new System.Collections.Generic.List<LevelRewardData>();
			// Both checks matter. A stat boost may still hold a Reward, and a daily-reward boost
			// with no Reward yields an empty list rather than a null entry. The stored Reward
			// instance itself goes into the list, so every call shares it.
			if (type == BoostType.DailyReward && reward != null)
			{
				rewards.Add(reward);
			}
			return rewards;
		}
	}
	/// <summary>
	/// An item whose purchase grants no reward data.
	/// </summary>
	public class PlayerRenameItem : Game.ShopItem
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Give(PlayerProfileComponent cmp, Game.Tracking.IncomeSource source, Game.Tracking.Screen screen)
		{
		}
		/// <summary>
		/// A rename yields no reward.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override System.Collections.Generic.List<LevelRewardData> GetRewards(PlayerProfileComponent cmp)
		{
			// Returns a new empty list rather than null, so callers can iterate over it or add to
			// it without a check.
			return new System.Collections.Generic.List<LevelRewardData>();
		}
	}
}
