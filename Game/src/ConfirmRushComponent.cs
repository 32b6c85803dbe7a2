using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The confirmation asked before a mission is rushed, turned off per kind of level on this device:
	/// a plain relay on the game definition's object that the user interface subscribes to.
	/// </summary>
	[Component("Meta/ConfirmRushComponent", false)]
	public class ConfirmRushComponent : Component
	{
		/// <summary>
		/// Raised with the kind of level whose rush confirmation is turned off.
		/// </summary>
		public static event Action<LevelType> RushConfirmDisabled;

		/// <summary>
		/// Turns off, on this device, the rush confirmation of the given kind of level.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DisableRushConfirmByDevice(LevelType levelType)
		{
			Action<LevelType> handler = RushConfirmDisabled;
			if (handler != null)
				handler(levelType);
		}
	}
}
