namespace Game
{
	/// <summary>
	/// What the shop reads of an entry of the CRM's shop table: the items it delivers and the title
	/// the server gives it.
	/// </summary>
	public interface IShopIAPTable
	{
		string DeliverItems { get; }

		string Title { get; }
	}
}
