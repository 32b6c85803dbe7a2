using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// The ground bounds of the level's map, set by the level's template. The grid covers the
    /// box between them (X and Z).
    /// </summary>
    [Scriptable]
    [Component("Gameplay/Map Boundaries", false)]
    class MapBoundariesComponent : Component
    {
        public Vector3 GroundMinBound { get; set; }

        public Vector3 GroundMaxBound { get; set; }
    }
}
