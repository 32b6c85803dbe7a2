/*
 * Keeps a list of the assemblies that the IsExternalAssembly delegate accepts, plus this one, so
 * the runtime can resolve them by full name. Each assembly loaded later also has its block
 * factories registered. IsExternalAssembly must be set before Initialize runs, since it is called
 * for every loaded assembly name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Sequences
{
    public class AssemblyManager
    {
        public static IsExternalAssemblyDelegate IsExternalAssembly;

        private static bool isInitialized = false;

        private static System.Collections.Generic.List<System.Reflection.Assembly> externalAssemblies;

        private static void Initialize()
        {
            // Runs only once, because a second pass would hook the domain events again.
            if (isInitialized)
                return;

            isInitialized = true;

            externalAssemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => IsExternalAssembly(a.GetName().Name)).ToList();
            externalAssemblies.Add(Assembly.GetExecutingAssembly());

            AppDomain.CurrentDomain.AssemblyLoad += (sender, args) =>
            {
                if (IsExternalAssembly(args.LoadedAssembly.GetName().Name))
                    externalAssemblies.Add(args.LoadedAssembly);

                BlockFactory.CreateAssemblyFactories(args.LoadedAssembly);
            };

            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                // Returns null when no tracked assembly has exactly that full name.
                return externalAssemblies.FirstOrDefault(a => a.GetName().FullName == args.Name);
            };
        }

        public delegate bool IsExternalAssemblyDelegate(string assemblyName);
    }
}
