using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Groups towers of the level: each child of its object is one tower. The grid widens its
    /// bounds to cover them when the level has no map boundaries.
    /// </summary>
    [Scriptable]
    [Component("Gameplay/Tower Group", false)]
    class TowerGroupComponent : Component
    {
    }
}
