/*
 * Holds named technique maps and builds them from an XML file. Load starts LoadElement at the
 * document root, and LoadElement carries the enclosing map, renderer and group names down the
 * tree. Each rule element becomes a TechniqueMapRule in the map in scope, or in the Default map
 * when no map element encloses it. The copy constructor and MergeWith combine modules map by map
 * through Templates.Element.TryAdd.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Ixtarex.Engine
{
	public class TechniqueMapModule
	{
		/// <summary>
		/// The map of the default render state, which takes the rules written outside any map.
		/// </summary>
		public const string DefaultMap = "Default";

		/// <summary>
		/// Keyed by map name; Maps and TechniquesMaps both return this same dictionary.
		/// </summary>
		private Dictionary<string, TechniqueMap> maps;

		public Dictionary<string, TechniqueMap> Maps { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return maps; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set { maps = value; } }

		/// <summary>
		/// The technique maps by name (Maps).
		/// </summary>
		public Dictionary<string, TechniqueMap> TechniquesMaps { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return maps; } }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TechniqueMapModule()
		{
			// Starts empty, with no Default entry: a map exists only once a rules element, a copy
			// or a merge adds it.
			Maps = new Dictionary<string, TechniqueMap>();
		}

		// Copy a module
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TechniqueMapModule(TechniqueMapModule module)
		{
			Maps = new Dictionary<string, TechniqueMap>();
			// Each map gets its own rule list, holding copies of the source module's rules.
			foreach (var map in module.Maps)
				Templates.Element.TryAdd(Maps, map.Key, new TechniqueMap(map.Value));
		}

		/// <summary>
		/// Reads a technique map file: maps, renderers and groups around the rules.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static TechniqueMapModule Load(string fileName)
		{
			TechniqueMapModule module = new TechniqueMapModule();
			LoadElement(XDocument.Load(fileName).Root, module, null, null, null);
			return module;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void LoadElement(XElement element, TechniqueMapModule module, string currentMap, string currentRenderer, string currentGroup)
		{
			// Only one child is followed per element: the first match is taken in the order map,
			// renderer, group, rule, rules, and later siblings are not visited, so each call walks
			// a single path down the tree.
			XElement child = null;
			if ((child = element.Element("map")) != null)
				LoadElement(child, module, child.GetAttributeValueString("Name"), currentRenderer, currentGroup);
			else if ((child = element.Element("renderer")) != null)
				LoadElement(child, module, currentMap, child.GetAttributeValueString("Name"), currentGroup);
			else if ((child = element.Element("group")) != null)
				LoadElement(child, module, currentMap, currentRenderer, child.GetAttributeValueString("Name"));
			else if ((child = element.Element("rule")) != null)
			{
				// The rules branch below creates the map entry; a rule read before any rules
				// element has made its map finds no key, and the dictionary indexer throws
				// KeyNotFoundException.
				if (currentMap == null)
					module.Maps[DefaultMap].Rules.Add(new TechniqueMapRule(child, currentRenderer, currentGroup));
				else
					module.Maps[currentMap].Rules.Add(new TechniqueMapRule(child, currentRenderer, currentGroup));
			}
			else if ((child = element.Element("rules")) != null)
			{
				if (currentMap == null)
					Templates.Element.TryAdd(module.Maps, DefaultMap, new TechniqueMap());
				else
					Templates.Element.TryAdd(module.Maps, currentMap, new TechniqueMap());

				LoadElement(child, module, currentMap, currentRenderer, currentGroup);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void MergeWith(TechniqueMapModule module)
		{
			// Each map of the other module is merged into the value TryAdd returns for the same
			// name here, with a new empty map passed as the value to add.
			foreach (var map in module.Maps)
				Templates.Element.TryAdd(Maps, map.Key, new TechniqueMap()).MergeWith(map.Value);
		}
	}
}
