namespace Game
{
	using System;
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	public class MatchupLog
	{
		public int MatchupId = 0;
		public int SeasonId = 0;

		public string OppClanId;

		public bool Victory;
		public bool Defense;

		public int Score;

		public DateTime DelayDate;
		public DateTime EndDate;

		/// <summary>
		/// No initializer. It stays null unless assigned or present in the JSON.
		/// </summary>
		public List<BattleLog> BattleLogs;

		// Denormalized/cached clan data for better performance
		// Used by Leaderboards to quickly fetch participating clans in a war
		public string AttGuild;
		public string AttGuildTag;
		public string DefGuild;
		public string DefGuildTag;

		public float ThresholdHP; // the guild's HP needed to win the mission (if matchup attack, should always be 100%)
		public float HP; // guild defense remaining HP

		/// <summary>
		/// MatchupId, SeasonId and Lvl keep their defaults of 0 when absent from the JSON.
		/// </summary>
		public int Lvl; // season level of the mission

		public bool Dsq; // Disqualified: attack count will not display this log 
						 // and this log will be detailed in a separate section

		public int StolenPoints; // points taken from the opponent in this matchup

		/// <summary>
		/// The opponent guild's branding, as the server sends it; null when it sent none.
		/// </summary>
		public GuildBranding Branding;

		public class GuildBranding
		{
			public int Level;
		}

		/// <summary>
		/// The kind of the log: the guild attacked, or it defended.
		/// </summary>
		public const int TypeManualAttack = 0;
		public const int TypeDefense = 1;
		public int Type { get { return Defense ? TypeDefense : TypeManualAttack; } }

		/// <summary>
		/// The opponent guild's name and tag, from the cached clan data above.
		/// </summary>
		public string Guildname { get { return Defense ? AttGuild : DefGuild; } }
		public string Name { get { return Defense ? AttGuildTag : DefGuildTag; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetValidEndDate(DateTime now)
		{
					}
	}
}
