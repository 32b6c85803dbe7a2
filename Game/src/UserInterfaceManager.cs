using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's requests to the user interface to go to a screen by name: a plain relay on the
	/// game definition's object that the user interface subscribes to (the game can't call the user
	/// interface).
	/// </summary>
	[Component("Meta/UserInterfaceManager", false)]
	public class UserInterfaceManager : Component
	{
		/// <summary>
		/// Raised with the name of the screen to go to.
		/// </summary>
		public static event Action<string> GoToRequested;

		/// <summary>
		/// Asks the user interface to go to the screen of that name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GoTo(string screen)
		{
			Action<string> handler = GoToRequested;
			if (handler != null)
				handler(screen);
		}
	}
}
