using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial struct Culture : IComparable<Culture>, IComparable
    {
        /// <summary>
        /// Matches the two-letter language name "iv" of CultureInfo.InvariantCulture, written in
        /// upper case like a country code.
        /// </summary>
        public const string InvariantCountry = "IV";
        /// <summary>
        /// Culture is a struct, so default(Culture) leaves language, country and cultureInfo all
        /// null.
        /// </summary>
        private LanguageInfo language;
        private string country;
        private CultureInfo cultureInfo;

        public LanguageInfo Language
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return language; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                language = value;
            }
        }

        public string Country
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return country; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                country = value;
            }
        }

        public string CultureCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Culture(LanguageInfo language, string country, CultureInfo info = null)
        {
            this.language = language;
            this.country = country;
            CultureCode = country == null || country == InvariantCountry ? language.LanguageCode : language.LanguageCode + "-" + country;
            cultureInfo = info ?? CultureInfo.GetCultureInfo(CultureCode);
            CultureInfo = cultureInfo;
        }

        /// <summary>
        /// Builds the culture from one code string instead of a separate language and country.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Culture(string cultureCode)
        {
            CultureCode = cultureCode;
            // A code the system doesn't know is reported and reads as the invariant culture.
            cultureInfo = CultureManager.Instance.Find(cultureCode) ?? CultureInfo.InvariantCulture;
            CultureInfo = cultureInfo;
            language = new LanguageInfo(cultureInfo.Name);
            // A code that names no country ("en") has the invariant one.
            country = cultureInfo.IsNeutralCulture || cultureInfo.Name.Length == 0 ? InvariantCountry : new RegionInfo(cultureInfo.Name).TwoLetterISORegionName;
        }

        public CultureInfo CultureInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Orders cultures by their code, ordinal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(Culture other)
        {
            return string.CompareOrdinal(CultureCode, other.CultureCode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        int IComparable.CompareTo(object obj)
        {
            return CompareTo((Culture)obj);
        }
    }
}
