using System;
using System.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Represents an array.
	/// </summary>
	public class TArray : TNode
	{
		/// <summary>
		/// Creates an instance of the <see cref="TArray"/>.
		/// </summary>
		public TArray() : base()
		{
		}

		/// <summary>
		/// Creates an instance of the <see cref="TArray"/>.
		/// </summary>
		/// <param name="name">The name.</param>
		public TArray(TName name) : base(name)
		{
		}

		/// <summary>
		/// Creates an instance of the <see cref="TArray"/>.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="nodes">The nodes.</param>
		public TArray(TName name, params TNode[] nodes) : base(name, nodes)
		{
		}

		/// <summary>
		/// Adds the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="checkForConflict">If set to <c>true</c> check for conflict.</param>
		/// <exception cref="System.ArgumentException">Name must be Empty.</exception>
		public override void Add(TNode node, bool checkForConflict = true)
		{
			// Only index items, type names and layer entries are allowed; base Add renames unnamed
			// items to their position.
			if (!(node.Name.Type == TNameType.TypeName || node.Name.IsEmpty || node.Name.Type == TNameType.Layer ||
				  (node.Name.Type == TNameType.Empty && node.Name.Name == "0"))) 
			{
				throw new ArgumentException("Name must be Empty, of Index type, type name, or layer name.");
			}

			base.Add(node, checkForConflict);
		}

		/// <summary>
		/// Merges the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <exception cref="System.ArgumentException">The node to merge must be of type TArray.</exception>
		public override void MergeWith(TNode node)
		{
			var array = node as TArray;

			if (array == null)
			{
				throw new ArgumentException("The node to merge must be of type TArray.");
			}

			// The list is built before adding, so HasNode sees only the items this array already
			// had; items already present keep their values.
			var copies = array.Where((item) => !HasNode(item.Name.Name, item.Name.Type)).ToList();

			foreach (var copy in copies)
			{
				Add(copy);
			}

			foreach (var item in array.Annotations)
			{
				// Annotations already on this array win over the merged ones.
				if (!Annotations.Any((existing) => existing.Key == item.Key))
				{
					SetAnnotation(item.Key, item.Value);
				}
			}
		}

		/// <summary>
		/// Gets the count of nodes.
		/// </summary>
		/// <value>The count.</value>
		public new int Count
		{
			get
			{
				// Hides the base Count, so the Sealed and Layer entries are excluded only when
				// called through a TArray reference.
				return this.Where((item) => item.Name.Name != SealedName.Name && item.Name.Name != LayerName.Name).Count();
			}
		}
	}
}
