using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Singleton: the constructor is private and the static readonly instance is assigned once
    /// during type initialization.
    /// </summary>
    public class CultureManager
    {
        private static CultureManager manager;
        private static readonly CultureManager instance;
        private Dictionary<string, CultureInfo> Cultures;
        /// <summary>
        /// A HashSet, so recording the same missing culture code twice stores it only once.
        /// </summary>
        private HashSet<string> NotFoundCultures;

        private static CultureManager Manager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public static CultureManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private CultureManager()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAllCultures()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrintError(string cultureCode)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static CultureManager()
        {
        }
    }
}
