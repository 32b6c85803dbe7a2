namespace UserInterface.Bridges.PlayerProfile.VO
{
	/// <summary>
	/// The view data of one gear (RewardVO.GearVO, the gear menus); no bridge fills a member yet.
	/// </summary>
	public class GearVO : VariableObject
	{
	}
}
