using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The level's mission objective of destroying destructibles within a range: the objective it reports, set by its
	/// template. The running one is Instance.
	/// </summary>
	[Component("Gameplay/RangedDestructibleObjectives", false)]
	public class RangedDestructibleObjectivesComponent : DestructibleObjectivesComponent<RangedDestructibleObjectivesComponent>
	{
	}
}
