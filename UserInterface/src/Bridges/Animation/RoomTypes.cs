namespace UserInterface.Bridges.Animation
{
	/// <summary>
	/// The menu rooms the animation bridge shows; each name is the name of its room.
	/// </summary>
	public enum RoomTypes
	{
		Inventory,
		HeroDetail,
	}
}
