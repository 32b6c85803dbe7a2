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

                if (!type.HasAttribute<SequenceBlockAttribute>())
                    continue;

                var factory = new BlockFactory(type, false);

                factories.Add(type, factory);

                // The constructor already maps a null attribute name to the type name; this also
                // maps "" for the lookup key. So [SequenceBlock("")] on class Foo is keyed "Foo",
                // while factory.Name stays "". Blocks sharing a name (the Success leaf and the
                // Success decorator) keep the first under the plain name; "Category/Name" and the
                // type's full name tell every block apart.
                string key = factory.Name == "" ? type.Name : factory.Name;
                names.TryAdd(key, factory);
                names[factory.Category + "/" + key] = factory;
                names[type.FullName] = factory;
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

            var attribute = type.GetCustomAttributes<SequenceBlockAttribute>().FirstOrDefault();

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

        Action<Block, IScriptContext, object> initializer;

        /// <summary>
        /// A factory that prepares blocks made elsewhere (a template's presets), through <see cref="Initialize"/>.
        /// </summary>
        public BlockFactory(Action<Block, IScriptContext, object> initializer)
        {
            this.initializer = initializer;
        }

        /// <summary>
        /// Applies the factory's presets to a block; a factory without presets leaves it as it is.
        /// </summary>
        public void Initialize(Block block, IScriptContext context = null, object status = null)
        {
            if (initializer != null)
                initializer(block, context, status);
        }

        /// <summary>
        /// The factory registered under a block name ("Name", "Category/Name" or the type's full
        /// name), null when none is.
        /// </summary>
        public static BlockFactory Find(string name)
        {
            BlockFactory factory;
            return name != null && names.TryGetValue(name, out factory) ? factory : null;
        }

        /// <summary>
        /// A new block of this factory's type, with its default properties.
        /// </summary>
        public Block Create()
        {
            return (Block)Activator.CreateInstance(BlockType);
        }
    }
}
