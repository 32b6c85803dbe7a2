/*
 * A value type naming a culture by language and country, built either from a LanguageInfo and a
 * country or from a code string. Both constructors set CultureCode, the country and a CultureInfo,
 * and the placeholder country InvariantCountry stands for "no country". The code-string path looks
 * the code up in the shared CultureManager and falls back to the invariant culture. The other path
 * asks CultureInfo directly unless an instance is passed in. Cultures compare and order by
 * CultureCode alone.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial struct Culture : IComparable<Culture>, IComparable
    {
        /// <summary>
        /// Stands in for a missing country: the first constructor leaves it out of the code, and
        /// the second sets it for neutral and invariant cultures.
        /// </summary>
        public const string InvariantCountry = "IV";
        /// <summary>
        /// The codes (CultureCode) of the languages the game is played in: a language alone where
        /// one form is spoken, with its country or script where there are several.
        /// </summary>
        public const string BRAZILIAN_PORTUGUESE = "pt-BR";
        /// <summary>
        /// "zh-CN" names a country and "zh-Hans" names a script, so the two are different codes and
        /// compare as different cultures, even though both are simplified Chinese.
        /// </summary>
        public const string CHINESE_SIMPLIFIED = "zh-CN";
        public const string CROATIAN = "hr";
        public const string CZECH = "cs";
        public const string DANISH = "da";
        public const string DUTCH = "nl";
        public const string ENGLISH = "en";
        public const string FINNISH = "fi";
        public const string FRENCH = "fr";
        public const string GERMAN = "de";
        public const string GREEK = "el";
        public const string HUNGARIAN = "hu";
        public const string ITALIAN = "it";
        public const string JAPANESE = "ja";
        public const string NORWEGIAN = "no";
        public const string POLISH = "pl";
        public const string PORTUGUESE = "pt";
        public const string ROMANIAN = "ro";
        public const string RUSSIAN = "ru";
        public const string SIMPLIFIED_CHINESE = "zh-Hans";
        public const string SLOVENIAN = "sl";
        public const string SPANISH = "es";
        public const string SWEDISH = "sv";
        public const string TRADITIONAL_CHINESE = "zh-Hant";
        public const string TURKISH = "tr";
        /// <summary>
        /// The private field and the CultureInfo property are assigned the same object in both
        /// constructors.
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

        /// <summary>
        /// The culture's code (CultureCode).
        /// </summary>
        public string Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CultureCode; }
        }

        /// <summary>
        /// The culture by its code, as "en-US".
        /// </summary>
        public override string ToString()
        {
            return CultureCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Culture(LanguageInfo language, string country, CultureInfo info = null)
        {
            this.language = language;
            this.country = country;
            // The code joins the language code and country with a dash, unless the country is null
            // or "IV". For example, "pt" with "BR" gives "pt-BR", and "pt" with null or "IV" gives
            // "pt".
            CultureCode = country == null || country == InvariantCountry ? language.LanguageCode : language.LanguageCode + "-" + country;
            // An explicit info is used as is. Without one, CultureInfo.GetCultureInfo throws
            // CultureNotFoundException for a name the system lacks, because this path doesn't go
            // through CultureManager's fallback.
            cultureInfo = info ?? CultureInfo.GetCultureInfo(CultureCode);
            CultureInfo = cultureInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Culture(string cultureCode)
        {
            // The given code is stored as is, even when it falls back to the invariant culture. So
            // "xx-YY" keeps CultureCode "xx-YY" while CultureInfo.Name is empty.
            CultureCode = cultureCode;
            // A code the system doesn't know is reported and reads as the invariant culture.
            cultureInfo = CultureManager.Instance.Find(cultureCode) ?? CultureInfo.InvariantCulture;
            CultureInfo = cultureInfo;
            // Built from the full culture name, so "en-US" passes "en-US". For the invariant
            // fallback it passes the empty name.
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
            // Ordinal, so upper case sorts before lower case and a prefix sorts first. For
            // example, "en" comes before "en-GB", which comes before "en-US".
            return string.CompareOrdinal(CultureCode, other.CultureCode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        int IComparable.CompareTo(object obj)
        {
            // A non-Culture argument throws InvalidCastException, and null throws
            // NullReferenceException, because it is unboxed to the struct.
            return CompareTo((Culture)obj);
        }
    }
}
