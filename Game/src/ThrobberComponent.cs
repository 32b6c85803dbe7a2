using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's busy indicators ("throbbers") as the game asks for them: a plain relay on the game
	/// definition's object that the user interface subscribes to and draws.
	/// </summary>
	[Component("Meta/ThrobberComponent", false)]
	public class ThrobberComponent : Component
	{
		/// <summary>
		/// Raised when every busy indicator is to be hidden.
		/// </summary>
		public static event Action AllThrobbersHidden;

		/// <summary>
		/// Hides every busy indicator shown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HideAllThrobbers()
		{
			Action handler = AllThrobbersHidden;
			if (handler != null)
				handler();
		}
	}
}
