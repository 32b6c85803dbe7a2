/*
 * A static, non-instantiable class in the Game namespace, internal to its assembly.
 */
using Game.TargetingShapes;
using Ixtarex.Engine;

namespace Game
{
	internal static class GridComponentShapeExtension
	{
	}
}
