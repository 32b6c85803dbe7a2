namespace Game
{
	/// <summary>
	/// The kind of a MOBA skin (CharacterMOBASkinComponent.SkinType): which side or offer it is
	/// chosen for.
	/// </summary>
	public enum MOBASkinType
	{
		Standard,
		Friendly,
		Evil,
		EvilRare,
		RedTeamSkin,
		BlueTeamSkin,
		BHelper,
		IAP,
		BattlePass,
		Custom,
		Human,
		Minion
	}
}
