namespace Ixtarex.Templates
{
	/// <summary>
	/// An object that a template can be applied to, and that remembers it.
	/// </summary>
	public interface ITemplatable
	{
		/// <summary>
		/// Gets the template of the type, used when the object has none of its own.
		/// </summary>
		TObject DefaultTemplate { get; }

		/// <summary>
		/// Gets or sets the template applied to the object.
		/// </summary>
		TObject Template { get; set; }

		/// <summary>
		/// Gets or sets the converter that applied the template.
		/// </summary>
		ITemplateConverter TemplateConverter { get; set; }

		/// <summary>
		/// Gets or sets the layer whose members replace the template's own.
		/// </summary>
		string TemplateLayer { get; set; }

		/// <summary>
		/// Marks a member as set on the object itself (true) or inherited from the template (false).
		/// </summary>
		void SetTemplateOverride(TName name, bool value);

		/// <summary>
		/// Tells the object that a member created from its template is itself templatable.
		/// </summary>
		void SetTemplateChild(string name, ITemplatable child);
	}
}
