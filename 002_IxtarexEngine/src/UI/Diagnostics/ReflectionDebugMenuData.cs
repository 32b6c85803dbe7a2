using Newtonsoft.Json;

using Ixtarex.Engine;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class ReflectionDebugMenuData : DebugMenuData
    {
        private static ReflectionDebugMenuData instance = null;
        public static ReflectionDebugMenuData Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// File name used by Save and Load.
        /// </summary>
        private const string filename = "debugValues.json";
        /// <summary>
        /// Private setter, so only this class sets IsLoaded.
        /// </summary>
        public bool IsLoaded
        {
            get;
            private set;
        }

        public ReflectionDebugMenuData()
        {
        }

        /// <summary>
        /// forceLoad is false by default.
        /// </summary>
        public void Load(bool forceLoad = false)
        {
        }

        public void Save()
        {
        }
    }
}
