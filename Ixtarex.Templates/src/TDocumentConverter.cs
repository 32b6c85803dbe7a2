namespace Ixtarex.Templates
{
	/// <summary>
	/// Settings of the template documents' form.
	/// </summary>
	public static class TDocumentConverter
	{
		/// <summary>
		/// Gets or sets a value indicating whether the writers also write the older "extends"
		/// clause naming the full type a template extends. Readers skip it.
		/// </summary>
		public static bool CompatibilityMode { get; set; }
	}
}
