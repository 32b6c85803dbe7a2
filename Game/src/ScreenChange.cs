using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Game.Tracking;

namespace Game
{
	/// <summary>
	/// The game's screen changes asked by the game code: a plain relay on the game definition's
	/// object that the user interface subscribes to (the game can't call the user interface).
	/// </summary>
	[Component("Meta/ScreenChange", false)]
	public class ScreenChange : Component
	{
		/// <summary>
		/// Raised with the screen to go to.
		/// </summary>
		public static event Action<Screen> ScreenRequested;

		/// <summary>
		/// Raised with the container screen, its layer and the screen to show in that layer.
		/// </summary>
		public static event Action<Screen, string, Screen> ContainerScreenRequested;

		/// <summary>
		/// Asks the user interface to go to the given screen.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GoToScreen(Screen screen)
		{
			Action<Screen> handler = ScreenRequested;
			if (handler != null)
				handler(screen);
		}

		/// <summary>
		/// Asks the user interface to show the given screen in a layer of a container screen.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ContainerScreenChange(Screen container, string layer, Screen screen)
		{
			Action<Screen, string, Screen> handler = ContainerScreenRequested;
			if (handler != null)
				handler(container, layer, screen);
		}
	}
}
