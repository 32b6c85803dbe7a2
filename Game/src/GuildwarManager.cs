using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// The guild war's settings the profile's defense save reads, set by the template of the object that
	/// carries it (the game definition). The running one is Instance.
	/// </summary>
	[Component("Meta/GuildwarManager", false)]
	public class GuildwarManager : RunningInstanceComponent<GuildwarManager>
	{
		/// <summary>
		/// The hash of the current way of hashing a guild-war defense: a defense saved with another is built anew.
		/// </summary>
		public int guildwarDefenseHashCode;

		/// <summary>
		/// The current guild-war defense hash of the running settings (0 without them).
		/// </summary>
		public static int GuildwarDefenseHashCode
		{
			get { return Instance != null ? Instance.guildwarDefenseHashCode : 0; }
		}

		/// <summary>
		/// The guild's current matchup (its dates, its opponents' defense), null while the guild is in no war.
		/// </summary>
		[TemplateIgnore(true)]
		public MatchupInfo Matchup { get; set; }

		/// <summary>
		/// The opponents of the current matchup, one a node of the war map.
		/// </summary>
		public List<PlayerProfileComponent.GuildwarOpponent> ListData { get; } = new List<PlayerProfileComponent.GuildwarOpponent>();

		/// <summary>
		/// The war's phase at that time: none without a matchup, the matchup before its start, the war
		/// until its end, then completed.
		/// </summary>
		public EGuildWarStatus GetWarStatus(DateTime serverTime)
		{
			if (Matchup == null)
				return EGuildWarStatus.NONE;
			if (serverTime < Matchup.MatchupStartDate)
				return EGuildWarStatus.MATCHUP;
			if (serverTime < Matchup.MatchupEndDate)
				return EGuildWarStatus.WAR;
			return EGuildWarStatus.COMPLETED;
		}
	}

	/// <summary>
	/// A guild war's phase (GuildwarManager.GetWarStatus).
	/// </summary>
	public enum EGuildWarStatus
	{
		NONE,
		PREPARATION,
		MATCHUP,
		WARNING,
		WAR,
		COMPLETED,
		REWARDING
	}
}
