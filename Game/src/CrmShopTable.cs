namespace Game
{
	/// <summary>
	/// One entry of the CRM's shop table (GameCrmComponent.Tables), by its id: the offer it belongs
	/// to, what it delivers, its title and its cost (the rich players' cost where the CRM sets one).
	/// </summary>
	public class CrmShopTable : IShopIAPTable
	{
		public string Id { get; set; }

		public string OfferID { get; set; }

		public string DeliverItems { get; set; }

		public string Title { get; set; }

		public string Cost { get; set; }

		public string RichPlayerCost { get; set; }
	}
}
