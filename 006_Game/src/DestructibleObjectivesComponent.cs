using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A level's mission objective of destroying destructibles: the objective it reports, set by its template.
	/// The running one of each kind is Instance.
	/// </summary>
	public abstract class DestructibleObjectivesComponent<T> : Component where T : DestructibleObjectivesComponent<T>
	{
		/// <summary>
		/// The running objective, from its creation to its destruction.
		/// </summary>
		public static T Instance { get; private set; }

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
			Instance = (T)this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}
	}
}
