using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Represents a name-value pair.
	/// </summary>
	/// <seealso cref="System.Collections.Generic.IEnumerable&lt;Ixtarex.Templates.TNode&gt;" />
	[DebuggerDisplay("{Path}")]
	public abstract partial class TNode : IEnumerable<TNode>
	{
		/// <summary>
		/// Gets the type name.
		/// </summary>
		/// <value>The type name.</value>
		public static readonly TName TypeName = new TName("TypeName", TNameType.TypeName);
		/// <summary>
		/// Gets the sealed name.
		/// </summary>
		/// <value>The sealed name.</value>
		public static readonly TName SealedName = new TName("Sealed", TNameType.Boolean);
		/// <summary>
		/// Gets the layer name.
		/// </summary>
		/// <value>The layer name.</value>
		public static readonly TName LayerName = new TName("Layer", TNameType.Layer);

		/// <summary>
		/// Created on the first SetAnnotation; null means no annotations.
		/// </summary>
		private Dictionary<string, object> annotations;

		/// <summary>
		/// Created on the first Add; null means no children. Count and DeclaredType allow null,
		/// while RemoveNode and ReorderNodes need a prior Add.
		/// </summary>
		private List<TNode> nodes;

		private TNode parent;

		private TName name;

		private TNode declaredBase;

		/// <summary>
		/// The events write to these fields so the node can invoke handlers directly.
		/// </summary>
		private Action<TNode, TNode> ReferenceChangedImpl;

		private Action<TNode, TNode> BaseChangedImpl;

		/// <summary>
		/// Initializes a new instance of the <see cref="TNode" /> class.
		/// </summary>
		public TNode()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TNode" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		public TNode(TName name) : this()
		{
			this.name = name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TNode" /> class.
		/// </summary>
		/// <param name="nodes">The nodes.</param>
		public TNode(params TNode[] nodes) : this()
		{
			foreach (var node in nodes)
			{
				Add(node);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TNode" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="nodes">The nodes.</param>
		public TNode(TName name, params TNode[] nodes) : this(name)
		{
			foreach (var node in nodes)
			{
				Add(node);
			}
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public TName Name
		{
			get
			{
				return name;
			}
			set
			{
				ChangeName(value);
			}
		}

		/// <summary>
		/// Changes the name.
		/// </summary>
		/// <param name="newName">The new name.</param>
		/// <param name="checkForConflict">if set to <c>true</c> check for conflict.</param>
		public void ChangeName(TName newName, bool checkForConflict = true)
		{
			if (parent != null)
			{
				// The conflict check looks at siblings by name and type.
				if (checkForConflict && parent.HasNode(newName.Name, newName.Type))
				{
					throw new InvalidOperationException(TemplateErrors.E0300_ADD_CONFLICT(this.Path));
				}

				var index = parent.nodes.IndexOf(this);

				// An item renamed to empty moves to the end, where Add places unnamed items.
				if (newName.IsEmpty)
				{
					parent.nodes.Add(parent.nodes[index]);
					parent.nodes.RemoveAt(index);
				}

				// Captured before the rename so siblings are told both the old and the new
				// reference.
				var oldReference = this.Reference;

				this.name = newName;

				// Only siblings after this node's former position are notified.
				foreach (var node in parent.Skip(index + 1))
				{
					node.OnReferenceChanged(oldReference, node.Reference);
				}

				parent.OnChanged();
			}
			else
			{
				// Without a parent there are no siblings to check or notify.
				name = newName;
			}
		}

		/// <summary>
		/// Gets the path.
		/// </summary>
		/// <value>The path.</value>
		public string Path
		{
			get
			{
				// Array items start a fresh path. A root "r" with child "b" gives "r.b", while an
				// array item gives just its index, such as "0".
				return (Parent == null || Parent is TArray ? "" : (Parent.Path + ".")) + Name.Name;
			}
		}

		/// <summary>
		/// Gets the base node.
		/// </summary>
		/// <value>The base.</value>
		public TNode Base
		{
			get
			{
				// Resolves through the declared base's Reference, not the declared node itself.
				return declaredBase != null ? declaredBase.Reference : null;
			}
		}

		/// <summary>
		/// Gets the root node.
		/// </summary>
		/// <value>The root.</value>
		public TNode Root
		{
			get
			{
				var node = this;

				while (node.Parent != null)
				{
					node = node.Parent;
				}

				return node;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is root.
		/// </summary>
		/// <value><c>true</c> if this instance is root; otherwise, <c>false</c>.</value>
		public bool IsRoot
		{
			get
			{
				return Parent == null;
			}
		}

		/// <summary>
		/// Gets or sets the declared base.
		/// </summary>
		/// <value>The declared base.</value>
		public TNode DeclaredBase
		{
			get
			{
				return declaredBase;
			}
			set
			{
				// Detaches from the old base so it stops notifying this node.
				if (declaredBase != null)
				{
					declaredBase.BaseChanged -= declaredBase_BaseChanged;
					declaredBase.ReferenceChanged -= declaredBase_ReferenceChanged;
				}
				declaredBase = value;

				if (value != null)
				{
					value.DeclaringNodes++;
					value.BaseChanged += declaredBase_BaseChanged;
					value.ReferenceChanged += declaredBase_ReferenceChanged;
				}

				var oldReference = Reference;

				OnChanged();
				// Re-extends using this node's name type against the new base.
				TNode.ExtendedNodes(this.Name.Type, this.Base, null, null);
				ReferenceChangedImpl?.Invoke(oldReference, Reference);
			}
		}

		private void declaredBase_ReferenceChanged(TNode oldReference, TNode newReference)
		{
			// Passes on this node's own current Reference, not the base's newReference.
			OnReferenceChanged(oldReference, Reference);
		}

		private void declaredBase_BaseChanged(TNode oldReference, TNode newReference)
		{
			OnBaseChanged(oldReference, Reference);
		}

		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
		public TNode Parent
		{
			get
			{
				return parent;
			}
			set
			{
				if (value != null)
				{
					// Add attaches a copy when this node already has a parent, so this instance
					// then stays where it was.
					value.Add(this);
				}
				else
				{
					RemoveSelf();
				}
			}
		}

		/// <summary>
		/// Sets only the back-reference; neither parent's child list changes.
		/// </summary>
		internal void SetParentInternal(TNode parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// Removes the current node from its parent.
		/// </summary>
		public void RemoveSelf()
		{
			if (parent != null)
			{
				// Taken before removal, while the node is still reachable from its parent.
				var reference = this.Reference;

				parent.nodes.Remove(this);
				parent.OnChanged();

				// Siblings that share the removed node's name, for example with another type, are
				// told the reference moved.
				foreach (var node in parent.Where((item) => item.Name.Name == this.Name.Name))
				{
					node.OnReferenceChanged(reference, node.Reference);
				}

				// Cleared last because the loop above reads the parent.
				parent = null;
			}
		}

		/// <summary>
		/// Calls the OnChanged method.
		/// </summary>
		protected virtual void OnChanged()
		{
			// Changes bubble up to the root; overrides should call this to keep that.
			parent?.OnChanged();
		}

		/// <summary>
		/// On Base changed overridable method.
		/// </summary>
		/// <param name="oldReference">The old reference.</param>
		/// <param name="newReference">The new reference.</param>
		protected virtual void OnBaseChanged(TNode oldReference, TNode newReference)
		{
			BaseChangedImpl?.Invoke(oldReference, newReference);
		}

		/// <summary>
		/// Extendeds the nodes.
		/// </summary>
		/// <param name="validNodes">The valid nodes.</param>
		/// <param name="currBase">The curr base.</param>
		/// <param name="nameIndexes">The name indexes.</param>
		/// <param name="extNodes">The ext nodes.</param>
		private static void ExtendedNodes(TNameType validNodes, TNode currBase, Dictionary<TName, int> nameIndexes, List<TNode> extNodes)
		{
			// Top-level callers pass null; recursive calls share one dictionary and list across
			// the base chain.
			if (nameIndexes == null)
			{
				nameIndexes = new Dictionary<TName, int>();
			}
			if (extNodes == null)
			{
				extNodes = new List<TNode>();
			}

			if (currBase != null)
			{
				// Walks the base's children from last to first.
				for (var i = currBase.Count - 1; i >= 0; i--)
				{
					var node = currBase.nodes[i];
					// An index item named "0" counts as unnamed when matching.
					var name = node.Name.Name == "0" && node.Name.Type == TNameType.Empty ? TName.Empty : node.Name;
					TName matchedName = default(TName);

					// Layer entries are never collected here.
					if (node.Name.Name != LayerName.Name)
					{
						extNodes.Add(node);
					}

					// Handled: unnamed items, type names, and names whose type overlaps validNodes
					// and whose count is already at least 1 for DE types, or 0 otherwise.
					if (name.IsEmpty || node.Name.Type == TNameType.TypeName ||
						((validNodes & name.Type) > TNameType.Empty && nameIndexes.TryGetValue(matchedName = new TName(name.Name, name.IsEmpty ? TNameType.ME : (name.Type & validNodes)), out var currIndex) && currIndex >= ((name.Type & TNameType.DE) > TNameType.Empty ? 1 : 0)))
					{
						if ((validNodes & name.Type) > TNameType.Empty)
						{
							nameIndexes[matchedName] = nameIndexes[matchedName] + 1;
						}
						if (node is TArray)
						{
							// Folds the array's base chain into one node while either side is an
							// array.
							while (node.Base != null && (node is TArray || node.Base is TArray))
							{
								node = node.Base == null ? node : node.Base + node;
							}

							if (!node.Name.IsEmpty)
							{
								node = node.Name + node;
							}
							if (node.HasDeclaredNodes)
							{
								(node as TObject)?.ExtendsNodes(null);
							}
						}
						else if (node is TObject tempNode)
						{
							tempNode.ExtendsNodes(null);
							if (validNodes > TNameType.Empty)
							{
								// Recurses into the object's base with validNodes + 1, sharing the
								// counts and results.
								ExtendedNodes(validNodes + 1, node.Base, nameIndexes, extNodes);
							}
							else
							{
								// Read before the type-name entry is removed below.
								TName extendType = tempNode.GetValue(TNode.TypeName, currBase.Root);
								var currentDomain = tempNode.GetAnnotation(Constants.DomainAnnotation, Constants.Base) as string;

								if (!extendType.IsEmpty)
								{
									tempNode.RemoveNode(node.GetNode(TNode.TypeName));
								}
								if (currentDomain == Constants.Base)
								{
									tempNode.RemoveAnnotation(Constants.DomainAnnotation);
								}

								// Lets the first base with the Base domain set the annotation,
								// once.
								var annotationPending = true;

								// Climbs the base chain until no base remains, or until the type
								// is empty and a domain is known.
								while (node.Base != null && (!extendType.IsEmpty || currentDomain == null))
								{
									var parentBase = node.Base;
									var parentExtendType = parentBase.GetValue(TNode.TypeName, currBase.Root);
									var parentDomain = (parentBase as TObject)?.GetAnnotation(Constants.DomainAnnotation, Constants.Base) as string;

									if (!parentExtendType.IsEmpty)
									{
										node.RemoveNode(node.GetNode(TNode.TypeName));

										if (extendType.IsEmpty)
										{
											extendType = parentExtendType;
										}
									}
									if (parentDomain == Constants.Base)
									{
										node.RemoveAnnotation(Constants.DomainAnnotation);

										if (currentDomain == null && annotationPending)
										{
											currentDomain = parentDomain;
											node.SetAnnotation(Constants.DomainAnnotation, currentDomain);
											annotationPending = false;
										}
									}

									node = parentBase;
								}

								// With no base chain climbed, node is tempNode itself, which is not its own base.
								tempNode.DeclaredBase = node != tempNode && node.Count > 0 ? node : null;
							}

							if (validNodes > TNameType.Empty)
							{
								tempNode = node as TObject;
							}

							if (tempNode != null)
							{
								tempNode.DeclaredBase = null;
							}
						}

						// Handled nodes are prepended to the collected list.
						extNodes.Insert(0, node);
					}
				}
			}
		}

		/// <summary>
		/// Adds the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="checkForConflict">If set to <c>true</c> check for conflict.</param>
		/// <exception cref="System.InvalidOperationException">
		/// Cannot add node, parent has this name - node.Path
		/// </exception>
		public virtual void Add(TNode node, bool checkForConflict = true)
		{
			if (this.nodes == null)
			{
				this.nodes = new List<TNode>();
			}

			// Unnamed and layer entries skip the conflict check, so several may exist.
			if (node.Name.IsEmpty || node.Name.Name == LayerName.Name)
			{
				if (node.parent != null)
				{
					// A node that already has a parent is copied; the caller's instance is not the
					// one attached.
					node = node.Copy();
				}

				node.parent = this;

				if (node.Name.IsEmpty)
				{
					// Named by how many unnamed, non-layer siblings exist: with two present, the
					// new one becomes "2".
					node.name = new TName(this.nodes.FindAll(item => item.Name.Type == TNameType.Empty && item.Name.Name != LayerName.Name).Count().ToString(), TNameType.Empty);
				}

				this.nodes.Add(node);

				// Children are notified before the node itself.
				node.nodes?.ForEach((i) => i.OnChanged());
				node.OnChanged();
			}
			else
			{
				TNode oldNode = null;

				// A clash with a Layer entry is allowed; both stay, and the old reference is
				// reported as replaced. With checkForConflict false, no lookup runs and nothing is
				// reported.
				if (checkForConflict && this.HasNode(node.Name.Name, node.Name.Type, out oldNode) && oldNode.Name.Name != LayerName.Name)
				{
					throw new InvalidOperationException(TemplateErrors.E0300_ADD_CONFLICT(node.Path));
				}
				if (node.parent != null)
				{
					node = node.Copy();
				}

				node.parent = this;

				nodes.Add(node);

				node.OnChanged();
				node.FlushDeclaredNodes();

				// SetNode and DeclaredType pass false, so their additions are not extended against
				// a base.
				if (checkForConflict)
				{
					TNode.ExtendedNodes(this.Name.Type, node.Base, null, null);
				}

				if (oldNode != null)
				{
					OnReferenceChanged(oldNode.Reference, node.Reference);
				}
			}
		}

		/// <summary>
		/// Reorders the nodes using the reordering rule. 
		/// </summary>
		/// <param name="rule">The reordering rule.</param>
		public void ReorderNodes(Func<TNode, int> rule)
		{
			// Keys are compared by subtraction, so their difference must fit in an int. For
			// example, int.MaxValue against -1 wraps negative and reverses the order. List.Sort is
			// unstable, so equal keys may swap.
			this.nodes.Sort((i, j) => rule(i) - rule(j));
		}

		/// <summary>
		/// Gets the count of nodes.
		/// </summary>
		/// <value>The count.</value>
		public int Count
		{
			get
			{
				return nodes != null ? nodes.Count : 0;
			}
		}

		internal void RemoveNode(TNode node)
		{
			// Unlike RemoveSelf, this neither clears the child's parent nor raises change
			// notifications.
			nodes.Remove(node);
		}

		/// <summary>
		/// Gets or sets the type of the declared.
		/// </summary>
		/// <value>The type of the declared.</value>
		public string DeclaredType
		{
			get
			{
				// The first child with a TypeName type holds the type in its name.
				var typeNode = nodes?.FirstOrDefault((item) => item.Name.Type == TNameType.TypeName);

				return typeNode != null ? typeNode.Name.Name : null;
			}
			set
			{
				// The base is cleared first; null or empty only clears. The entry is added without
				// a conflict check.
				DeclaredBase = null;

				if (!string.IsNullOrEmpty(value))
				{
					Add(new TName(value, TNameType.TypeName), false);
				}
			}
		}

		/// <summary>
		/// Gets the type of the extended.
		/// </summary>
		/// <value>The type of the extended.</value>
		public string ExtendedType
		{
			get
			{
				var extendedType = GetNode(TypeName);

				return extendedType != Empty ? extendedType.DeclaredType : null;
			}
		}

		/// <summary>
		/// Sets the node.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="node">The node.</param>
		public void SetNode(TName name, TNode node)
		{
			// Renaming runs ChangeName's checks against the node's current parent, if any. Add
			// then skips the conflict check and copies the node if it already has a parent.
			node.Name = name;

			Add(node, false);
		}

		/// <summary>
		/// Sets the annotation.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public void SetAnnotation(string name, object value)
		{
			if (annotations == null)
			{
				annotations = new Dictionary<string, object>();
			}

			// An existing value under the name is overwritten.
			annotations[name] = value;
		}

		/// <summary>
		/// Gets or sets the name of the source file.
		/// </summary>
		/// <value>The source file.</value>
		public string SourceName
		{
			get
			{
				object value = null;

				// A non-string value reads as null.
				return annotations != null && annotations.TryGetValue(Constants.SourceNameAnnotation, out value) ? value as string : null;
			}
			set
			{
				SetAnnotation(Constants.SourceNameAnnotation, value);
			}
		}

		/// <summary>
		/// Sets a value indicating whether this <see cref="TNode"/> is sealed.
		/// </summary>
		/// <value><c>true</c> if sealed; otherwise, <c>false</c>.</value>
		public bool Sealed
		{
			set
			{
				if (value)
				{
					this.Add(SealedName + new TValue(true));
				}
				else
				{
					this.RemoveAll((n, i) => n.Name.Name == SealedName.Name);
				}
			}
		}

		/// <summary>
		/// Merges the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <exception cref="System.ArgumentException">The node to merge must be of type TObject.</exception>
		public virtual void MergeWith(TNode node)
		{
			var obj = node as TObject;

			if (obj == null)
			{
				throw new ArgumentException("The node to merge must be of type TObject.");
			}

			// Children already present by name and type, and layer entries, are not copied.
			// Listing them first keeps HasNode from seeing the additions.
			var copies = obj.Where((item) => !HasNode(item.Name.Name, item.Name.Type) && item.Name.Name != LayerName.Name).ToList();

			foreach (var copy in copies)
			{
				Add(copy);
			}

			foreach (var item in obj.Annotations)
			{
				// Annotations already on this node win.
				if (annotations == null || !annotations.ContainsKey(item.Key))
				{
					SetAnnotation(item.Key, item.Value);
				}
			}
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			if (nodes != null)
			{
				nodes.Clear();
			}

			if (annotations != null)
			{
				annotations.Clear();
			}

			// Raised even when there was nothing to clear.
			OnChanged();
		}

		/// <summary>
		/// On Reference changed overridable method.
		/// </summary>
		/// <param name="oldReference">The old reference.</param>
		/// <param name="newReference">The new reference.</param>
		internal void OnReferenceChanged(TNode oldReference, TNode newReference)
		{
			ReferenceChangedImpl?.Invoke(oldReference, newReference);

			// Propagation stops at a TEntry reference; otherwise it goes down into children that
			// share this node's name.
			if (!(Reference is TEntry))
			{
				foreach (var node in this.Where((item) => item.Name.Name == this.Name.Name))
				{
					node.OnReferenceChanged(oldReference, node.Reference);
				}
			}
		}

		/// <summary>
		/// Occurs when reference changed.
		/// </summary>
		public event Action<TNode, TNode> ReferenceChanged
		{
			add { ReferenceChangedImpl += value; }
			remove { ReferenceChangedImpl -= value; }
		}

		/// <summary>
		/// Occurs when base changed.
		/// </summary>
		public event Action<TNode, TNode> BaseChanged
		{
			add { BaseChangedImpl += value; }
			remove { BaseChangedImpl -= value; }
		}
	}
}
