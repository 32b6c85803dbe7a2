namespace Ixtarex.Templates
{
	/// <summary>
	/// How a template is applied to an instance.
	/// </summary>
	public enum ApplyOptions
	{
		/// <summary>
		/// The template's effective members, with the instance's layer, are set on the instance.
		/// </summary>
		Default = 0,
	}
}
