using System.Linq;

namespace Game
{
	public partial class GameClanComponent
	{
		/// <summary>
		/// The stat a guild level's bonus is told by (the GuildStats table's Clanstat column).
		/// </summary>
		public enum Clanstat
		{
			None,
			Health
		}

		/// <summary>
		/// The guild stats row of the player's clan's level; null without a clan or a row of its level.
		/// </summary>
		public ClanStatsBonusData CurrentPlayerGuild
		{
			get
			{
				int level;
				if (Clan == null || clanStatsBonusDataList == null || !Clan.CustomProperties.GetValue(LEVEL_PROPNAME, out level))
					return null;
				return clanStatsBonusDataList.FirstOrDefault(row => row.Level == level);
			}
		}

		/// <summary>
		/// The guild stats row the clan's next upgrade reaches: that of the level above, the current one at the
		/// top level.
		/// </summary>
		public ClanStatsBonusData NewPlayerGuild
		{
			get
			{
				ClanStatsBonusData current = CurrentPlayerGuild;
				if (current == null)
					return null;
				return clanStatsBonusDataList.FirstOrDefault(row => row.Level == current.Level + 1) ?? current;
			}
		}
	}
}
