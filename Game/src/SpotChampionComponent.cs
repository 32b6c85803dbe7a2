using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// A place of the level where a champion stands; the grid widens its bounds to cover it.
    /// </summary>
    [Scriptable]
    [Component("Gameplay/Spot Champion", false)]
    class SpotChampionComponent : Component
    {
        public Vector3 Position { get { return GameObject.WorldPosition; } }
    }
}
