using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	/// <summary>
	/// Represents a doubly linked list.
	/// </summary>
	public partial class LinkedList<T> : System.Collections.Generic.LinkedList<T>, ILinkedList
	{

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinkedList()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinkedList(IEnumerable<T> collection)
			: base(collection)
		{

		}

		/// <summary>
		/// On an empty list First is null, so reading this throws NullReferenceException.
		/// </summary>
		public object FirstItem { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.First.Value; } }
	}
}
