using System.Collections.Generic;
using Game;

namespace UserInterface.Managers
{
	/// <summary>
	/// The first-time stages (FTUE) the player goes through, which the menus read and drive as
	/// FTUEManager (a file alias of this class): each stage is the tutorial of the same id.
	/// </summary>
	public partial class TutorialManager
	{
		public enum FTUEStage
		{
			FTUE_TRAINING_ROAD,
			FTUE_OPEN_MOBA,
			FTUE_INGAME_DAILY_EVENT_MOBA,
			FTUE_BLOCK_WIN_MOBA,
			FTUE_BLOCK_GOLEM_INCOMING_EVENT,
			FTUE_BLOCK_KALI_INCOMING_EVENT,
			FTUE_BLOCK_WIN_BUILD_POWER,
		}

		private static readonly HashSet<FTUEStage> _endedStages = new HashSet<FTUEStage>();

		/// <summary>
		/// The stage the player is at; null before any stage started and once the current one ended.
		/// </summary>
		public static FTUEStage? currentStage { get; set; }

		/// <summary>
		/// While it is set, the menus count the player on the training road stage.
		/// </summary>
		public static object cavan { get; set; }

		/// <summary>
		/// Whether the stage was played through or skipped (and not started over since).
		/// </summary>
		public static bool IsStageEnded(FTUEStage stage)
		{
			return _endedStages.Contains(stage);
		}

		/// <summary>
		/// The stage becomes the current one and its tutorial begins on the root's tutorial manager; an
		/// ended stage starts nothing until reInitStage.
		/// </summary>
		public static void startStage(FTUEStage stage)
		{
			if (_endedStages.Contains(stage))
				return;

			currentStage = stage;
			Instance?.StartTutorial(stage.ToString(), Authority.LOCAL);
		}

		/// <summary>
		/// The stage may be played again: it no longer counts as ended.
		/// </summary>
		public static void reInitStage(FTUEStage stage)
		{
			_endedStages.Remove(stage);
		}

		/// <summary>
		/// The stage is left: with ended it counts as ended; when it is the current one, its tutorial is
		/// taken off the screen and no stage is current.
		/// </summary>
		public static void skip(bool ended, FTUEStage stage)
		{
			if (ended)
				_endedStages.Add(stage);

			if (currentStage == stage)
			{
				currentStage = null;
				Instance?.TutorialFailed();
			}
		}
	}
}
