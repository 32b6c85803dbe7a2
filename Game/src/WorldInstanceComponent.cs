using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Holds a part of the level kept in its own template file (a world instance, such as the pools
    /// of a level) and instantiates it under its object on demand.
    /// </summary>
    [Component("Util/World Instance")]
    public class WorldInstanceComponent : Component
    {
        [FileName("World Instance", "*.tx")]
        public string WorldInstancePath { get; set; }

        /// <summary>
        /// Instantiates the template under this component's object; nothing when no path is set.
        /// </summary>
        public void LoadWorldInstance()
        {
            if (string.IsNullOrEmpty(WorldInstancePath))
                return;
            using (var stream = new AssetStream(WorldInstancePath))
                World.Instantiate(World.ReadTemplate(stream, WorldInstancePath), GameObject);
        }
    }
}
