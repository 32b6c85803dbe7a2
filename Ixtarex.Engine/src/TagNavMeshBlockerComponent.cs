/*
 * Adds no members to TagComponent; it differs only by its Component attribute.
 */
namespace Ixtarex.Engine
{
    [Component(ComponentPath = "AI/Navigation/Tag Navigation Mesh Blocker")]
    public class TagNavMeshBlockerComponent : TagComponent
    {
    }
}
