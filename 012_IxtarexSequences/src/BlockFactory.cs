using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// This class is build at create-time using all registered assemblies to find all classes that can be created as <see cref="Block"/>s
    /// </summary>
    public class BlockFactory
    {
        public Type BlockType { get; private set; }
        public string Name { get; private set; }
        public bool Simple { get; private set; }

        /// <summary>
        /// The static tables are plain dictionaries with no locking, so scans from several threads
        /// at once can corrupt them.
        /// </summary>
        static Dictionary<Type, BlockFactory> factories;
        static Dictionary<string, BlockFactory> names;

        static List<Assembly> loadedAssemblies;

        static BlockFactory()
        {
            loadedAssemblies = new List<Assembly>();

            factories = new Dictionary<Type, BlockFactory>();
            names = new Dictionary<string, BlockFactory>();
        }

        public static void CreateAssemblyFactories(Assembly assembly)
        {
            // Each assembly is scanned only once.
            if (loadedAssemblies.Contains(assembly))
                return;

            loadedAssemblies.Add(assembly);

            foreach (var type in Utils.GetAllTypes(assembly))
            {
                if (!type.IsClass)
                    continue;

                if (!ReflectionExtensions.HasAttribute<SequenceBlockAttribute>(type))
                    continue;

                var factory = new BlockFactory(type, false);

                // Dictionary.Add throws ArgumentException on a duplicate type or block name. The
                // scan then stops for the rest of this assembly, but the assembly is already
                // marked as loaded.
                factories.Add(type, factory);

                // The constructor already maps a null attribute name to the type name; this also
                // maps "" for the lookup key. So [SequenceBlock("")] on class Foo is keyed "Foo",
                // while factory.Name stays "".
                names.Add(factory.Name == "" ? type.Name : factory.Name, factory);
            }
        }

        static public IEnumerable<BlockFactory> AllFactories
        {
            get { return factories.Values; }
        }

        /// <summary>
        /// The caller in this class always passes false for simple.
        /// </summary>
        BlockFactory(Type type, bool simple)
        {
            Simple = simple;
            BlockType = type;

            var attribute = type.GetAttributes<SequenceBlockAttribute>().FirstOrDefault();

        	if (attribute != null)
        	{
                Name = attribute.Name != null ? attribute.Name : type.Name;
                Category = attribute.Category;
        	}
            else
            {
                Name = BlockType.Name;
                // Without the attribute Category is "", but an attribute with no category leaves
                // it null.
                Category = "";
            }
        }

        public string Category { get; private set; }
    }
}
