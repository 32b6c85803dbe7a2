using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// One row of a typed table, found by its key.
	/// </summary>
	public class GenericElement<TKey>
	{
	}

	/// <summary>
	/// A table of rows of one type, read from its JSON text (an array of rows).
	/// </summary>
	public class GenericTable<TKey, TElement> : TableBase where TElement : GenericElement<TKey>
	{
		public List<TElement> Elements { get; private set; } = new List<TElement>();

		public void LoadFromData(string data)
		{
			Elements = JsonConvert.DeserializeObject<List<TElement>>(data) ?? new List<TElement>();
		}

		public override void AddElement(object element)
		{
			Elements.Add((TElement)element);
		}

		public override void Clear()
		{
			Elements.Clear();
		}
	}
}
