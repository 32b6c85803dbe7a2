/*
 * Catalogue of block types, built by reflection once, the first time the class is used. The static
 * constructor scans the assemblies loaded at that moment. For each non-abstract Block subclass
 * with [SequenceBlock] it records the [BlockEntry] methods, the public properties and fields
 * marked [BlockProperty] (parameters) or [BlockResult] (results), and the names from
 * [BlockOutputs]. Each definition is stored by name, where the first type with a name keeps it,
 * and by type. The two Find overloads read these tables. Assemblies loaded after the scan are not
 * catalogued.
 */
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public class SimpleBlockDefinition
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static SimpleBlockDefinition()
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                CreateAssemblyDefinitions(asm);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateAssemblyDefinitions(Assembly assembly)
        {
            // Assembly.GetTypes throws ReflectionTypeLoadException when some type fails to load.
            // Here that fails the static constructor, and every later use of the class then throws
            // TypeInitializationException.
            foreach (Type t in assembly.GetTypes())
            {
                if (t.IsSubclassOf(typeof(Block)))
                {
                    // The attribute is read without inheritance, so a subclass of a registered
                    // block needs its own [SequenceBlock] to be catalogued.
                    SequenceBlockAttribute sb = Attribute.GetCustomAttribute(t, typeof(SequenceBlockAttribute), false) as SequenceBlockAttribute;
                    if (sb != null && !t.IsAbstract)
                    {
                        // The type name is used when the attribute gives no name.
                        SimpleBlockDefinition blockFunc = new SimpleBlockDefinition(sb.Name ?? t.Name, t);
                        // Of two block types named alike (the Success leaf and decorator) the first
                        // keeps the name; each type is found by its own type.
                        definitions.TryAdd(blockFunc.Name, blockFunc);
                        byType[t] = blockFunc;
                        // Here inherited attributes count as well. The Union merges the lists
                        // without duplicates, e.g. {"A","B"} and {"B","C"} give A, B, C.
                        foreach (BlockOutputsAttribute outputs in t.GetCustomAttributes(typeof(BlockOutputsAttribute), true))
                        {
                            blockFunc.OutputNames = blockFunc.OutputNames.Union(outputs.OutputNames);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when at least one instance method carries [BlockEntry]. Static entry methods alone
        /// leave it false.
        /// </summary>
        private bool needInstance;
        private Type returnType;
        private Type classType;
        private string name;

        private Dictionary<string, MethodInfo> entrypoints;
        private Dictionary<string, FieldOrPropertyInfo> parameters;
        private Dictionary<string, FieldOrPropertyInfo> results;
        private IEnumerable<string> outputNames;

        /// <summary>
        /// Name lookup. A type whose name was already taken is missing here and from Definitions.
        /// </summary>
        private static Dictionary<string, SimpleBlockDefinition> definitions = new Dictionary<string, SimpleBlockDefinition>();

        /// <summary>
        /// Type lookup, holding every catalogued type.
        /// </summary>
        private static Dictionary<Type, SimpleBlockDefinition> byType = new Dictionary<Type, SimpleBlockDefinition>();

        /// <summary>
        /// The definition registered under a block name, null when none is.
        /// </summary>
        public static SimpleBlockDefinition Find(string name)
        {
            SimpleBlockDefinition definition;
            // A null name returns null instead of reaching TryGetValue, which throws on a null
            // key.
            return name != null && definitions.TryGetValue(name, out definition) ? definition : null;
        }

        /// <summary>
        /// The definition of a block type, null for a type without [SequenceBlock].
        /// </summary>
        public static SimpleBlockDefinition Find(Type type)
        {
            SimpleBlockDefinition definition;
            // TryGetValue throws ArgumentNullException for a null type. An uncatalogued type
            // returns null.
            return byType.TryGetValue(type, out definition) ? definition : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleBlockDefinition(string name, Type type)
        {
            ClassType = type;
            Name = name;
            parameters = new Dictionary<string, FieldOrPropertyInfo>();
            results = new Dictionary<string, FieldOrPropertyInfo>();
            entrypoints = new Dictionary<string, MethodInfo>();
            
            outputNames = new string[0];

            // GetMethods lists public methods, inherited ones included. Entry points are keyed by
            // method name, so two overloads that both carry [BlockEntry] make Add throw.
            foreach (MethodInfo m in ClassType.GetMethods())
            {
                if (!m.IsStatic && m.GetCustomAttributes(typeof(BlockEntryAttribute), false).Any())
                {
                    needInstance = true;
                }

                if (m.GetCustomAttributes(typeof(BlockEntryAttribute), false).Any())
                {
                    entrypoints.Add(m.Name, m);
                }
            }

            // GetProperties lists public properties, inherited ones included. A member that has
            // both attributes lands in both parameters and results.
            foreach (PropertyInfo p in ClassType.GetProperties())
            {
                if (p.GetCustomAttributes(typeof(BlockResultAttribute), false).Any())
                {
                    results.Add(p.Name, FieldOrPropertyInfo.GetFieldOrPropertyFrom(p));
                }

                if (p.GetCustomAttributes(typeof(BlockPropertyAttribute), false).Any())
                {
                    parameters.Add(p.Name, FieldOrPropertyInfo.GetFieldOrPropertyFrom(p));
                }
            }

            // Public fields follow the same rules as properties. A field and a property with the
            // same name would collide in the dictionary.
            foreach (FieldInfo p in ClassType.GetFields())
            {
                if (p.GetCustomAttributes(typeof(BlockResultAttribute), false).Any())
                {
                    results.Add(p.Name, FieldOrPropertyInfo.GetFieldOrPropertyFrom(p));
                }

                if (p.GetCustomAttributes(typeof(BlockPropertyAttribute), false).Any())
                {
                    parameters.Add(p.Name, FieldOrPropertyInfo.GetFieldOrPropertyFrom(p));
                }
            }
        }

        public bool NeedInstance { get { return needInstance; } private set { needInstance = value; } }
        public Type ReturnType { get { return returnType; } private set { returnType = value; } }
        public Type ClassType { get { return classType; } private set { classType = value; } }
        public string Name { get { return name; } private set { name = value; } }

        public Dictionary<string, MethodInfo> Entrypoints { get { return entrypoints; } private set { entrypoints = value; } }
        public Dictionary<string, FieldOrPropertyInfo> Parameters { get { return parameters; } private set { parameters = value; } }
        public Dictionary<string, FieldOrPropertyInfo> Results { get { return results; } private set { results = value; } }
        /// <summary>
        /// The entry-point methods marked [BlockEntry("Begin")], [BlockEntry("Next")] and
        /// [BlockEntry("End")], by method name; null when the block has none.
        /// </summary>
        public string Begin { get { return EntrypointNamed("Begin"); } }
        public string Next { get { return EntrypointNamed("Next"); } }
        public string End { get { return EntrypointNamed("End"); } }

        string EntrypointNamed(string entryName)
        {
            // Matches on the attribute's Name, not on the method name, and returns the method
            // name. If several methods carry the same entry name, the first in the dictionary's
            // order wins.
            return entrypoints.Values.Where(m => m.GetCustomAttributes(typeof(BlockEntryAttribute), false).Cast<BlockEntryAttribute>().Any(a => a.Name == entryName))
                .Select(m => m.Name).FirstOrDefault();
        }

        public IEnumerable<string> OutputNames { get { return outputNames; } private set { outputNames = value; } }
        /// <summary>
        /// An instance property that still lists the shared static table, i.e. every definition
        /// registered by name.
        /// </summary>
        public IEnumerable<SimpleBlockDefinition> Definitions { get { return definitions.Values; } }
    }
}
