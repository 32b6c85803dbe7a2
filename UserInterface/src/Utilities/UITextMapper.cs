namespace UserInterface.Utilities
{
	/// <summary>
	/// Bits of text the UI puts between localized texts.
	/// </summary>
	public static class UITextMapper
	{
		public const string STRING_SPACE = " ";

		/// <summary>
		/// The seconds' suffix after a count ("12s").
		/// </summary>
		public const string STRING_SEC = "s";
	}
}
