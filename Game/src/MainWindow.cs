using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The game's window as the graphics settings size it: a relay raising ClientSizeSet with the
    /// size asked for, for the host to apply.
    /// </summary>
    public static class MainWindow
    {
        public static event Action<int, int, bool> ClientSizeSet;

        public static void SetClientSize(int width, int height, bool fullscreen)
        {
            ClientSizeSet?.Invoke(width, height, fullscreen);
        }
    }

    /// <summary>
    /// The named configuration values applied by the graphics settings: each kept by name, and
    /// SettingChanged raised with the name, the value and where it came from.
    /// </summary>
    public static class ConfigurationManager
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static event Action<string, object, string> SettingChanged;

        public static IReadOnlyDictionary<string, object> Values
        {
            get { return values; }
        }

        public static void Set(string name, object value, bool persistent, string source)
        {
            values[name] = value;
            SettingChanged?.Invoke(name, value, source);
        }
    }
}
