/*
 * Holds static state: a string-keyed cache of weakly held bitmaps, plus one mask bitmap.
 */
namespace Ixtarex.Engine.UI.Flash.Display {
    using System;
    using System.Collections.Generic;

    internal class BitmapDataManager {
        /// <summary>
        /// Weak references let cached bitmaps be collected once nothing else holds them.
        /// </summary>
        private static Dictionary<string, WeakReference<BitmapData>> bitmapCache;
        private static BitmapData opaqueMask;
    }
}
