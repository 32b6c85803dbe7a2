/*
 * Guild arena league view object that extends ArenaLeagueVO and can be built from an arena table
 * guild reward entry or a league entry.
 */
using Game;

namespace UserInterface.Bridges.AsyncPVP.VO
{
	public class ArenaGuildLeagueVO : ArenaLeagueVO
	{
		private int _rankTo;
		private float _percent;

		public int RankTo { set { } }
		public float Percent { set { } }

		public ArenaGuildLeagueVO(ArenaTableComponent.ArenaGuildRewardInfo data)
		{
		}

		public ArenaGuildLeagueVO(ArenaTableComponent.LeagueInfo data)
		{
		}
	}
}
