using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.MOBA.Controls
{
	/// <summary>
	/// What a MOBA progression chest tells the HUD: it opened (with the rewards to choose from and
	/// the key of the opening), or its progress changed or completed.
	/// </summary>
	public class ChestEvent : EventArgs
	{
		public const string CHEST_OPENED = "chestOpened";
		public const string PROGRESS_CHANGED = "progressChanged";
		public const string PROGRESS_COMPLETE = "progressComplete";

		public string Type { get; private set; }
		public List<RewardVO> Rewards { get; private set; }
		public string Key { get; private set; }

		public ChestEvent(string type, List<RewardVO> rewards = null, string key = null)
		{
			Type = type;
			Rewards = rewards;
			Key = key;
		}
	}
}
