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
			// LastLogin is setter-only, and nothing in this class reads the stored value.
			set
			{
				lastLogin = value;
			}
		}
		string fed_id;
		[JsonProperty(PropertyName = "FedId")]
		public string FedId
		{
			get
			{
				return fed_id;
			}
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

		/// <summary>
		/// Extra data carrying only a message (a notification's text).
		/// </summary>
		internal ExtraSocialData(string message)
		{
			this.message = message;
		}

		/// <summary>
		/// Extra data of a clan answer: its message and the clan it is about.
		/// </summary>
		internal ExtraSocialData(string message, string clanId)
		{
			this.message = message;
			this.clanId = clanId;
		}

		string message;
		[JsonProperty(PropertyName = "Message")]
		public string Message
		{
			get
			{
				return message;
			}
			private set
			{
				message = value;
			}
		}

		string clanId;
		[JsonProperty(PropertyName = "ClanId")]
		public string ClanId
		{
			get
			{
				return clanId;
			}
			private set
			{
				clanId = value;
			}
		}

		/// <summary>
		/// Data of the sender's own, handed back unchanged in the answer to its request.
		/// </summary>
		string customData;
		[JsonProperty(PropertyName = "CustomData")]
		public string CustomData
		{
			get
			{
				return customData;
			}
			set
			{
				customData = value;
			}
		}

		/// <summary>
		/// The text a clan join request asks to be sent back when it is accepted, and whether
		/// it is sent without the player's answer.
		/// </summary>
		string acceptText;
		[JsonProperty(PropertyName = "AcceptText")]
		public string AcceptText
		{
			get
			{
				return acceptText;
			}
			private set
			{
				acceptText = value;
			}
		}

		bool autoAccept;
		[JsonProperty(PropertyName = "AutoAccept")]
		public bool AutoAccept
		{
			get
			{
				return autoAccept;
			}
			private set
			{
				autoAccept = value;
			}
		}

		/// <summary>
		/// The sender line of a clan answer made from this data: the player's name and fed id
		/// joined with ':' (as the clan's other answers send it), then the text given.
		/// </summary>
		public string SubString(string suffix)
		{
			return string.Join(":", new string[] { Name, FedId }) + suffix;
		}
	}
}
