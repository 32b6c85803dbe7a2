namespace Game
{
	/// <summary>
	/// A gacha evolution item of the CRM (an outfit), by its id: its name (a localization id).
	/// </summary>
	public class Outfit
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string GetDatumName()
		{
			return Name;
		}
	}
}
