namespace Game
{
	/// <summary>
	/// An offer of the CRM's shop, by its id: the pointcut that shows it (the shop sorts by it).
	/// </summary>
	public class ShopOffer
	{
		public string Id { get; set; }

		public string Pointcut { get; set; }
	}
}
