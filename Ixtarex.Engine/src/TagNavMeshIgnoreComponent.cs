/*
 * Adds no members to TagNavMeshComponent; it differs only by its Component attribute.
 */
using System;
using Bitmask = System.String;

namespace Ixtarex.Engine
{
    [Component(ComponentPath = "AI/Navigation/Tag Navigation Mesh Ignore")]
    public class TagNavMeshIgnoreComponent : TagNavMeshComponent
    {
    }
}
