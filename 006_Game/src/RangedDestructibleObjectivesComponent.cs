using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The level's mission objective of destroying destructibles within a range: the objective it reports, set by its
	/// template. The running one is Instance.
	/// </summary>
	[Component("Gameplay/RangedDestructibleObjectives", false)]
	public class RangedDestructibleObjectivesComponent : Component
	{
		/// <summary>
		/// The running objective, from its creation to its destruction.
		/// </summary>
		public static RangedDestructibleObjectivesComponent Instance { get; private set; }

		/// <summary>
		/// The objective the running component reports; null when none runs.
		/// </summary>
		public static string ActiveObjectiveString
		{
			get { return Instance?.Objective; }
		}

		/// <summary>
		/// The objective this component reports.
		/// </summary>
		public string Objective { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			Instance = this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}
	}
}
