using System;
using System.Linq;
using System.Reflection;
using Ixtarex.Util;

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
            return assembly.AllTypes().ToArray();
        }
    }
}
