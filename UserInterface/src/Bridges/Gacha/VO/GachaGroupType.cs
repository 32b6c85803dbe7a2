namespace UserInterface.Bridges.Gacha.VO
{
	/// <summary>
	/// Whether a gacha group lists monthly or weekly entries (GachaGroupVO.Type, GachaBridge.ResetVisibleGachaList).
	/// </summary>
	public enum GachaGroupType
	{
		MONTHLY,
		WEEKLY,
	}
}
