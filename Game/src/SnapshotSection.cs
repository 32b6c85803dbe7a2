namespace Game
{
	/// <summary>
	/// A snapshot of one of the profile's sections as the server sends it: the section's name and its data.
	/// </summary>
	public class SnapshotSection
	{
		public string sectionName;
		public object data;

		public object GetData()
		{
			return data;
		}
	}
}
