using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A level's mission objective of destroying destructibles: the objective it reports, set by its template.
	/// The running one of each kind is Instance.
	/// </summary>
	public abstract class DestructibleObjectivesComponent<T> : RunningInstanceComponent<T> where T : DestructibleObjectivesComponent<T>
	{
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
	}
}
