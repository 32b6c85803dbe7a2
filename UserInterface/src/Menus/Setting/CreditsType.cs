namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// The kind of a credit line.
	/// </summary>
	public enum CreditsType
	{
		Empty,
	}
}
