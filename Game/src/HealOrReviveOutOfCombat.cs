namespace Game
{
	/// <summary>
	/// The condition of an encounter's end: the player's party is out of combat, so its live
	/// characters are healed and its dead ones revived.
	/// </summary>
	internal class HealOrReviveOutOfCombat : IFactionHealOrReviveCondition
	{
		public bool HealPlayerPartyWhenFinished
		{
			get { return true; }
		}

		public bool RevivePlayerPartyWhenFinished
		{
			get { return true; }
		}
	}
}
