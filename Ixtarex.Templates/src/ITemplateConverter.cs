using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Turns template nodes into values of a type, and values back into nodes.
	/// </summary>
	public interface ITemplateConverter
	{
		/// <summary>
		/// Determines whether the converter handles the type.
		/// </summary>
		bool CanConvert(Type type);

		/// <summary>
		/// Creates a value of the type from the node.
		/// </summary>
		object Create(TNode node, Type type, TemplateContext context);

		/// <summary>
		/// Builds the node of a value.
		/// </summary>
		TNode ToTemplate(object value);
	}
}
