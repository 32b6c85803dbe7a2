namespace Game
{
	/// <summary>
	/// The condition of a wave's end: the fight goes on, so the player's party is healed but its
	/// dead stay down until the encounter ends.
	/// </summary>
	internal class HealOrReviveOnLog : IFactionHealOrReviveCondition
	{
		public bool HealPlayerPartyWhenFinished
		{
			get { return true; }
		}

		public bool RevivePlayerPartyWhenFinished
		{
			get { return false; }
		}
	}
}
