using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Maps a template to plain data (dictionaries, lists and values) and back. An object gives a
	/// dictionary of its members, keyed by name ("Speed", or "Sealed|Boolean" for a name that is
	/// not a member name); an array gives a list. The keys starting with '$' hold the rest:
	/// the name entries (type names), annotations, the declared base and the layer nodes.
	/// </summary>
	public static class TMapper
	{
		/// <summary>
		/// Maps the template.
		/// </summary>
		/// <param name="template">The template.</param>
		/// <returns>The map.</returns>
		public static IDictionary<string, object> FromTemplate(TObject template)
		{
			return (IDictionary<string, object>)ToMap(template);
		}

		/// <summary>
		/// Builds the template of a map.
		/// </summary>
		/// <param name="map">The map.</param>
		/// <returns>The template.</returns>
		public static TObject ToTemplate(IDictionary<string, object> map)
		{
			return (TObject)ToNode(TName.Empty, map);
		}

		private static object ToMap(TNode node)
		{
			if (node is TValue)
			{
				return node.Value;
			}

			var map = new Dictionary<string, object>();
			var entries = node.OfType<TEntry>().Select((entry) => (object)EncodeName(entry.Name)).ToList();
			var layers = node.Where((item) => item.Name.Name == TNode.LayerName.Name && !(item is TEntry)).Select(ToMap).ToList();
			var members = node.Where((item) => item.Name.Name != TNode.LayerName.Name && !(item is TEntry));

			if (entries.Count > 0)
			{
				map[Constants.JsonEntriesToken] = entries;
			}
			if (node.Annotations.Any())
			{
				map[Constants.JsonAnnotationsToken] = node.Annotations.ToDictionary((item) => item.Key, (item) => item.Value);
			}
			if (node.DeclaredBase != null)
			{
				map[Constants.JsonBaseToken] = ToMap(node.DeclaredBase);
			}
			if (layers.Count > 0)
			{
				map[Constants.JsonLayersToken] = layers;
			}

			if (node is TArray)
			{
				var items = members.Select(ToMap).ToList();

				// A plain array is written as a list; one carrying more keeps its items apart.
				if (map.Count == 0)
				{
					return items;
				}

				map[Constants.JsonItemsToken] = items;

				return map;
			}

			foreach (var member in members)
			{
				map[EncodeName(member.Name)] = ToMap(member);
			}

			return map;
		}

		private static TNode ToNode(TName name, object map)
		{
			if (map is IList<object> list)
			{
				var array = new TArray(name);

				foreach (var item in list)
				{
					array.Add(ToNode(TName.Empty, item));
				}

				return array;
			}

			if (!(map is IDictionary<string, object> dictionary))
			{
				return new TValue(name, map);
			}

			TNode node = dictionary.ContainsKey(Constants.JsonItemsToken) ? new TArray(name) : (TNode)new TObject(name);

			foreach (var pair in dictionary)
			{
				switch (pair.Key)
				{
					case Constants.JsonEntriesToken:
						foreach (var entry in (IList<object>)pair.Value)
						{
							node.Add(new TEntry(DecodeName((string)entry)));
						}
						break;
					case Constants.JsonAnnotationsToken:
						foreach (var annotation in (IDictionary<string, object>)pair.Value)
						{
							node.SetAnnotation(annotation.Key, annotation.Value);
						}
						break;
					case Constants.JsonBaseToken:
						node.DeclaredBase = ToNode(TName.Empty, pair.Value);
						break;
					case Constants.JsonLayersToken:
						foreach (var layer in (IList<object>)pair.Value)
						{
							node.Add(ToNode(TNode.LayerName, layer));
						}
						break;
					case Constants.JsonItemsToken:
						foreach (var item in (IList<object>)pair.Value)
						{
							node.Add(ToNode(TName.Empty, item));
						}
						break;
					default:
						// Other '$' keys, such as the extends clause, are not members.
						if (!pair.Key.StartsWith("$", StringComparison.Ordinal))
						{
							node.Add(ToNode(DecodeName(pair.Key), pair.Value));
						}
						break;
				}
			}

			return node;
		}

		private static string EncodeName(TName name)
		{
			return name.Type == TNameType.ME ? name.Name : name.Name + "|" + name.Type;
		}

		private static TName DecodeName(string key)
		{
			var index = key.LastIndexOf('|');

			if (index >= 0 && Enum.TryParse<TNameType>(key.Substring(index + 1), out var type))
			{
				return new TName(key.Substring(0, index), type);
			}

			return new TName(key);
		}
	}
}
