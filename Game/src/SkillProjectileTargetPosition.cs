using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Marks an object as a target position of a projectile (a gravity charge goes to each in turn):
	/// the position is the object's own.
	/// </summary>
	[Component("Skills/Projectile Target Position", false)]
	internal class SkillProjectileTargetPosition : Component
	{
	}
}
