using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Walks of the object tree that collect what its objects hold.
	/// </summary>
	public static class Iterator
	{
		/// <summary>
		/// The components that are a T on the objects under root (root's own left out), depth
		/// first; only those that Filter keeps when it is given.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<T> HierarchyTreeChildren<T>(GameObject root, Func<T, bool> Filter = null) where T : class
		{
			return root.AllChildren.SelectMany(child => child.Components).OfType<T>().Where(item => Filter == null || Filter(item)).ToList();
		}

		/// <summary>
		/// The components that are a T on root and on the objects under it, depth first; only
		/// those that Filter keeps when it is given.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<T> HierarchyTree<T>(GameObject root, Func<T, bool> Filter = null) where T : class
		{
			return root.AllComponents.OfType<T>().Where(item => Filter == null || Filter(item)).ToList();
		}
	}
}
