namespace Game;

/// <summary>
/// Daily variant of an achievement, with its own override of Claim.
/// </summary>
public class DailyData : AchievementData
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void Claim(PlayerProfileComponent player)
	{
	}
}
