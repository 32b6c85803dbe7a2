using Game;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	/// <summary>
	/// The result of selling gear: the currency the sold gear earned.
	/// </summary>
	public class GearSellResponse : UserInterfaceRequestResponse
	{
		public int EarnedCurrency { get; set; }
	}
}
