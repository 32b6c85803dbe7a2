/*
 * Adds no members to TagComponent; it differs only by its Component attribute.
 */
using System;
using Bitmask = System.String;

namespace Ixtarex.Engine
{
    [Component(ComponentPath = "AI/Navigation/Tag Navigation Mesh")]
    public class TagNavMeshComponent : TagComponent
    {
    }
}
