namespace Ixtarex.Templates
{
	/// <summary>
	/// The forms a <see cref="JsonTemplateWriter"/> writes.
	/// </summary>
	public enum JsonTemplateFormat
	{
		/// <summary>
		/// Indented text JSON.
		/// </summary>
		Standard,
		/// <summary>
		/// Collapsed JSON.
		/// </summary>
		Collapsed,
		/// <summary>
		/// Binary JSON (BSON).
		/// </summary>
		Binary,
	}

	/// <summary>
	/// Settings of the text JSON the writers write.
	/// </summary>
	public static class JsonTemplateFormatSettings
	{
		/// <summary>
		/// Spaces a level of the Standard format is indented by.
		/// </summary>
		public static int Indentation { get; set; } = 2;
	}
}
