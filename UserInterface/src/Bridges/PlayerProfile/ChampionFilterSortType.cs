namespace UserInterface.Bridges.PlayerProfile
{
	/// <summary>
	/// A condition the champion list is sorted by (ChampionFilter.SortConditions); no caller names a value yet.
	/// </summary>
	public enum ChampionFilterSortType
	{
	}
}
