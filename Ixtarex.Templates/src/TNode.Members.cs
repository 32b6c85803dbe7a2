using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Templates
{
	public abstract partial class TNode
	{
		/// <summary>
		/// The node GetNode returns when nothing matches; it is never attached to a tree.
		/// </summary>
		public static readonly TNode Empty = new TEntry(TName.Empty);

		/// <summary>
		/// The effective children (own and inherited) computed by TObject.ExtendsNodes; null until
		/// asked for, cleared by FlushDeclaredNodes and on change.
		/// </summary>
		internal List<TNode> extendedNodes;

		/// <summary>
		/// Gets the node this one stands for; a node stands for itself.
		/// </summary>
		/// <value>The reference.</value>
		public virtual TNode Reference
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Gets the value: a leaf's datum, or the node itself for nodes with children.
		/// </summary>
		/// <value>The value.</value>
		public virtual object Value
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Gets how many nodes declared this node as their base.
		/// </summary>
		/// <value>The count of declaring nodes.</value>
		public int DeclaringNodes { get; internal set; }

		/// <summary>
		/// Gets a value indicating whether this node declares children of its own.
		/// </summary>
		public bool HasDeclaredNodes
		{
			get
			{
				return nodes != null && nodes.Count > 0;
			}
		}

		/// <summary>
		/// Gets the children that carry data: type names and layer entries are left out.
		/// </summary>
		/// <value>The children.</value>
		public IEnumerable<TNode> Children
		{
			get
			{
				return this.Where((item) => item.Name.Type != TNameType.TypeName && item.Name.Name != LayerName.Name);
			}
		}

		/// <summary>
		/// Gets the scope of the name.
		/// </summary>
		public string ScopedName
		{
			get
			{
				return Name.Scope;
			}
		}

		/// <summary>
		/// Gets the annotations.
		/// </summary>
		/// <value>The annotations.</value>
		public IEnumerable<KeyValuePair<string, object>> Annotations
		{
			get
			{
				return annotations ?? Enumerable.Empty<KeyValuePair<string, object>>();
			}
		}

		/// <summary>
		/// Gets the annotation.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="defaultValue">The value returned when the annotation is not set.</param>
		/// <returns>The annotation value.</returns>
		public object GetAnnotation(string name, object defaultValue = null)
		{
			return annotations != null && annotations.TryGetValue(name, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// Removes the annotation.
		/// </summary>
		/// <param name="name">The name.</param>
		public void RemoveAnnotation(string name)
		{
			annotations?.Remove(name);
		}

		/// <summary>
		/// Gets or sets the child with the specified name; null when there is none. Setting
		/// replaces the child of that name, and null removes it.
		/// </summary>
		/// <param name="name">The name.</param>
		public TNode this[TName name]
		{
			get
			{
				var node = GetNode(name);

				return node != Empty ? node : null;
			}
			set
			{
				var old = GetNode(name);

				if (old != Empty)
				{
					old.RemoveSelf();
				}

				if (value != null)
				{
					if (value.parent != null)
					{
						value = value.Copy();
					}

					value.name = name;
					Add(value);
				}
			}
		}

		/// <summary>
		/// Determines whether a child has the name and a type that matches.
		/// </summary>
		public bool HasNode(string name, TNameType type)
		{
			return HasNode(name, type, out var node);
		}

		/// <summary>
		/// Determines whether a child has the name and a type that matches, and gives it.
		/// Types match when equal or when their flags overlap (Both matches ME).
		/// </summary>
		public bool HasNode(string name, TNameType type, out TNode node)
		{
			node = nodes?.FirstOrDefault((item) => item.Name.Name == name && (item.Name.Type == type || (item.Name.Type & type) != TNameType.Empty));

			return node != null;
		}

		/// <summary>
		/// Gets the child with the name; a type name matches the first child holding a type name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>The node, or <see cref="Empty"/>.</returns>
		public TNode GetNode(TName name)
		{
			if (name.Type == TNameType.TypeName)
			{
				return nodes?.FirstOrDefault((item) => item.Name.Type == TNameType.TypeName) ?? Empty;
			}

			return HasNode(name.Name, name.Type, out var node) ? node : Empty;
		}

		/// <summary>
		/// Gets the name of the node found under the name, here, then along the base chain, then
		/// in the root.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="root">The root searched last.</param>
		/// <returns>The name found, or <see cref="TName.Empty"/>.</returns>
		public TName GetValue(TName name, TNode root = null)
		{
			for (var node = this; node != null; node = node.Base)
			{
				var found = node.GetNode(name);

				if (found != Empty)
				{
					return found.Name;
				}
			}

			return root != null && root != this ? root.GetValue(name) : TName.Empty;
		}

		/// <summary>
		/// Removes the children the rule selects.
		/// </summary>
		/// <param name="rule">The rule, given the node and its index.</param>
		/// <returns>How many children were removed.</returns>
		public int RemoveAll(Func<TNode, int, bool> rule)
		{
			if (nodes == null)
			{
				return 0;
			}

			var removed = nodes.Where(rule).ToList();

			foreach (var node in removed)
			{
				node.RemoveSelf();
			}

			return removed.Count;
		}

		/// <summary>
		/// Copies this node and its children; the copy has no parent and the same declared base.
		/// </summary>
		/// <returns>The copy.</returns>
		public TNode Copy()
		{
			var copy = (TNode)MemberwiseClone();

			copy.parent = null;
			copy.nodes = null;
			copy.extendedNodes = null;
			copy.ReferenceChangedImpl = null;
			copy.BaseChangedImpl = null;
			copy.DeclaringNodes = 0;
			copy.annotations = annotations != null ? new Dictionary<string, object>(annotations) : null;

			if (nodes != null)
			{
				copy.nodes = new List<TNode>();

				foreach (var node in nodes)
				{
					var child = node.Copy();

					child.parent = copy;
					copy.nodes.Add(child);
				}
			}

			if (declaredBase != null)
			{
				copy.declaredBase = null;
				copy.DeclaredBase = declaredBase;
			}

			return copy;
		}

		/// <summary>
		/// Forgets the effective children computed for this node and its descendants.
		/// </summary>
		public void FlushDeclaredNodes()
		{
			extendedNodes = null;
			nodes?.ForEach((node) => node.FlushDeclaredNodes());
		}

		/// <summary>
		/// Returns an enumerator over the children.
		/// </summary>
		public IEnumerator<TNode> GetEnumerator()
		{
			return (nodes ?? Enumerable.Empty<TNode>()).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gives a detached copy of the node under the name.
		/// </summary>
		public static TNode operator +(TName name, TNode node)
		{
			var copy = node.Copy();

			copy.name = name;

			return copy;
		}

		/// <summary>
		/// Folds a base into a node: a detached copy of the node, holding what the base adds, whose
		/// declared base is the base's own.
		/// </summary>
		public static TNode operator +(TNode baseNode, TNode node)
		{
			var copy = node.Copy();

			copy.DeclaredBase = null;
			copy.MergeWith(baseNode);
			copy.DeclaredBase = baseNode.DeclaredBase;

			return copy;
		}

		/// <summary>
		/// A name alone makes an entry node, as type names are held.
		/// </summary>
		public static implicit operator TNode(TName name)
		{
			return new TEntry(name);
		}
	}
}
