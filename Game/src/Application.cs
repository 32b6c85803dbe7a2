using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The running program as the game's code asks about it.
	/// </summary>
	public static class Application
	{
		/// <summary>
		/// True when the program runs without display (a match server started with -Headless).
		/// </summary>
		public static bool IsHeadless
		{
			get { return GameApplication.Instance != null && GameApplication.Instance.Args != null && GameApplication.Instance.Args.Headless; }
		}

		/// <summary>
		/// The graphics quality the game runs at: the device's level of detail
		/// (TagLODComponent.MasterLevel), 0 the low end.
		/// </summary>
		public static int GraphicsQuality
		{
			get { return (int)TagLODComponent.MasterLevel; }
		}

		/// <summary>
		/// The objects of the running worlds that hold a T, each with its T (the key).
		/// </summary>
		public static IEnumerable<KeyValuePair<T, GameObject>> AllObjectsWithProperty<T>() where T : Component
		{
			if (GameApplication.Instance == null)
				yield break;
			foreach (World world in GameApplication.Instance.Worlds.ToArray())
			{
				foreach (T component in world.Root.GetComponentsInChildren<T>(true))
					yield return new KeyValuePair<T, GameObject>(component, component.GameObject);
			}
		}
	}
}
