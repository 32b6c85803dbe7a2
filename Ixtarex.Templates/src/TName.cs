using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Represents the name in a name-value pair formed by a <see cref="TNode"/> instance..
	/// </summary>
	/// <seealso cref="System.IEquatable&lt;TName&gt;" />
	public partial struct TName : IEquatable<TName>
	{
		/// <summary>
		/// As a struct, default(TName) has a null Name.
		/// </summary>
		private TNameType type;
		private string name;

		/// <summary>
		/// Initializes a new instance of the <see cref="TName"/> struct.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		public TName(string name, TNameType type)
		{
			this.type = type;
			this.name = name;
		}

		/// <summary>
		/// Gets the empty name.
		/// </summary>
		/// <value>The empty name.</value>
		public static TName Empty { get { return new TName(string.Empty, TNameType.Empty); } }
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get { return name; } }
		/// <summary>
		/// Gets the type.
		/// </summary>
		/// <value>The type.</value>
		public TNameType Type { get { return type; } }
		/// <summary>
		/// Gets a value indicating whether this instance is empty.
		/// </summary>
		/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
		public bool IsEmpty { get { return type == TNameType.Empty; } }

		/// <summary>
		/// Merges this instance with the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="defaultType">The default type.</param>
		/// <returns>TName.</returns>
		public TName Merge(TName name, TNameType defaultType = TNameType.Empty)
		{
			// Both wins on either side; otherwise this name's type is used unless Empty, then the
			// other's, then defaultType. For example, Empty merged with TypeName yields TypeName.
			var mergedType = (Type == TNameType.Both || name.Type == TNameType.Both) ? TNameType.Both :
							 (Type != TNameType.Empty ? Type : (name.Type != TNameType.Empty ? name.Type : defaultType));

			if (name.Type == TNameType.TypeName)
			{
				// Keeps only the last dotted segment: "A.B.C" gives "C"; with no dot, LastIndexOf
				// returns -1 and the whole name is kept.
				return new TName(name.Name.Substring(name.Name.LastIndexOf(".", StringComparison.Ordinal) + 1), mergedType);
			}

			return new TName(name.Name, mergedType);
		}

		/// <summary>
		/// Creates a new name using this instance and adding the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="defaultType">The default type.</param>
		/// <returns>TName.</returns>
		public TName Plus(TName name, TNameType defaultType = TNameType.Empty)
		{
			var mergedType = (Type == TNameType.Both || name.Type == TNameType.Both) ? TNameType.Both :
							 (Type != TNameType.Empty ? Type : (name.Type != TNameType.Empty ? name.Type : defaultType));

			// Names are joined with no separator, so "a" plus "b" gives "ab"; the type follows the
			// same rule as Merge.
			return new TName(this.name + name.Name, mergedType);
		}
	}
}
