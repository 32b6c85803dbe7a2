using System.Runtime.CompilerServices;

namespace Game
{
	// The results of the game server's commands (GameCmdComponent), each read from the command's JSON reply
	// by its field names.

	/// <summary>
	/// A command's result that only says whether it went through: result is RESULT_OK on success.
	/// </summary>
	public class GameCmdGenericResult : GameCmdResponse
	{
		public const string RESULT_OK = "OK";

		public string result;
	}

	/// <summary>
	/// The result of gameCmdLocalBuyItem: the item's reward and the store's answer.
	/// </summary>
	public class GameCmdLocalBuyItemResult : GameCmdResponse
	{
		public enum Result
		{
			OK,
			King_LIVEOPS
		}

		public Result result;
		public string liveops_store_id;
		public System.Collections.Generic.List<LevelRewardData> reward;
	}

	/// <summary>
	/// The result of gameCmdLocalUpdateIapLimitation.
	/// </summary>
	public class GameCmdLocalUpdateIapLimitationResult : GameCmdResponse
	{
		public enum Result
		{
			OK
		}

		public Result result;
	}

	/// <summary>
	/// The result of gameCmdLocalChangeTutorialStep: the server's message.
	/// </summary>
	public class GameCmdLocalChangeTutorialStepResult : GameCmdResponse
	{
		public string message;
	}

	/// <summary>
	/// The result of gameCmdLocalChangePlayername: "OK" or the refusal, and the name as the server fixed it.
	/// </summary>
	public class GameCmdLocalChangePlayernameResult : GameCmdResponse
	{
		public string result;
		public string valid_player_name;
	}

	/// <summary>
	/// The result of gameCmdLocalRevive.
	/// </summary>
	public class GameCmdLocalReviveResult : ReviveRequestResponse
	{
	}

	/// <summary>
	/// The result of gameCmdLocalCollectSocialChest, with the title the reward pop-up shows.
	/// </summary>
	public class GameCmdLocalCollectSocialChestResult : CollectSocialChestRequestResponse
	{
		public string title;
	}

	/// <summary>
	/// The result of a mission start (gameCmdLocalStart[Fake][Arena]Mission): Result is COMPLETED when the
	/// mission was started.
	/// </summary>
	public class LevelMissionStartResult : GameCmdResponse
	{
		public const string COMPLETED = "COMPLETED";

		public string Result;
		public string Mission;
		public string Scenario;
		public bool currentSpinsExhausted;
		public bool isNewSave;
	}
}
