namespace UserInterface.Managers
{
	/// <summary>
	/// A selected list item: the list (arr) and the item's index in it (x).
	/// </summary>
	public class IntVector
	{
		public int arr;
		public int x;
	}
}
