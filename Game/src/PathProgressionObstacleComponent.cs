using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Marks an obstacle on the level's path; the path progression shows where it stands.
    /// </summary>
    [Component("Util/PathProgressionObstacle", false)]
    internal class PathProgressionObstacleComponent : Component
    {
    }
}
