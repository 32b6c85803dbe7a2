namespace UserInterface.Bridges.PlayerProfile.VO
{
	/// <summary>
	/// The view data of one skin a reward gives (RewardVO.Skin): its store SKU and the frame of its
	/// portrait's frame.
	/// </summary>
	public class SkinVO : VariableObject
	{
		public string Sku { get; set; }

		public string Frame { get; set; }
	}
}
