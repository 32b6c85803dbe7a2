using System;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Helpers for scanning assemblies for blocks.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The types of an assembly; when some fail to load, the ones that did.
        /// </summary>
        public static Type[] GetAllTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
