namespace Game
{
	/// <summary>
	/// The path a skill projectile flies along (SkillProjectileComponent.TrajectoryType). No
	/// caller names a member.
	/// </summary>
	public enum ProjectileTrajectoryType
	{
	}
}
