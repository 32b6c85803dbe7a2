using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A component of which the running one, from its creation to its destruction, is Instance.
	/// </summary>
	public abstract class RunningInstanceComponent<T> : Component where T : RunningInstanceComponent<T>
	{
		/// <summary>
		/// The running component, set from its creation to its destruction.
		/// </summary>
		public static T Instance { get; private set; }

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
