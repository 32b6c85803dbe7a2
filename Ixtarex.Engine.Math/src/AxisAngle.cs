/*
 * Holds a Vector3 axis and an Angle together in one plain mutable struct.
 */
namespace Ixtarex.Engine
{
	public struct AxisAngle
	{
		public Vector3 Axis;

		public Angle Angle;
	}
}
