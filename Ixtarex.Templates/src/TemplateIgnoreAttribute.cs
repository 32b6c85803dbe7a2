using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// The attribute class that specified a property or type should be ignored during serialization.
	/// </summary>
	/// <seealso cref="System.Attribute" />
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Method)]
	public class TemplateIgnoreAttribute : Attribute
	{
		/// <summary>
		/// Gets a value indicating whether the property or type should be ignored.
		/// </summary>
		/// <value><c>true</c> if ignore; otherwise, <c>false</c>.</value>
		public bool Ignore { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="TemplateIgnoreAttribute"/> class.
		/// </summary>
		/// <param name="ignore">if set to <c>true</c> the property or type should be ignored.</param>
		public TemplateIgnoreAttribute(bool ignore = true) 
		{
			// Defaults to true, so a bare attribute ignores. With false the attribute is present
			// but Ignore is false, so code must check the flag rather than the attribute's
			// presence.
			Ignore = ignore;
		}
	}
}
