using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Maps the type names written in templates to types, and back.
	/// </summary>
	public interface ITemplateTypeResolver
	{
		/// <summary>
		/// Gets the type of the name, or null when the resolver does not know it.
		/// </summary>
		Type ResolveType(String typeName);

		/// <summary>
		/// Gets the name of the type, or null when the resolver does not know it.
		/// </summary>
		String GetTypeName(Type type);
	}
}
