using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using System;

namespace Game
{
	/// <summary>
	/// Newtonsoft.Json fills the [JsonProperty] members, mapping JSON keys such as "PlayerName"
	/// onto Name. The attribute lets it use the private setters.
	/// </summary>
	public class ExtraSocialData
	{
		string name;
		[JsonProperty(PropertyName = "PlayerName")]
		public string Name
		{
			get
			{
				return name;
			}
			private set
			{
				name = value;
			}
		}

		string searchName;
		[JsonProperty(PropertyName = "SearchName")]
		public string SearchName
		{
			get
			{
				return searchName;
			}
			private set
			{
				searchName = value;
			}
		}

		string alias;
		[JsonProperty(PropertyName = "Alias")]
		public string Alias
		{
			get
			{
				return alias;
			}
			private set
			{
				alias = value;
			}
		}

		string avatar;
		[JsonProperty(PropertyName = "Avatar")]
		public string Avatar
		{
			get
			{
				return avatar;
			}
			private set
			{
				avatar = value;
			}
		}

		int level;
		[JsonProperty(PropertyName = "Level")]
		public int Level
		{
			get
			{
				return level;
			}
			private set
			{
				level = value;
			}
		}

		string credential;
		[JsonProperty(PropertyName = "Credential")]
		public string Credential
		{
			get
			{
				return credential;
			}
			private set
			{
				credential = value;
			}
		}

		int battleRating;
		[JsonProperty(PropertyName = "BattleRating")]
		public int BattleRating
		{
			get
			{
				return battleRating;
			}
			private set
			{
				battleRating = value;
			}
		}
		DateTime lastLogin;
		[JsonProperty(PropertyName = "LastLogin")]
		public DateTime LastLogin
		{
			// LastLogin and FedId are setter-only, and nothing in this class reads the stored
			// values.
			set
			{
				lastLogin = value;
			}
		}
		string fed_id;
		[JsonProperty(PropertyName = "FedId")]
		public string FedId
		{
			set
			{
				fed_id = value;
			}
		}

		/// <summary>
		/// The members without [JsonProperty] are still matched by property name during
		/// deserialization, because they are public with public setters.
		/// </summary>
		public LoadoutDataSimplified ChampionLendingInfo { get; set; }
		public HeroDef ChampionLendingHero { get; set; }

		#region Score/ranking

		public int? ArenaScore
		{
			get
			{
				return arenaScore;
			}
			set
			{
				arenaScore = value;
			}
		}

		public int? ArenaRank
		{
			get
			{
				return arenaRank;
			}
			set
			{
				arenaRank = value;
			}
		}

		public int? MobaScore
		{
			get
			{
				return mobaScore;
			}
			set
			{
				mobaScore = value;
			}
		}

		public int? MobaRank
		{
			get
			{
				return mobaRank;
			}
			set
			{
				mobaRank = value;
			}
		}

		int? arenaScore;
		int? arenaRank;
		int? mobaScore;
		int? mobaRank;

		#endregion


		#region Restrictions
		public bool IsRestricted
		{
			get
			{
				return isRestricted;
			}
			set
			{
				isRestricted = value;
			}
		}

		bool isRestricted;


		public bool HasClan
		{
			get
			{
				return hasClan;
			}
			set
			{
				hasClan = value;
			}
		}

		bool hasClan;


		public bool IsUnderCOPPA_GDPRRestriction
		{
			get
			{
				return isCOPPA_GDPR_Restricted;
			}
			set
			{
				isCOPPA_GDPR_Restricted = value;
			}
		}

		bool isCOPPA_GDPR_Restricted;


		public bool isPrivateChatUnlocked
		{
			get
			{
				return isUnlocked;
			}
			set
			{
				isUnlocked = value;
			}
		}

		bool isUnlocked;

		#endregion

		/// <summary>
		/// Internal, so code outside this assembly cannot create instances directly.
		/// </summary>
		internal ExtraSocialData()
		{
		}
	}
}
