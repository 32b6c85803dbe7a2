namespace Game
{
	/// <summary>
	/// One row of the gear table (GearDataComponent), by its gear id: the gear's type and element.
	/// </summary>
	public class GearTable
	{
		public string GearID { get; set; }

		public string GearTypeID { get; set; }

		public Element Element { get; set; }
	}
}
