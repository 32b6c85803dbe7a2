using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Ixtarex.Nucleus.Configuration
{
    /// <summary>
    /// The program's configuration file, "App.config" in its data paths: a configuration element
    /// whose sections hold "add" entries of a key and a value.
    /// </summary>
    public static class ConfigurationManager
    {
        public const string FileName = "App.config";

        /// <summary>
        /// The section of that name; null when the file has none. Without the file this throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetSection(string sectionName)
        {
            var section = XDocument.Load(Ixtarex.Engine.GameApplication.FindDataFile(FileName)).Root.Element(sectionName);
            return section == null ? null : new NameValueSectionHandler(section);
        }
    }

    /// <summary>
    /// A section of key and value entries; a key the section does not hold reads null.
    /// </summary>
    public class NameValueSectionHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NameValueSectionHandler(XElement section)
        {
            Values = new NameValueCollection();
            foreach (var entry in section.Elements("add"))
                Values[(string)entry.Attribute("key")] = (string)entry.Attribute("value");
        }

        public NameValueCollection Values { get; }

        /// <summary>
        /// The value of a key; null when the section does not hold it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string String(string key)
        {
            return Values[key];
        }

        /// <summary>
        /// The value of a key as a number; a missing or non-numeric value throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Int32(string key)
        {
            return System.Int32.Parse(Values[key], System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
