namespace Game
{
	/// <summary>
	/// One item a reward gives: its id and how many of it.
	/// </summary>
	public class ItemReward
	{
		public string Id { get; set; }

		public int Amount { get; set; }

		public ItemReward(string id, int amount)
		{
			Id = id;
			Amount = amount;
		}
	}
}
