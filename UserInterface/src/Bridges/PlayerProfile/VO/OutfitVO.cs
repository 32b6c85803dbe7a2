namespace UserInterface.Bridges.PlayerProfile.VO
{
	/// <summary>
	/// The view data of one outfit (the shop's outfit entries): its id.
	/// </summary>
	public class OutfitVO : VariableObject
	{
		public string Id
		{
			set { Set("Id", value); }
		}
	}
}
