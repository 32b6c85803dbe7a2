using System;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Ixtarex.Engine {
    public static class TypeUtil {
        /// <summary>
        /// One static cache shared by every caller, keyed by type name.
        /// </summary>
        private static Dictionary<string, Type> typesCache = new Dictionary<string, Type>();
    }
}
