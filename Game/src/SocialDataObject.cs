/*
 * Holds one player's entry in a social list, built from a platform connection, a friend or clan
 * request, or ExtraSocialData, with each constructor mapping its own fields. Many properties have
 * only setters, so their values are read inside the class, where UpdateData copies them through
 * the backing fields. SocialDataList's add merges an incoming entry into an existing one with the
 * same Name through UpdateData. Each merge copies only the fields that carry a value, and booleans
 * can be turned on but never back off by merging.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using System;
using Ixtarex.OnlinePlatform;

namespace Game
{
	public class SocialDataObject
	{
		public const string ARTIFICIAL_FRIEND_CREDENTIAL = "friend";
		public const int RECRUITER_FRIEND_CODE_MIN_LVL = 10;

		/// <summary>
		/// Never assigned by the ExtraSocialData constructor or the artificial-friend constructor.
		/// UpdateData copies it only when it is not None.
		/// </summary>
		public SocialConnectionType Type;
		SocialConnectionSubtype subtype = SocialConnectionSubtype.None;
		public SocialConnectionSubtype Subtype
		{
			set
			{
				subtype = value;
			}
		}

		/// <summary>
		/// Starts as "" and the constructors skip null names, so Name stays non-null unless a
		/// caller passes one.
		/// </summary>
		string name = "";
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

		string alias = "";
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

		/// <summary>
		/// Has no initializer, so it stays null when no source gives an avatar. UpdateData copies
		/// any avatar other than "".
		/// </summary>
		string avatar;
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

		string fedId;
		public string FedId
		{
			get
			{
				return fedId;
			}
			private set
			{
				fedId = value;
			}
		}

		DateTime lastLogin;
		public DateTime LastLogin
		{
			get
			{
				return lastLogin;
			}
			private set
			{
				lastLogin = value;
			}
		}

		bool isOnline = false;
		public bool IsOnline
		{
			set
			{
				isOnline = value;
			}
		}

		string requestId;
		public string RequestId
		{
			get
			{
				return requestId;
			}
			private set
			{
				requestId = value;
			}
		}

		int? arenaScore = null;
		public int? ArenaScore
		{
			get
			{
				return arenaScore;
			}
			private set
			{
				arenaScore = value;
			}
		}

		int? mobaScore = null;
		public int? MobaScore
		{
			get
			{
				return mobaScore;
			}
			private set
			{
				mobaScore = value;
			}
		}

		int? arenaRank = null;
		public int? ArenaRank
		{
			set
			{
				arenaRank = value;
			}
		}

		int? mobaRank = null;
		public int? MobaRank
		{
			set
			{
				mobaRank = value;
			}
		}

		HeroDef championLending = null;
		public HeroDef ChampionLending
		{
			set
			{
				championLending = value;
			}
		}

		bool isChampionLendingLoaded = false;
		public bool IsChampionLendingLoaded
		{
			set
			{
				isChampionLendingLoaded = value;
			}
		}

		int battleRating;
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

		bool hasClan = false;
		public bool HasClan
		{
			set
			{
				hasClan = value;
			}
		}

		bool isRestricted;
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


		bool isCOPPA_GDPR_Restricted;
		public bool IsUnderCOPPA_GDPRRestriction
		{
			set
			{
				isCOPPA_GDPR_Restricted = value;
			}
		}


		bool unlocked;
		public bool isPrivateChatUnlocked
		{
			set
			{
				unlocked = value;
			}
		}
			

		/// <summary>
		/// Artificial entry built from local values. Type is left unassigned and Subtype defaults
		/// to ArtificialFriend.
		/// </summary>
		public SocialDataObject(string name, string avatar, int level, HeroDef championLending, SocialConnectionSubtype subType = SocialConnectionSubtype.ArtificialFriend)
		{
			this.Name = name;
			this.Avatar = avatar;
			this.Level = level;
			this.ChampionLending = championLending;
			this.Subtype = subType;
		}

		public SocialDataObject(SocialConnection connection)
		{
			this.Type = SocialConnectionType.Friend;
			// An enum-to-enum cast keeps the numeric value, so both subtype enums must number
			// their members alike.
			this.Subtype = (SocialConnectionSubtype)connection.Subtype;

			if (connection.ConnectionPrimarySearchString != null)
				this.Name = connection.ConnectionPrimarySearchString;

			if (connection.Attributes != null)
			{
				if (connection.Attributes.ContainsKey("Avatar"))
					this.Avatar = connection.Attributes["Avatar"];
				// int.Parse throws FormatException on non-numeric Level text, unlike the scores
				// below, which use TryParse.
				if (connection.Attributes.ContainsKey("Level"))
					this.Level = int.Parse(connection.Attributes["Level"]);

				int result;
				// A number sets the score, "" sets null, and any other text leaves the score at
				// its null start.
				if (connection.Attributes.ContainsKey("ArenaScore"))
				{
					if (int.TryParse(connection.Attributes["ArenaScore"], out result))
					{
						this.ArenaScore = result;
					}
					else if (connection.Attributes["ArenaScore"] == "")
					{
						this.ArenaScore = null;
					}
				}
				if (connection.Attributes.ContainsKey("MobaScore"))
				{
					if (int.TryParse(connection.Attributes["MobaScore"], out result))
					{
						this.MobaScore = result;
					}
					else if (connection.Attributes["MobaScore"] == "")
					{
						this.MobaScore = null;
					}
				}
				if (connection.Attributes.ContainsKey("FedId"))
					this.FedId = connection.Attributes["FedId"];

				long time = 0;
				// LastLogin holds Unix seconds. Text that does not parse falls back to the current
				// UTC time, so the entry counts as just logged in.
				this.LastLogin = long.TryParse(connection.Attributes["LastLogin"], out time) ? DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime : DateTime.UtcNow;
			}
		}

		public SocialDataObject(SocialRequestObject request, SocialConnectionType type)
		{
			this.Type = type;

			if (request is FriendRequestObject)
			{
				FriendRequestObject friend = request as FriendRequestObject;
				this.Avatar = friend.SenderAvatar;
				if (friend.SenderPrimaryName != null)
					this.Name = friend.SenderPrimaryName;
				this.Level = friend.SenderLevel;
				this.ArenaScore = friend.SenderArenaScore;
				this.MobaScore = friend.SenderMobaScore;
				int result;
				// Only an Unlocked value that parses to 1 unlocks private chat; a missing or
				// different value leaves it locked.
				if (friend.Attributes.ContainsKey("Unlocked"))
				{
					if (int.TryParse(friend.Attributes["Unlocked"], out result))
					{
						this.unlocked = result == 1;
					}
					else
					{
						this.unlocked = false;
					}
				}
				else
				{
					this.unlocked = false;
				}
				// A request with no avatar and level 0 whose name is null or "" gets a placeholder
				// name. A request Id of "42" gives "sender Name42". A null avatar does not match
				// "" and gets no placeholder.
				if (this.Avatar == "" && this.Level == 0)
				{
					if (this.Name == null)
					{
						this.Name = "sender Name" + request.Id;
					}
					else if (this.Name == "")
					{
						this.Name = "sender Name" + request.Id;
					}
				}
				if (friend.Attributes != null)
				{
					if (friend.Attributes.ContainsKey("HasClan"))
						this.HasClan = bool.Parse(friend.Attributes["HasClan"]);

					if (friend.Attributes.ContainsKey("IsRestricted"))
						this.IsRestricted = bool.Parse(friend.Attributes["IsRestricted"]);

						

					if (friend.Attributes.ContainsKey("IsUnderGDPR"))
					{
						this.IsUnderCOPPA_GDPRRestriction = bool.Parse(friend.Attributes["IsUnderGDPR"]);
					}
					else
					{
						this.IsUnderCOPPA_GDPRRestriction = false;
					}

				}
			}
			else if (request is ClanRequestObject)
			{
				ClanRequestObject clan = request as ClanRequestObject;
				this.Avatar = clan.SenderAvatar;
				if (clan.SenderPrimaryName != null)
					this.Name = clan.SenderPrimaryName;
				this.Level = clan.SenderLevel;
				// Overwrites the primary name set above. Family name "X" with name "Y" gives "X
				// Y"; a null or empty family name gives "Y".
				this.Name = clan.SenderFamilyName == null || clan.SenderFamilyName == ""
					? clan.SenderName
					: clan.SenderFamilyName + " " + clan.SenderName;

				if (clan.Attributes.ContainsKey("IsRestricted"))
					this.IsRestricted = bool.Parse(clan.Attributes["IsRestricted"]);

					
			}
		}

		/// <summary>
		/// Type is left unassigned here, and the suggestion's Credential becomes RequestId.
		/// </summary>
		public SocialDataObject(ExtraSocialData suggestion, SocialConnectionSubtype subtype)
		{
			if (suggestion.Name != null)
				this.Name = suggestion.Name;

			this.Avatar = suggestion.Avatar;
			this.Level = suggestion.Level;
			this.RequestId = suggestion.Credential;
			this.ArenaScore = suggestion.ArenaScore;
			this.ArenaRank = suggestion.ArenaRank;
			this.MobaScore = suggestion.MobaScore;
			this.MobaRank = suggestion.MobaRank;
			this.isPrivateChatUnlocked = suggestion.isPrivateChatUnlocked;
			this.Subtype = subtype;

			if (suggestion.ChampionLendingHero != null)
				this.ChampionLending = suggestion.ChampionLendingHero;

			// Marked loaded whenever loadout info is present, even if no hero came with it.
			if (suggestion.ChampionLendingInfo != null)
				this.IsChampionLendingLoaded = true;

			this.BattleRating = suggestion.BattleRating;
			this.HasClan = suggestion.HasClan;
			this.IsRestricted = suggestion.IsRestricted;

			this.IsUnderCOPPA_GDPRRestriction = suggestion.IsUnderCOPPA_GDPRRestriction;

		}

		/// <summary>
		/// Merges newer data field by field. Level is copied even at 0, BattleRating only above 0,
		/// and each boolean only when it is true. An entry at level 12 merged with level 0 becomes
		/// 0.
		/// </summary>
		public void UpdateData(SocialDataObject newData)
		{
			if (newData.Type != SocialConnectionType.None)
				this.Type = newData.Type;

			if (newData.Name != null)
				this.Name = newData.Name;

			if (newData.Avatar != "")
				this.Avatar = newData.Avatar;

			if (newData.Level >= 0)
				this.Level = newData.Level;

			if (newData.RequestId != null)
				this.RequestId = newData.RequestId;
			
			if (newData.isOnline)
				this.IsOnline = newData.isOnline;

			if (newData.LastLogin != default(DateTime))
				this.LastLogin = newData.LastLogin;

			if (newData.ArenaScore != null)
				this.ArenaScore = newData.ArenaScore;

			// Reads the backing field, because ArenaRank has no getter.
			if (newData.arenaRank != null)
				this.ArenaRank = newData.arenaRank;

			if (newData.MobaScore != null)
				this.MobaScore = newData.MobaScore;

			if (newData.mobaRank != null)
				this.MobaRank = newData.mobaRank;

			if (newData.unlocked)
				this.isPrivateChatUnlocked = newData.unlocked;
			

			if(newData.championLending != null)
				this.ChampionLending = newData.championLending;
			
			if(newData.isChampionLendingLoaded)
				this.IsChampionLendingLoaded = newData.isChampionLendingLoaded;

			if(newData.BattleRating > 0)
				this.BattleRating = newData.BattleRating;

			if (newData.hasClan)
				this.HasClan = newData.hasClan;

			if (newData.isRestricted)
				this.IsRestricted = newData.isRestricted;

			if (newData.isCOPPA_GDPR_Restricted)
				this.IsUnderCOPPA_GDPRRestriction = newData.isCOPPA_GDPR_Restricted;
			
		}

		/// <summary>
		/// Same merge rules as the other overload, from raw suggestion data. Type is left
		/// untouched, and Credential maps to RequestId.
		/// </summary>
		public void UpdateData(ExtraSocialData newData)
		{			
			if (newData.Name != null)
				this.Name = newData.Name;

			if (newData.Avatar != "")
				this.Avatar = newData.Avatar;

			if (newData.Level >= 0)
				this.Level = newData.Level;

			if (newData.Credential != null)
				this.RequestId = newData.Credential;

			if (newData.ArenaScore != null)
				this.ArenaScore = newData.ArenaScore;

			if (newData.ArenaRank != null)
				this.ArenaRank = newData.ArenaRank;

			if (newData.MobaScore != null)
				this.MobaScore = newData.MobaScore;

			if (newData.MobaRank != null)
				this.MobaRank = newData.MobaRank;

			if (newData.isPrivateChatUnlocked)
				this.isPrivateChatUnlocked = newData.isPrivateChatUnlocked;

			if (newData.ChampionLendingHero != null)
				this.ChampionLending = newData.ChampionLendingHero;

			if (newData.ChampionLendingInfo != null)
				this.IsChampionLendingLoaded = true;

			if (newData.BattleRating > 0)
				this.BattleRating = newData.BattleRating;

			if (newData.HasClan)
				this.HasClan = newData.HasClan;

			if (newData.IsRestricted)
				this.IsRestricted = newData.IsRestricted;

			if (newData.IsUnderCOPPA_GDPRRestriction)
				this.IsUnderCOPPA_GDPRRestriction = newData.IsUnderCOPPA_GDPRRestriction;
			
		}

		/// <summary>
		/// Sets both values unconditionally, so a null requestId clears the stored one.
		/// </summary>
		public void UpdateData(SocialConnectionType type, string requestId)
		{
			this.Type = type;
			this.RequestId = requestId;
		}
	}
}
