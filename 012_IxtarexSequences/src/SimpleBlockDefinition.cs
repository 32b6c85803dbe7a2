using Ixtarex.UI.Qt;
using Ixtarex.Util;
using Ixtarex.Util.TypeUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Describes one block type found by reflection: its public entry-point methods, settable
    /// parameters, readable results and output names. All definitions share one static registry
    /// keyed by block name.
    /// </summary>
    public class SimpleBlockDefinition
    {
        /// <summary>
        /// Scans only the assemblies already loaded when this type is first used. Assemblies loaded
        /// afterwards add no definitions.
        /// </summary>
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
            // GetTypes throws if any type in the assembly cannot load. Here that surfaces as a
            // TypeInitializationException for the whole class.
            foreach (Type t in assembly.GetTypes())
            {
                // IsSubclassOf is strict, so Block itself is never registered.
                if (t.IsSubclassOf(typeof(Block)))
                {
                    // Inherit is false, so a block type must carry SequenceBlock itself. Marked
                    // base classes do not register their subclasses.
                    SequenceBlock sb = Attribute.GetCustomAttribute(t, typeof(SequenceBlock), false) as SequenceBlock;
                    if (sb != null && !sb.IsAbstract)
                    {
                        SimpleBlockDefinition blockFunc = new SimpleBlockDefinition(sb.Name, t);
                        // Add throws on a duplicate name, so two block types named alike stop type
                        // initialization.
                        definitions.Add(blockFunc.Name, blockFunc);
                        // Inherit is true here, so outputs declared on base classes count too.
                        // Union drops repeats: {"Out"} with {"Out","Done"} gives Out, Done.
                        foreach (BlockOutputsAttribute outputs in t.GetCustomAttributes(typeof(BlockOutputsAttribute), true))
                        {
                            blockFunc.OutputNames = blockFunc.OutputNames.Union(outputs.OutputNames);
                        }
                    }
                }
            }
        }

        private bool needInstance;
        private Type returnType;
        private Type classType;
        private string name;

        private Dictionary<string, MethodInfo> entrypoints;
        private Dictionary<string, FieldOrPropertyInfo> parameters;
        private Dictionary<string, FieldOrPropertyInfo> results;
        private IEnumerable<string> outputNames;

        /// <summary>
        /// Static field initializers run before the static constructor body, so this dictionary
        /// exists before the scan adds to it.
        /// </summary>
        private static Dictionary<string, SimpleBlockDefinition> definitions = new Dictionary<string, SimpleBlockDefinition>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleBlockDefinition(string name, Type type)
        {
            ClassType = type;
            Name = name;
            parameters = new Dictionary<string, FieldOrPropertyInfo>();
            results = new Dictionary<string, FieldOrPropertyInfo>();
            entrypoints = new Dictionary<string, MethodInfo>();
            
            // Starts empty so the Union in CreateAssemblyDefinitions always has a non-null source.
            outputNames = new string[0];

            foreach (MethodInfo m in ClassType.GetMethods())
            {
                if (m.IsStatic)
                {
                    needInstance = false;
                }
                else
                {
                    needInstance = true;
                }

                // GetMethods returns public methods, including inherited ones. Two marked
                // overloads with one name make Add throw.
                if (m.GetCustomAttributes(typeof(BlockMethodEntrypoint), false).Any())
                {
                    entrypoints.Add(m.Name, m);
                }
            }

            // Only public properties are seen. One member may land in both Results and Parameters.
            foreach (PropertyInfo p in ClassType.GetProperties())
            {
                if (p.GetCustomAttributes(typeof(BlockValueGetter), false).Any())
                {
                    results.Add(p.Name, new FieldOrPropertyInfo((PropertyInfo)p));
                }

                if (p.GetCustomAttributes(typeof(BlockProperty), false).Any())
                {
                    parameters.Add(p.Name, new FieldOrPropertyInfo((PropertyInfo)p));
                }
            }

            foreach (FieldInfo p in ClassType.GetFields())
            {
                if (p.GetCustomAttributes(typeof(BlockValueGetter), false).Any())
                {
                    results.Add(p.Name, new FieldOrPropertyInfo((FieldInfo)p));
                }

                if (p.GetCustomAttributes(typeof(BlockProperty), false).Any())
                {
                    parameters.Add(p.Name, new FieldOrPropertyInfo((FieldInfo)p));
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
        public IEnumerable<string> OutputNames { get { return outputNames; } private set { outputNames = value; } }
        /// <summary>
        /// The same live collection of every registered definition, whichever instance is asked.
        /// </summary>
        public IEnumerable<SimpleBlockDefinition> Definitions { get { return definitions.Values; } }
    }
}
