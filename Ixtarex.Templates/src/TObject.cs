using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Represents an object: named members, type name entries, layers and a base whose members
	/// it inherits.
	/// </summary>
	public class TObject : TNode
	{
		public TObject() : base()
		{
		}

		public TObject(TName name) : base(name)
		{
		}

		public TObject(params TNode[] nodes) : base(nodes)
		{
		}

		public TObject(TName name, params TNode[] nodes) : base(name, nodes)
		{
		}

		/// <summary>
		/// Gets or sets the layer this object stands for; a layer node of a template carries the
		/// members that replace the template's own when that layer is chosen.
		/// </summary>
		/// <value>The layer name, or <see cref="TName.Empty"/>.</value>
		public new TName LayerName
		{
			get
			{
				var layer = GetAnnotation(Constants.LayerAnnotation) as string;

				return layer != null ? new TName(layer, TNameType.Layer) : TName.Empty;
			}
			set
			{
				if (value.IsEmpty)
				{
					RemoveAnnotation(Constants.LayerAnnotation);
				}
				else
				{
					SetAnnotation(Constants.LayerAnnotation, value.Name);
				}
			}
		}

		/// <summary>
		/// Gets the layer nodes declared here and along the base chain.
		/// </summary>
		public IEnumerable<TObject> Layers
		{
			get
			{
				for (var node = (TNode)this; node != null; node = node.Base)
				{
					foreach (var layer in node.Where((item) => item.Name.Name == TNode.LayerName.Name).OfType<TObject>())
					{
						yield return layer;
					}
				}
			}
		}

		/// <summary>
		/// Gives the effective children: this object's own, then those of the base chain not
		/// declared here (same name and type); a chosen layer's members then replace those of the
		/// same name. Layer nodes are left out.
		/// </summary>
		/// <param name="layer">The layer, or null for none.</param>
		/// <returns>The effective children.</returns>
		public IList<TNode> ExtendsNodes(string layer)
		{
			if (layer == null && extendedNodes != null)
			{
				return extendedNodes;
			}

			var result = this.Where((item) => item.Name.Name != TNode.LayerName.Name).ToList();

			if (Base is TObject baseObject)
			{
				foreach (var node in baseObject.ExtendsNodes(null))
				{
					if (!result.Any((item) => item.Name.Equals(node.Name)))
					{
						result.Add(node);
					}
				}
			}

			if (layer != null)
			{
				foreach (var layerNode in Layers.Where((item) => item.LayerName.Name == layer).Reverse())
				{
					foreach (var node in layerNode)
					{
						var index = result.FindIndex((item) => item.Name.Equals(node.Name));

						if (index >= 0)
						{
							result[index] = node;
						}
						else
						{
							result.Add(node);
						}
					}
				}
			}
			else
			{
				extendedNodes = result;
			}

			return result;
		}

		/// <summary>
		/// Forgets the effective children, and tells the nodes based on this one.
		/// </summary>
		protected override void OnChanged()
		{
			extendedNodes = null;
			base.OnChanged();
			OnBaseChanged(this, this);
		}

		/// <summary>
		/// The base changed: the effective children are computed again.
		/// </summary>
		protected override void OnBaseChanged(TNode oldReference, TNode newReference)
		{
			extendedNodes = null;
			base.OnBaseChanged(oldReference, newReference);
		}

		/// <summary>
		/// Builds the template of a value: nodes are given back as they are, other values go
		/// through the converter of their type.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The node.</returns>
		public static TNode From(object value)
		{
			if (value is TNode node)
			{
				return node;
			}

			if (value == null)
			{
				return new TValue(null);
			}

			return TemplateActivator.GetConverter(value.GetType(), TemplateActivator.DefaultContext).ToTemplate(value);
		}

		/// <summary>
		/// The template constants a text uses, each written "@name@" in it: with their '@'
		/// delimiters or without, added to the given list (a new one when null), each once.
		/// </summary>
		/// <returns>The list, or null when the text uses none.</returns>
		public List<string> GetUsedConstants(string text, bool withDelimiters, List<string> usedConstants)
		{
			int start = text == null ? -1 : text.IndexOf('@');
			while (start >= 0)
			{
				int end = text.IndexOf('@', start + 1);
				if (end < 0)
					break;
				string name = text.Substring(start + 1, end - start - 1);
				if (name.Length > 0 && name.IndexOf(' ') < 0)
				{
					string constant = withDelimiters ? "@" + name + "@" : name;
					usedConstants = usedConstants ?? new List<string>();
					if (!usedConstants.Contains(constant))
						usedConstants.Add(constant);
					start = text.IndexOf('@', end + 1);
				}
				else
				{
					start = end;
				}
			}
			return usedConstants;
		}

		/// <summary>
		/// Gets whether the objects made from this template are synchronized over the network with
		/// all their children: a NetworkAll value set true here or along the base chain.
		/// </summary>
		public bool NetworkAll
		{
			get
			{
				for (TNode node = this; node != null; node = node.Base)
				{
					if (node.HasNode("NetworkAll", TNameType.Boolean | TNameType.ME, out var value))
					{
						return true.Equals(value.Value);
					}
				}
				return false;
			}
		}
	}
}
