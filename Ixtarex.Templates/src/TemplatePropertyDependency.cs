using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// The attribute class that specified a property is dependend on another property during serialization.
	/// </summary>
	/// <seealso cref="System.Attribute" />
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class TemplatePropertyDependency : Attribute
	{
		/// <summary>
		/// Gets the name of the other property.
		/// </summary>
		/// <value>The name of the other property.</value>
		public string PropertyName { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="TemplatePropertyDependency" /> class.
		/// </summary>
		/// <param name="propertyName">The name of the other property.</param>
		public TemplatePropertyDependency(string propertyName)
		{
			// Stored as given; it is not checked to name an existing property or field, and null
			// is accepted.
			PropertyName = propertyName;
		}
	}
}
