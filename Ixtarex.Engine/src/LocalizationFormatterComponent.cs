using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine.Content;
using Ixtarex.Logs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    // The file names its paths' helper under Util (System.IO's Path); inside the namespace block
    // the alias is found before the Ixtarex.Util namespace.
    using Util = System.IO;

    public partial class LocalizationFormatterComponent : Component, IFastAccess
    {
        public delegate void StringTableChangedHandler(LanguageInfo lang, StringTable table);
        public event StringTableChangedHandler StringTableChanged;

        public const string LocalizationLogCategory = "Localization";
        /// <summary>
        /// The category the component's log calls name.
        /// </summary>
        private static readonly LogCategory LogCategory = LogCategory.Localization;
        /// <summary>
        /// Appended to RemapFileName; Fonts.json is looked up with its extension already in the
        /// name.
        /// </summary>
        public const string LocFileExtension = ".json";

        public const char AutoLineFeed = '\x0011'; // DC1 (Device Control 1) ASCII char

        /// <summary>
        /// Every language key is added with a null table in OnCreate. DefaultLanguage is read as
        /// Keys.First(), so the order of the first additions decides it.
        /// </summary>
        private Dictionary<LanguageInfo, Dictionary<string, StringTable>> mTables;
        private HashSet<LocId> mInvalidLocIds = new HashSet<LocId>();
        /// <summary>
        /// Keyed by FontId. Dictionary.Add throws on a duplicate, so each FontId in Fonts.json can
        /// be registered only once.
        /// </summary>
        public Dictionary<string, Ixtarex.Engine.Text.Font> Fonts { get; protected set; } = new Dictionary<string, Ixtarex.Engine.Text.Font>();

        private string _DecimalFormat;
        public string DecimalFormat { set { _DecimalFormat = value; } }

        private float _DecimalEpsilon;
        public float DecimalEpsilon { set { _DecimalEpsilon = value; } }

        private bool _DisableFormating;
        public bool DisableFormating { set { _DisableFormating = value; } }

        /// <summary>
        /// Folder under World.RootFolder that holds the remap file and Fonts.json.
        /// </summary>
        private string _TablesLocation;
        [FolderAttribute]
        public string TablesLocation { set { _TablesLocation = value; } }

        private List<string> _SupportedLanguages;
        public List<string> SupportedLanguages { get { return _SupportedLanguages; } set { _SupportedLanguages = value; } }

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public LanguageInfo DefaultLanguage
        {
            get;
            set;
        }

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public Culture DefaultCulture
        {
            get;
            set;
        }

        [TemplateIgnore(false)]
        private string DefaultLanguageCode;

        private string _RemapFileName;
        public string RemapFileName { set { _RemapFileName = value; } }

        /// <summary>
        /// Null until a remap file is found. ClearCache sets it back to null before reloading.
        /// </summary>
        private Dictionary<LocId, LocId> remapDictionary;

        private string[,] gameswfHtmlCodes;

        private string _NumberedStringSeparator;
        public string NumberedStringSeparator { set { _NumberedStringSeparator = value; } }

        static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// How the component finds and opens its files (the remap file, Fonts.json): through the
        /// templates' file access, so whatever serves the templates' files serves these too.
        /// </summary>
        public static Func<string, bool> FileExists = path => TemplateReader.FileExists(path);
        public static Func<string, AsyncTextReader> OpenTextReader = path => new AsyncTextReader(TemplateReader.FileOpenRead(path));

        /// <summary>
        /// Seconds spent formatting text since the component was created.
        /// </summary>
        private float perfTotalTextCoding;
        
        protected override void OnCreate()
        {
            perfTotalTextCoding = 0.0f;

            mTables = new Dictionary<LanguageInfo, Dictionary<string, StringTable>>();

            DefaultLanguageCode = DefaultLanguageCode ?? "en";

            DefaultCulture = new Culture(DefaultLanguageCode);

            if (_SupportedLanguages == null)
            {
                Log.Error(LogCategory, "SupportedLanguages must be specified");
                _SupportedLanguages = new List<string> { DefaultLanguageCode };
            }
            if (_SupportedLanguages.Count == 0)
                Log.Error(LogCategory, "At least one SupportedLanguages must be specified");

            // One key per supported entry. Add throws if two entries produce equal LanguageInfo
            // keys.
            foreach (var language in _SupportedLanguages.Select(x => new LanguageInfo(x)))
                mTables.Add(language, null);

            // Sort languages in order : default language, supported language correspond to default OS language, ... the rest
            var currentLangInfo = LocalizationManager.Platform.CurrentLanguageInfo;
            var currentCulture = LocalizationManager.Platform.CurrentCulture;
            // Takes the first SupportedLanguages entry, in list order, that matches the default
            // code or the device's code, name or localized name. The ISO3 code counts only if the
            // device culture code starts with the default code. Null when nothing matches.
            // Example: ["en","fr"] on a French device with default "en" yields "en", since it
            // comes first.
            var defaultLangInfo = _SupportedLanguages.
                Where(str => str == DefaultLanguageCode || str == currentLangInfo.Code ||
                (str == currentLangInfo.ISO3Code && currentCulture.Code.StartsWith(DefaultLanguageCode)) ||
                str == currentLangInfo.Name || str == currentLangInfo.LocalizedName).
                Select(x => new LanguageInfo(x)).
                GroupBy(x => x). // This will discard same language detected for multiple reasons (i.e. en and English)
                Select(x => x.First()). // Since GroupBy doesn't guarantee order, we should select first element from each group to perhaps have en selected from [en, en-US] array
                FirstOrDefault(); // Not throwing an exception here since it's legal for LanguagePack, because it doesn't necessary overrides whole default language pack
            if (defaultLangInfo != null && !mTables.ContainsKey(defaultLangInfo))
                mTables.Add(defaultLangInfo, null);

            // With only additions so far, this is the first entry of SupportedLanguages. The
            // detected language, if added at all, comes after them.
            DefaultLanguage = mTables.Keys.First();

            ReloadTables();
            ReloadRemap();

            // Fonts pick their character set from the device language, not from DefaultLanguage.
            LoadFonts();
        }

        /// <summary>
        /// Reads RootFolder/TablesLocation/RemapFileName.json. A sibling with ".local" appended
        /// replaces it, but is looked for only when the base file exists. Nothing happens when
        /// RemapFileName is null or the file is absent.
        /// </summary>
        private void ReloadRemap()
        {
            if(_RemapFileName != null)
            {
                string mailFilePath = Util.Path.Combine(World.RootFolder, _TablesLocation, _RemapFileName) + LocFileExtension;

                if (FileExists.Invoke(mailFilePath))
                {
                    Log.Debug(LogCategory, "Found '{0}'", mailFilePath);
                    // Created before parsing, so a found file yields an empty, non-null map even
                    // without a "Remap" array.
                    remapDictionary = new Dictionary<LocId, LocId>();
                    if (FileExists.Invoke(mailFilePath + ".local"))
                    {
                        mailFilePath += ".local";
                    }

                    AsyncTextReader FileReader = OpenTextReader.Invoke(mailFilePath);
                    string JSCode = FileReader.ReadToEnd();

                    JObject jsRemapObj = JObject.Parse(JSCode);
                    JToken jsRemapArr = jsRemapObj["Remap"];

                    if (jsRemapArr != null)
                    {
                        for (int i = 0; i < jsRemapArr.Count(); i++)
                        {
                            JToken jsonToStringIdMap = jsRemapArr[i];
                            string from = (string)jsonToStringIdMap["FromTable"];
                            from += "." + (string)jsonToStringIdMap["From"];
                            string to = (string)jsonToStringIdMap["ToTable"];
                            to += "." + (string)jsonToStringIdMap["To"];

                            // Keys and values are "Table.String"; for example, FromTable "Menu"
                            // with From "Play" gives "Menu.Play". A repeated source id overwrites
                            // the earlier entry.
                            remapDictionary[new LocId(from)] = new LocId(to);
                        }
                    }
                    FileReader.Close();
                }
            }
        }
        /// <summary>
        /// Reads the string tables of every language from RootFolder/TablesLocation/code.json: an
        /// object of tables, each an object of strings, {"Menu": {"Play": "Jouer"}}. A language
        /// whose file is absent keeps no tables.
        /// </summary>
        private void ReloadTables()
        {
            foreach (LanguageInfo language in mTables.Keys.ToList())
            {
                string tablesPath = System.IO.Path.Combine(World.RootFolder, _TablesLocation, language.LanguageCode) + LocFileExtension;
                if (!TemplateReader.FileExists.Invoke(tablesPath))
                {
                    Log.Warning($"No string tables for '{language.LanguageCode}' at '{tablesPath}'", LocalizationLogCategory);
                    continue;
                }
                var tables = new Dictionary<string, StringTable>();
                using (StreamReader reader = new StreamReader(TemplateReader.FileOpenRead(tablesPath)))
                {
                    foreach (JProperty table in JObject.Parse(reader.ReadToEnd()).Properties())
                        tables[table.Name] = new StringTable { TableId = table.Name, StringMap = table.Value.ToObject<Dictionary<string, string>>() };
                }
                mTables[language] = tables;
                foreach (StringTable table in tables.Values)
                    StringTableChanged?.Invoke(language, table);
            }
        }

        public bool HasTables(LanguageInfo language)
        {
            return language != null && mTables.TryGetValue(language, out var tables) && tables != null;
        }

        /// <summary>
        /// The text of an id in a language: a number id is the number written the language's way;
        /// any other goes through the remap and is looked up in the language's tables, then in the
        /// default language's. Each {name} is replaced by its parameter (a LocId is localized, a
        /// number written the language's way) and the language's grammatical rules are applied.
        /// A missing id is reported once and comes back as its full id.
        /// </summary>
        public string Format(LanguageInfo language, LocId id, Dictionary<string, object> parameters = null)
        {
            string text = id.IsNumber ? FormatNumber(language, id.Number) : Lookup(language, id);
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                    text = text.Replace("{" + parameter.Key + "}", FormatParameter(language, parameter.Value));
            }
            text = ApplyFormats(text);
            if (_DisableFormating || language.Rules == null)
                return text;
            return language.Rules.Apply(text);
        }

        /// <summary>
        /// Formats by name: "{name}" in a text becomes what the format gives for the character just
        /// before it, or its default text at the start of the text.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<string, Func<char, string>>> formats = new Dictionary<string, KeyValuePair<string, Func<char, string>>>();

        protected void AddFormat(string name, string defaultText, Func<char, string> format)
        {
            formats[name] = new KeyValuePair<string, Func<char, string>>(defaultText, format);
        }

        private string ApplyFormats(string text)
        {
            foreach (var format in formats)
            {
                string tag = "{" + format.Key + "}";
                int index;
                while ((index = text.IndexOf(tag, StringComparison.Ordinal)) >= 0)
                    text = text.Substring(0, index) + (index > 0 ? format.Value.Value(text[index - 1]) : format.Value.Key) + text.Substring(index + tag.Length);
            }
            return text;
        }

        /// <summary>
        /// The string ids of a language's tables (else of the default language's), in table order;
        /// a bare string id finds its text in any table.
        /// </summary>
        public IEnumerable<string> StringIds(LanguageInfo language)
        {
            LanguageInfo lang = HasTables(language) ? language : DefaultLanguage;
            if (!HasTables(lang))
                return Enumerable.Empty<string>();
            return mTables[lang].Values.SelectMany(table => table.StringMap.Keys);
        }

        /// <summary>
        /// True when the id (after the remap) has a text in the language's tables or the default
        /// language's.
        /// </summary>
        public bool HasText(LanguageInfo language, LocId id)
        {
            return TryLookup(language, id, out string text);
        }

        private bool TryLookup(LanguageInfo language, LocId id, out string text)
        {
            if (remapDictionary != null && remapDictionary.TryGetValue(id, out LocId remapped))
                id = remapped;
            int dot = id.FullId.IndexOf('.');
            string tableId = dot < 0 ? null : id.FullId.Substring(0, dot);
            string stringId = id.FullId.Substring(dot + 1);
            foreach (LanguageInfo lang in new[] { language, DefaultLanguage })
            {
                if (!HasTables(lang))
                    continue;
                foreach (StringTable table in mTables[lang].Values)
                {
                    if ((tableId == null || table.TableId == tableId) && table.StringMap.TryGetValue(stringId, out text))
                        return true;
                }
            }
            text = null;
            return false;
        }

        private string Lookup(LanguageInfo language, LocId id)
        {
            if (TryLookup(language, id, out string text))
                return text;
            if (remapDictionary != null && remapDictionary.TryGetValue(id, out LocId remapped))
                id = remapped;
            if (mInvalidLocIds.Add(id))
                Log.Warning($"Missing localized string '{id.FullId}'", LocalizationLogCategory);
            return id.FullId;
        }

        private string FormatParameter(LanguageInfo language, object value)
        {
            switch (value)
            {
                case LocId locId:
                    return Format(language, locId);
                case int or long or float or double:
                    return FormatNumber(language, Convert.ToDouble(value));
                default:
                    return value?.ToString();
            }
        }

        /// <summary>
        /// A number within DecimalEpsilon of a whole one is written whole, others with DecimalFormat.
        /// </summary>
        private string FormatNumber(LanguageInfo language, double number)
        {
            double whole = System.Math.Round(number);
            if (System.Math.Abs(number - whole) <= _DecimalEpsilon)
                return whole.ToString("N0", language.IntegerNumberFormat);
            return number.ToString(_DecimalFormat ?? "N", language.DoubleNumberFormat);
        }

        /// <summary>
        /// Forgets invalid ids and re-reads the remap file from disk. String tables and fonts are
        /// left as they are.
        /// </summary>
        public void ClearCache()
        {
            mInvalidLocIds.Clear();
            // Reset first, so a remap file removed since the last load leaves remapping off.
            remapDictionary = null;
            ReloadRemap();
        }

        /// <summary>
        /// Keeps only languages whose Code equals currentlyUsedLanguage.Code, comparing by Code,
        /// not by key equality. When no key matches, a warning is logged and nothing is removed.
        /// </summary>
        public void CleanTables(LanguageInfo currentlyUsedLanguage)
        {
            bool languageFound = false;
            List<LanguageInfo> mLangToDelete = new List<LanguageInfo>();

            foreach (LanguageInfo lang in mTables.Keys)
            {
                if (lang.Code == currentlyUsedLanguage.Code)
                {
                    languageFound = true;
                }
                else if (mTables.ContainsKey(lang))
                {
                    mLangToDelete.Add(lang);
                }
            }

            if (languageFound == false)
            {
                Log.Warning(LogCategory, "Language " + currentlyUsedLanguage.Code + " was not found in mTables !");
                return;
            }

            // Removal happens after enumeration, since removing from a Dictionary while
            // enumerating its Keys throws InvalidOperationException.
            foreach (LanguageInfo lang in mLangToDelete)
            {
                mTables.Remove(lang);
            }
        }

        /// <summary>
        /// Builds Fonts from Fonts.json under TablesLocation; when the file is absent, Fonts stays
        /// empty. Only "JFont" entries are imported; other types are collected and aliased at the
        /// end.
        /// </summary>
        private void LoadFonts()
        {
            // Try to load the fontDescriptor for default files.
            string fontDescPath = Util.Path.Combine(World.RootFolder, _TablesLocation, "Fonts.json");
            if (!FileExists.Invoke(fontDescPath))
                return;

            AsyncTextReader FileReader = OpenTextReader.Invoke(fontDescPath);
            // The ".local" override is used only when the base file exists. The first reader is
            // closed before switching.
            if (FileExists.Invoke(fontDescPath + ".local"))
            {
                FileReader.Close();
                FileReader = OpenTextReader.Invoke(fontDescPath + ".local");
            }

            string JSCode = FileReader.ReadToEnd();

            LanguageInfo currentLanguageInfo = LocalizationManager.Platform.CurrentLanguageInfo;
            JObject jsObj = JObject.Parse(JSCode); // Load the json file (throws error if invalid).
            // List order is priority: language-specific sets are tried first and "Default" is the
            // fallback. Example: Characters {"Default": A, "ja": B} picks B on a Japanese device.
            List<string> lookupKeys = new List<string> { currentLanguageInfo.Code, currentLanguageInfo.ISO3Code, currentLanguageInfo.Name, currentLanguageInfo.LocalizedName, "Default" };

            // Load the definitions of all fonts defined in the file.
            JArray jsFonts = (JArray)jsObj["Fonts"];
            Dictionary<string, JObject> customJsFont = new Dictionary<string, JObject>();
            for (int i = 0; i < jsFonts.Count; ++i)
            { // Build a list of JSObj defining the fonts.
                var fontId = (string)jsFonts[i]["FontId"];
                JObject jsFont = (JObject)jsFonts[i];

                // LocalizationFormatterComponent only deals with custom fonts
                if ((string)jsFonts[i]["Type"] != "JFont")
                {
                    // Non-JFont entries get null Culture, Meta and Links. Add throws if the entry
                    // already defines one of these keys.
                    jsFont.Add("Culture", JValue.CreateNull());
                    jsFont.Add("Meta", JValue.CreateNull());
                    jsFont.Add("Links", JValue.CreateNull());

                    // Add throws on a repeated FontId among non-JFont entries.
                    customJsFont.Add(fontId, jsFont);
                    continue;
                }

                JObject jsFontMap = (JObject)jsFont["Characters"];

                // Select the relevant character set to use for the font.
                string selectedKey = null;
                for (int index = 0; index < lookupKeys.Count; ++index)
                {
                    if (!jsFontMap.ContainsKey(lookupKeys[index]))
                        continue;

                    selectedKey = lookupKeys[index];
                    // Update the font definition to point to the relevant characters.
                    jsFont["Path"] = ((string)jsFont["Path"]).Replace("${Characters}",
                        (string)jsFontMap[selectedKey]);
                    break;
                }

                // If no relevant character set has been defined, throw an error.
                if (selectedKey == null)
                {
                    var filename = System.IO.Path.GetFileName(fontDescPath);
                    Log.Error(LocalizationFormatterComponent.LogCategory,
                        "Could not import font : missing character set. " +
                        $"The fonts descriptor ({filename}) defines at least one font " +
                        $"with the \'{fontId}\' ID, but with no matching character set : " +
                        $"for this language, the descriptor only defines character sets " +
                        $"with the following IDs : " +
                        $"{string.Join(", ", jsFontMap.Properties().Select(p => p.Name))}");
                    continue;
                }

                // Lets a later font fall back to a character set named after this already loaded
                // FontId when no language key matches.
                lookupKeys.Add(fontId);
                JToken meta = jsFont["Meta"];
                jsFont.Remove("Meta");
                jsFont.Remove("Type");
                jsFont.Remove("Characters");
                // The descriptor handed to the platform excludes Meta, Type and Characters but
                // still holds the resolved Path. Meta is put back right after.
                string fontDescriptor = jsFont.ToString(Formatting.None);
                jsFont.Add("Meta", meta);
                string fontPath = (string)jsFont["Path"]; // Needed so that IFE can load files.
                jsFont.Remove("Path");

                Ixtarex.Engine.Content.Font.PlatformAsset font = new Ixtarex.Engine.Content.Font.PlatformAsset();
                font.fontDescriptor = fontDescriptor;
                font.texturePath = System.IO.Path.Combine(World.RootFolder, fontPath);
                font.textureCoordsPath = System.IO.Path.Combine(World.RootFolder, fontPath);

                Ixtarex.Engine.Content.Font uiFont = LocalizationManager.Platform.ImportFont(font);
                uiFont.File = new DataSource(font.texturePath);

                // This is used for logging. (as the processing may change the format)
                var originalDescriptor = fontDescriptor;

                switch (uiFont.Type)
                {
                    case Ixtarex.Engine.Content.Font.FontType.UITypeTable:
                        {
                            var bmFont = new Content.FontBinary(); // (Wrapper) parsed bitmap font.
                            // Parse failures are only logged. InternalFont is still assigned and
                            // the font is still registered below.
                            switch (bmFont.ParseFont(ref fontDescriptor))
                            {
                                case Content.FontBinary.ParseResult.BadHandle:
                                    Log.Error(LocalizationFormatterComponent.LogCategory, $"Could not parse font '{fontId}' defined in file {fontDescPath} : No handle to the descriptor was passed. Data={originalDescriptor}");
                                    break;
                                case Content.FontBinary.ParseResult.BadIFE:
                                    Log.Error(LocalizationFormatterComponent.LogCategory, $"Could not parse font '{fontId}' defined in file {fontDescPath} : Error while parsing JSON descriptor. Did you forget to process this file with the IFE Tool ? Data={originalDescriptor}");
                                    break;
                                case Content.FontBinary.ParseResult.BadInfo:
                                    Log.Error(LocalizationFormatterComponent.LogCategory, $"Could not parse font '{fontId}' defined in file {fontDescPath} : Malformed or invalid font descriptor. Did you forget to process this file with the IFE Tool ? Data={originalDescriptor}");
                                    break;
                                default:
                                    break;
                            }
                            uiFont.PlatformData = bmFont.InternalFont;
                        }
                        break;
                    case Ixtarex.Engine.Content.Font.FontType.UITypeFilter:
                        {
                            var fFont = new Content.FontFilter();
                            switch (fFont.ParseFont(ref fontDescriptor))
                            {
                                case Content.FontFilter.ParseResult.BadHandle:
                                    Log.Error(LocalizationFormatterComponent.LogCategory, $"Could not parse font '{fontId}' defined in file {fontDescPath} : No handle to the descriptor was passed. Data={originalDescriptor}");
                                    break;
                                case Content.FontFilter.ParseResult.BadIFE:
                                    Log.Error(LocalizationFormatterComponent.LogCategory, $"Could not parse font '{fontId}' defined in file {fontDescPath} : Error while parsing JSON descriptor. Did you forget to process this file with the IFE Tool ? Data={originalDescriptor}");
                                    break;
                                case Content.FontFilter.ParseResult.BadInfo:
                                    Log.Error(LocalizationFormatterComponent.LogCategory, $"Could not parse font '{fontId}' defined in file {fontDescPath} : Malformed or invalid font descriptor. Did you forget to process this file with the IFE Tool ? Data={originalDescriptor}");
                                    break;
                                default:
                                    break;
                            }
                            uiFont.PlatformData = fFont.InternalFont;
                        }
                        break;
                }

                Char32[] charSet = uiFont.GetCharacterSet();
                Text.Font alias = new Text.Font(fontId, uiFont.GetLineSpacing());
                alias.SetDefaultMaterial(uiFont.GetDefaultMaterial());
                alias.Add(uiFont, string.Empty, charSet);
                // Throws ArgumentException when a font with the same FontId was already added.
                Fonts.Add(fontId, alias);
            }

            // use the first fonts as the default (just in case we fail loading the actual default).
            foreach (var pair in customJsFont)
            {
                var font = Fonts.GetValueOrDefault(pair.Key);
                // Each non-JFont id is also stored under id + Text.Font.Inherits, holding whatever
                // Fonts has under the plain id.
                Fonts.Add(pair.Key + Text.Font.Inherits, font);
            }

            FileReader.Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            base.SetFastValue(token, level, value);
        }
    }
}
