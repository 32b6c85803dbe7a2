/*
 * Holds the settings of one gacha offer for the user interface. Nearly all fields are reachable
 * only through write-only setters, so a builder fills them one by one, and only Id and
 * PaymentIndex can be read back. The GachaData constructor copies just the Id and takes the
 * payment index from the caller. Every other field keeps its default until its setter runs.
 */
using Game;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Gacha.VO
{
	public class GachaVO : VariableObject
	{
		/// <summary>
		/// Read and written through Id; the GachaData constructor fills it from gacha.Id.
		/// </summary>
		private string id;

		private string debugName;

		private string primaryCurrencyId;

		private int primaryCurrencyQty;

		private string secondaryCurrencyId;

		private int secondaryCurrencyQty;

		private string lootTableName;

		private int displayOrder;

		private bool displayIfNoCurrency;

		private string icon;

		private string descriptionId;

		private string titleId;

		private string tipId;

		private GachaTab tabId;

		private string image;

		private bool isDownloadedImage;

		private string frameColor;

		private string textColor;

		/// <summary>
		/// The MinStar and MaxStar setters store any pair as given, so keeping minStar no higher
		/// than maxStar is up to the caller; tierMin and tierMax work the same way.
		/// </summary>
		private int minStar;

		private int maxStar;

		private int chanceNum;

		private int tierMin;

		private int tierMax;

		private bool isTableValid;

		private int paymentIndex;

		private int currencyAmount;

		/// <summary>
		/// The setter stores the caller's list reference without copying it, so later changes to
		/// that list or its inner lists show through here.
		/// </summary>
		private List<List<ChampionVO>> weeklyChampions;

		/// <summary>
		/// Set the first time the bridge processes this offer (its GACHA_RAKE_WAS_UP_SEEN preference was 0).
		/// </summary>
		private bool rakinUpRecentlyChanged;

		public string Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public string DebugName
		{
			set
			{
				this.debugName = value;
			}
		}

		public string PrimaryCurrencyId
		{
			set
			{
				this.primaryCurrencyId = value;
			}
		}

		public int PrimaryCurrencyQty
		{
			set
			{
				this.primaryCurrencyQty = value;
			}
		}

		public string SecondaryCurrencyId
		{
			set
			{
				this.secondaryCurrencyId = value;
			}
		}

		public int SecondaryCurrencyQty
		{
			set
			{
				this.secondaryCurrencyQty = value;
			}
		}

		public string LootTableName
		{
			set
			{
				this.lootTableName = value;
			}
		}

		public int DisplayOrder
		{
			set
			{
				this.displayOrder = value;
			}
		}

		public bool DisplayIfNoCurrency
		{
			set
			{
				this.displayIfNoCurrency = value;
			}
		}

		public string Icon
		{
			set
			{
				this.icon = value;
			}
		}

		public string DescriptionId
		{
			set
			{
				this.descriptionId = value;
			}
		}

		public string TitleId
		{
			set
			{
				this.titleId = value;
			}
		}

		public string TipId
		{
			set
			{
				this.tipId = value;
			}
		}

		public GachaTab TabId
		{
			set
			{
				this.tabId = value;
			}
		}

		public string Image
		{
			set
			{
				this.image = value;
			}
		}

		private bool IsDownloadedImage
		{
			set
			{
				this.isDownloadedImage = value;
			}
		}

		public string FrameColor
		{
			set
			{
				this.frameColor = value;
			}
		}

		public string TextColor
		{
			set
			{
				this.textColor = value;
			}
		}

		public int MinStar
		{
			set
			{
				this.minStar = value;
			}
		}

		public int MaxStar
		{
			set
			{
				this.maxStar = value;
			}
		}

		public int ChanceNum
		{
			set
			{
				this.chanceNum = value;
			}
		}

		public int TierMin
		{
			set
			{
				this.tierMin = value;
			}
		}

		public int TierMax
		{
			set
			{
				this.tierMax = value;
			}
		}

		public bool IsTableValid
		{
			set
			{
				this.isTableValid = value;
			}
		}

		public int PaymentIndex
		{
			get
			{
				return this.paymentIndex;
			}
			set
			{
				this.paymentIndex = value;
			}
		}

		public int CurrencyAmount
		{
			set
			{
				this.currencyAmount = value;
			}
		}

		public List<List<ChampionVO>> WeeklyChampions
		{
			set
			{
				this.weeklyChampions = value;
			}
		}

		public bool RakinUpRecentlyChanged
		{
			set
			{
				this.rakinUpRecentlyChanged = value;
			}
		}

		/// <summary>
		/// Leaves every field at its default (null, 0 or false) for the setters to fill.
		/// </summary>
		public GachaVO()
		{
		}

		/// <summary>
		/// A null gacha throws NullReferenceException when its Id is read. The other settings, such
		/// as currencies, images and star range, are not copied and stay at their defaults.
		/// </summary>
		public GachaVO(GachaData gacha, int paymentIndex)
		{
			this.Id = gacha.Id;
			// Taken from the argument rather than from gacha, so one GachaData can yield several
			// objects that differ only in this index.
			this.PaymentIndex = paymentIndex;
		}
	}
}
