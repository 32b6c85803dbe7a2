using System;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Ixtarex.Engine {
    public static class TypeUtil {
        /// <summary>
        /// One static cache shared by every caller, keyed by type name.
        /// </summary>
        private static Dictionary<string, Type> typesCache = new Dictionary<string, Type>();

        /// <summary>
        /// The class of the type's line that derives from Component itself.
        /// </summary>
        public static Type GetRootClass(this Type type) {
            Type rootClass = type;
            while (rootClass.BaseType != typeof(Component)) {
                rootClass = rootClass.BaseType;
            }
            return rootClass;
        }
    }
}
