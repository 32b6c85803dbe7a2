/*
 * A time-limited exclusive summon event. It holds its summon table as TableLineInfo rows, the ways
 * to pay for summons as PaymentInfo entries, ten display and table overrides, and the offer and
 * gacha event it is tied to. Each override has a key text among the constants and a private field,
 * and the class also keeps a processed flag and a list of featured champions.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	public class TimeLimitedExclusiveSummon : GameTimeLimitedEvent
	{
		/// <summary>
		/// One row of the summon table: an id and tier, a normal and an awakened rate, a lock flag,
		/// a min/max amount pair, five element flags, six class flags (Tank to Fighter), champions
		/// to avoid, two compatibility flags and a description.
		/// </summary>
		public class TableLineInfo
		{
			public string Id;

			public int Tier;

			public float AwakenedRate;

			public float Rate;

			public bool Locked;

			public int MinAmount;

			public int MaxAmount;

			public bool Fire;

			public bool Water;

			public bool Nature;

			public bool Light;

			public bool Dark;

			public List<string> AvoidChampion;

			public bool MobaCompatible;

			public bool OtherCompatible;

			public string Description;

			public bool Tank;

			public bool Support;

			public bool Marksman;

			public bool Assassin;

			public bool Mage;

			public bool Fighter;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public TableLineInfo()
			{
			}
		}

		/// <summary>
		/// One way to pay for summons: a quantity of a primary currency and of a secondary
		/// currency, and the number of summons given in SummonQuantity.
		/// </summary>
		public class PaymentInfo
		{
			public string PrimaryCurrency;

			public int PrimaryCurrencyQuantity;

			public string SecondaryCurrency;

			public int SecondaryCurrencyQuantity;

			public int SummonQuantity;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public PaymentInfo()
			{
			}
		}

		/// <summary>
		/// These key texts pair one-to-one with the ten override fields below, matching by order
		/// and by name, for example title_override with titleOverride and art_override with
		/// artAssetOverride.
		/// </summary>
		public const string TITLE_KEY = "title_override";

		public const string SHORT_DESC_KEY = "short_desc_override";

		public const string LONG_DESC_KEY = "long_desc_override";

		public const string DROP_RATE_DESC_KEY = "drop_rate_description";

		public const string COST_KEY = "cost_override";

		public const string ASSET_KEY = "art_override";

		public const string ASSET_IRIS_KEY = "art_iris_override";

		public const string CHAMPION_ID_KEY = "champion_override";

		public const string TABLE_ID_KEY = "table_override";

		public const string DISPLAY_ORDER_KEY = "display_order_override";

		/// <summary>
		/// A fixed summon table name, kept as a constant apart from the per-event tableIdOverride.
		/// </summary>
		public const string EXCLUSIVE_SUMMON_TABLE = "PremiumNinjaFrog";

		private string titleOverride;

		private string shortDescOverride;

		private string longDescOverride;

		private string dropRateDescOverride;

		/// <summary>
		/// Cost and display order are the two overrides held as ints; the other eight are strings.
		/// </summary>
		private int costOverride;

		private string artAssetOverride;

		private string artIrisAssetOverride;

		private string championIdOverride;

		private string tableIdOverride;

		private int displayOrderOverride;

		private bool processed;

		private List<string> featuredChampions;

		/// <summary>
		/// The table rows and the payment choices. Both are null until assigned, because the
		/// constructor creates neither list.
		/// </summary>
		public List<TimeLimitedExclusiveSummon.TableLineInfo> TableInfo;

		public List<TimeLimitedExclusiveSummon.PaymentInfo> Payments;

		/// <summary>
		/// The event's offer: its id (as the player's played offers list it), how many times a player
		/// may buy it (a number), the id of the notification event that must be running for it, and
		/// the id of the gacha event it offers.
		/// </summary>
		public string OfferId;

		public string MaxUses;

		public string NotificationId;

		public string OfferingEvent;

		public string TitleOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string ShortDescOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string LongDescOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string DropRateDescOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int CostOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string ArtAssetOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string ArtIrisAssetOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string ChampionIDOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string TableIDOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int DisplayOrderOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool IsProcessed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		private bool isProcessed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public List<string> FeaturedChampions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetIsProcessed(bool value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CleanOnFinish(PlayerProfileComponent profile)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedExclusiveSummon()
		{
		}
	}
}
