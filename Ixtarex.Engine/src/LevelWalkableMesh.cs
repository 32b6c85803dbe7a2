using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// On a level's root object: the meshes of the level that agents walk on, which a nav mesh
    /// bakes first.
    /// </summary>
    [Component("AI/Navigation/Level Walkable Mesh")]
    public class LevelWalkableMesh : Component
    {
        List<MeshComponent> walkableObjects = new List<MeshComponent>();

        public List<MeshComponent> WalkableObjects
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return walkableObjects; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { walkableObjects = value; }
        }
    }
}
