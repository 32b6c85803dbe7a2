/*
 * Plain data holders for starting missions and for arena and guild war opponent lookups.
 * BaseStartMissionArgs carries the level, team, leader trait and mission redirection shared by
 * every start request. Its subclasses add a selected friend, an arena opponent with revenge data,
 * or a second guild war round. The result types carry opponent names and spawn loadouts. Many
 * members have setters only, so values can be filled in but are not read back through these types.
 */
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Identifies a level by type, scenario, mission, difficulty and path.
	/// </summary>
	public class LevelDescriptor
	{
		private LevelType levelType;
		private string scenario;
		private string mission;
		private Difficulty difficulty;
		private string levelPath;

		public LevelType LevelType { get => levelType; set => levelType = value; }
		public string Scenario { get => scenario; set => scenario = value; }
		public string Mission { get => mission; set => mission = value; }
		public Difficulty Difficulty { get => difficulty; set => difficulty = value; }
		/// <summary>
		/// Write-only, unlike the other four properties, which can also be read.
		/// </summary>
		public string LevelPath { set => levelPath = value; }
	}

	public class BaseStartMissionArgs : TransactionArgs
	{
		public LevelDescriptor LevelDesc;
		/// <summary>
		/// A field with no initialiser, so it stays null until the caller assigns a list.
		/// </summary>
		public List<int> CurrentTeamUniqueIDs;
		public int LeaderTraitIdx;
		public MissionRedirection Redirection;

		/// <summary>
		/// These four flags default to false through their initialisers and can only be changed
		/// through the setters below.
		/// </summary>
		private bool isFake = false;
		private bool useSpeedStone = false;
		private bool isAutoReplay = false;
		private string tutorialStep = "";

		public bool IsFake { set => isFake = value; }
		public bool UseSpeedStone { set => useSpeedStone = value; }
		public bool IsAutoReplay { set => isAutoReplay = value; }
		public string TutorialStep { set => tutorialStep = value; }
	}

	public class StartMissionArgs : BaseStartMissionArgs
	{
		public string selectedFriend;
	}

	public class StartArenaMissionArgs : BaseStartMissionArgs
	{
		private string opponentFedId;
		private bool isRevenge = false;
		/// <summary>
		/// Defaults pair with isRevenge being false, so a plain arena start needs neither setter.
		/// </summary>
		private int revengeId = 0;

		public string OpponentFedId { set => opponentFedId = value; }
		public bool IsRevenge { set => isRevenge = value; }
		public int RevengeId { set => revengeId = value; }
	}

	public class GetArenaOpponentLoadoutArgs : TransactionArgs
	{
		private string opponentFedId;
		private bool isRevenge = false;

		public string OpponentFedId { set => opponentFedId = value; }
		public bool IsRevenge { set => isRevenge = value; }
	}

	public class GetArenaOpponentLoadoutResult : TransactionResult
	{
		private string arenaOpponentName;
		private string defenseTeamId;
		private LoadoutHeroCollection spawnInfos;
		private StartMissionStatus subStatus;

		/// <summary>
		/// Name, defense team and spawn infos can be read back; SubStatus can only be set.
		/// </summary>
		public string ArenaOpponentName { get => arenaOpponentName; set => arenaOpponentName = value; }
		public string DefenseTeamId { get => defenseTeamId; set => defenseTeamId = value; }
		public LoadoutHeroCollection SpawnInfos { get => spawnInfos; set => spawnInfos = value; }
		public StartMissionStatus SubStatus { set => subStatus = value; }
	}

	public class StartGuildWarMissionArgs : BaseStartMissionArgs
	{
		/// <summary>
		/// Round-two counterparts of the team list and leader trait index inherited from
		/// BaseStartMissionArgs.
		/// </summary>
		public List<int> CurrentTeamUniqueIDsRound2;
		public int LeaderTraitIdxRound2;

		private string opponentFedId;

		public string OpponentFedId { set => opponentFedId = value; }
	}

	public class GetGuildWarOpponentLoadoutResult : TransactionResult
	{
		private string opponentName;
		private LoadoutHeroCollection round1SpawnInfos;
		private LoadoutHeroCollection round2SpawnInfos;
		/// <summary>
		/// Maps string keys to int values and stays null until assigned through the setter.
		/// </summary>
		private Dictionary<string, int> defenseGuardiansSkills;
		private StartMissionStatus subStatus;

		public string OpponentName { set => opponentName = value; }
		public LoadoutHeroCollection Round1SpawnInfos { set => round1SpawnInfos = value; }
		public LoadoutHeroCollection Round2SpawnInfos { set => round2SpawnInfos = value; }
		public Dictionary<string, int> DefenseGuardiansSkills { set => defenseGuardiansSkills = value; }
		public StartMissionStatus SubStatus { set => subStatus = value; }
	}
}
