using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The level's mission objective of destroying a number of destructibles: the objective it reports, set by its
	/// template. The running one is Instance.
	/// </summary>
	[Component("Gameplay/MultipleDestructibleObjectives", false)]
	public class MultipleDestructibleObjectivesComponent : DestructibleObjectivesComponent<MultipleDestructibleObjectivesComponent>
	{
	}
}
