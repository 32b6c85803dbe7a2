using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using static Game.PlayerProfileComponent;

namespace UserInterface.Bridges.AsyncPVP.VO
{
	/// <summary>
	/// Opponent data plus the details of one revenge match. Made with no data, the base runs with
	/// null data and every field starts at its default until a setter writes it.
	/// </summary>
	public class RevengeOpponentVO : AsyncOpponentVO
	{
		private int revengeId;
		private bool isWon;
		private string guildAlias;
		private DateTime matchTime;
		private int matchScore;
		private TimeSpan matchTimeSpan;
		private List<ChampionVO> attackLoadout;
		private ArenaRevengeOpponent.RevengeStatus status;

		public int RevengeId
		{
			set { revengeId = value; }
		}

		public bool IsWon
		{
			get { return isWon; }
			set { isWon = value; }
		}

		public string GuildAlias
		{
			set { guildAlias = value; }
		}

		public DateTime MatchTime
		{
			get { return matchTime; }
			set { matchTime = value; }
		}

		public int MatchScore
		{
			get { return matchScore; }
			set { matchScore = value; }
		}

		public TimeSpan MatchTimeSpan
		{
			set { matchTimeSpan = value; }
		}

		public List<ChampionVO> AttackLoadout
		{
			set { attackLoadout = value; }
		}

		public ArenaRevengeOpponent.RevengeStatus Status
		{
			set { status = value; }
		}

		public RevengeOpponentVO()
		{
		}

		/// <summary>
		/// The revenge of the player who attacked: the opponent's data of its record.
		/// </summary>
		public RevengeOpponentVO(ArenaRevengeOpponent data) : base(data)
		{
		}
	}
}
