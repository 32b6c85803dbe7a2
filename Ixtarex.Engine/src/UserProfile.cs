namespace Ixtarex.Engine
{
	/// <summary>
	/// The CRM's profile of the player (CRMComponent.GetCRMData&lt;UserProfile&gt;()): whether the
	/// player may purchase. A new profile may not, until the player's legal profile allows it.
	/// </summary>
	public class UserProfile
	{
		/// <summary>
		/// The player may make in-app purchases; false until set from the legal profile.
		/// </summary>
		public bool CanPurchase { get; set; }
	}
}
