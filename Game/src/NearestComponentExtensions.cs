using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Finds a component on an object or, failing that, on its nearest ancestor.
	/// </summary>
	internal static class NearestComponentExtensions
	{
		/// <summary>
		/// The T of the object itself, else of the nearest parent that has one; null when none has.
		/// </summary>
		public static T GetNearestComponent<T>(this GameObject gameObject) where T : Component
		{
			foreach (GameObject node in gameObject.ParentsAndSelf)
			{
				T component = node.Components.OfType<T>().FirstOrDefault();
				if (component != null)
					return component;
			}
			return null;
		}
	}
}
