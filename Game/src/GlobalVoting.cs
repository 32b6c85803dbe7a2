namespace Game
{
	/// <summary>
	/// The player votes on heroes: the votes are counted by category.
	/// </summary>
	public static class GlobalVoting
	{
		/// <summary>
		/// The vote category of the heroes of an element: votes are counted per element, so the
		/// category is the element's name.
		/// </summary>
		public static string ConvertToVoteCategory(string element)
		{
			return element;
		}
	}
}
