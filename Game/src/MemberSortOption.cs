namespace Game
{
	/// <summary>
	/// The order in which ClanExtensions.GetSortedMembers lists a clan's members. No caller names
	/// an order yet.
	/// </summary>
	public enum MemberSortOption
	{
	}
}
