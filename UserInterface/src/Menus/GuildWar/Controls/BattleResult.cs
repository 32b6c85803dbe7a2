/*
 * Holds a single mc_win bitmap field and a parameterless constructor, and derives from nothing but
 * object.
 */
namespace UserInterface.Menus.GuildWar.Controls
{
	using UserInterface.Components;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Util;
	using Ixtarex.Engine.UI.VFX;
	using Ixtarex.Engine.UI.Controls;
	using UserInterface.Utilities;
	using Game;
	using Ixtarex.OnlinePlatform;
	
	internal class BattleResult
	{
		public BattleResult()
		{
		}

		private BitmapBase mc_win;
	}
}
