using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The game assemblies the engine loads its components from, read from a JSON file in the
    /// data paths: { "Assemblies": [ { "DllName": "006_Game.dll", "DefaultNamespace": "Game" } ] }.
    /// </summary>
    public class GameAssemblyConfig
    {
        /// <summary>
        /// The file read when the arguments name none.
        /// </summary>
        public const string DefaultFile = "GameAssemblies.json";

        public List<Entry> Assemblies = new List<Entry>();

        public class Entry
        {
            public string DllName;
            public string CsProjPath;
            public string CsFolder;
            public string DefaultNamespace;
            public string BuildPlatform;
            public bool DoNotRecompile;
        }

        /// <summary>
        /// The configuration in the file, looked up in the data paths; without a file name and
        /// without the default file, a configuration of no assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GameAssemblyConfig Load(string configFile)
        {
            string path = GameApplication.FindDataFile(configFile ?? DefaultFile);
            if (path == null)
            {
                if (configFile != null)
                    throw new FileNotFoundException("Game assembly configuration not found in the data paths: " + configFile, configFile);
                return new GameAssemblyConfig();
            }
            return JsonConvert.DeserializeObject<GameAssemblyConfig>(File.ReadAllText(path));
        }
    }
}
