namespace Game
{
	/// <summary>
	/// Where ClanExtensions.RefreshClanAsync reads a clan's serialized data from. Nothing reads a
	/// member of it yet.
	/// </summary>
	public class SerializedDataSource
	{
	}
}
