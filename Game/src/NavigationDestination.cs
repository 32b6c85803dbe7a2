using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Where a movable is sent: the positions it heads for, the first one first.
    /// </summary>
    public class NavigationDestination
    {
        public List<Vector3> targetPositions = new List<Vector3>();
    }
}
