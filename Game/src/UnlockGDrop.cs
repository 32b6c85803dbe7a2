namespace Game
{
	/// <summary>
	/// A drop of the CRM that unlocks an outfit, by its shop item id: the gacha evolution item it
	/// gives.
	/// </summary>
	public class UnlockGDrop
	{
		public string Id { get; set; }

		public string GachaEvoItemID { get; set; }

		public string GetDatumGachaEvoItemID()
		{
			return GachaEvoItemID;
		}
	}
}
