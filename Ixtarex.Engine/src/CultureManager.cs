/*
 * A single shared registry, built by the static constructor, that loads every culture the system
 * knows into a dictionary keyed by name with case ignored. Find looks codes up there. A miss goes
 * to PrintError, which logs each unknown code once under the localization log category and returns
 * null, so callers must supply their own fallback.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class CultureManager
    {
        private static CultureManager manager;
        private static readonly CultureManager instance;
        /// <summary>
        /// Keys ignore case, so "EN-us" finds "en-US". The invariant culture sits under the
        /// empty-string key.
        /// </summary>
        private Dictionary<string, CultureInfo> Cultures;
        /// <summary>
        /// Uses the default, case-sensitive comparer, so "xx" and "XX" are each logged once even
        /// though lookups ignore case.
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
            get { return instance; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private CultureManager()
        {
            Cultures = new Dictionary<string, CultureInfo>(System.StringComparer.OrdinalIgnoreCase);
            NotFoundCultures = new HashSet<string>();
            LoadAllCultures();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAllCultures()
        {
            // The indexer is used instead of Add, so a repeated name replaces the earlier entry
            // rather than throwing.
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
                Cultures[culture.Name] = culture;
        }

        /// <summary>
        /// The culture of that code; null, reported once, for a code the system doesn't know.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CultureInfo Find(string cultureCode)
        {
            // A null code throws ArgumentNullException from the dictionary before anything is
            // logged.
            if (Cultures.TryGetValue(cultureCode, out CultureInfo culture))
                return culture;
            PrintError(cultureCode);
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrintError(string cultureCode)
        {
            // Each missing culture is reported once.
            if (NotFoundCultures.Add(cultureCode))
                Log.Error("Culture '" + cultureCode + "' not found", LocalizationFormatterComponent.LocalizationLogCategory);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static CultureManager()
        {
            instance = new CultureManager();
        }
    }
}
