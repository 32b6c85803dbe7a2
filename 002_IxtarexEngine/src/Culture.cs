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
            set
            {
            }
        }

        public string Country
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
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
        }

        /// <summary>
        /// Builds the culture from one code string instead of a separate language and country.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Culture(string cultureCode)
        {
        }

        public CultureInfo CultureInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
    }
}
