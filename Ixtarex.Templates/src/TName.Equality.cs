using System;

namespace Ixtarex.Templates
{
	public partial struct TName
	{
		/// <summary>
		/// Initializes a new member name.
		/// </summary>
		/// <param name="name">The name.</param>
		public TName(string name) : this(name, TNameType.ME)
		{
		}

		/// <summary>
		/// Gets the scope: the name a dictionary keys the node by, whole as the writer writes a key,
		/// so "Text.DefaultColor" stays "Text.DefaultColor".
		/// </summary>
		/// <value>The scope.</value>
		public string Scope
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Names are equal when both the text (ordinal) and the type match.
		/// </summary>
		public bool Equals(TName other)
		{
			return type == other.type && string.Equals(name ?? string.Empty, other.name ?? string.Empty, StringComparison.Ordinal);
		}

		public override bool Equals(object obj)
		{
			return obj is TName other && Equals(other);
		}

		public override int GetHashCode()
		{
			return (name ?? string.Empty).GetHashCode() ^ ((int)type << 24);
		}

		public static bool operator ==(TName left, TName right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(TName left, TName right)
		{
			return !left.Equals(right);
		}

		/// <summary>
		/// A plain string names a member.
		/// </summary>
		public static implicit operator TName(string name)
		{
			return new TName(name);
		}
	}
}
