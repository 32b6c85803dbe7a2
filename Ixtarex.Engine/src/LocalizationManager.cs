using Ixtarex.Util;
using Ixtarex.Templates;
using System.Globalization;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The formatter reaches device language, culture and font import through its Platform member.
    /// </summary>
    internal class LocalizationManager
    {
        /// <summary>
        /// The device the program runs on: its language and culture are the user interface culture
        /// of the process; a process with no locale (the invariant culture) is an English device, as
        /// the engine's device info reports it.
        /// </summary>
        public static LocalizationManager Platform { get; } = new LocalizationManager();

        public LanguageInfo CurrentLanguageInfo
        {
            get { return new LanguageInfo(CurrentCulture.CultureCode); }
        }

        public Culture CurrentCulture
        {
            get { return new Culture(CultureInfo.CurrentUICulture.Name == "" ? Culture.ENGLISH : CultureInfo.CurrentUICulture.Name); }
        }

        public Content.Font ImportFont(Content.Font.PlatformAsset asset)
        {
            return new Content.Font(asset);
        }
    }
}
