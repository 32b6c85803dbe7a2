/*
 * Adds no members to Component; it differs only by its Component attribute.
 */
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component(ComponentPath = "AI/Navigation/Tag Navigation Mesh Reachable Seed")]
    public class TagNavMeshReachableSeedComponent : Component
    {
    }
}
