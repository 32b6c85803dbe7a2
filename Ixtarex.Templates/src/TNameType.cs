using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// The kind of a <see cref="TName"/>. The values are flags: <see cref="Both"/> covers a member
	/// and a declared element, and <see cref="Empty"/> marks unnamed (index) items.
	/// </summary>
	[Flags]
	public enum TNameType
	{
		/// <summary>
		/// An unnamed item; arrays name such items by their index.
		/// </summary>
		Empty = 0,
		/// <summary>
		/// A member of the instance the template is applied to.
		/// </summary>
		ME = 1,
		/// <summary>
		/// A declared element.
		/// </summary>
		DE = 2,
		/// <summary>
		/// A member and a declared element.
		/// </summary>
		Both = ME | DE,
		/// <summary>
		/// A type name; the name holds the type.
		/// </summary>
		TypeName = 4,
		/// <summary>
		/// A boolean switch, such as Sealed.
		/// </summary>
		Boolean = 8,
		/// <summary>
		/// A layer entry.
		/// </summary>
		Layer = 16,
	}
}
