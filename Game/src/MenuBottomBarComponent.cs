using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The state of a game mode's tab on the menu's bottom bar.
	/// </summary>
	public enum TabState
	{
		AVAILABLE
	}

	/// <summary>
	/// The menu's bottom bar as the game sets it: a plain relay on the game definition's object that the
	/// user interface subscribes to and draws.
	/// </summary>
	[Component("Meta/MenuBottomBarComponent", false)]
	public class MenuBottomBarComponent : Component
	{
		/// <summary>
		/// Raised with the tab's new state and the game mode of the tab.
		/// </summary>
		public static event Action<TabState, LevelType> TabStateChanged;

		/// <summary>
		/// Sets the state of the tab of a game mode.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTabState(TabState state, LevelType levelType)
		{
			Action<TabState, LevelType> handler = TabStateChanged;
			if (handler != null)
				handler(state, levelType);
		}
	}
}
