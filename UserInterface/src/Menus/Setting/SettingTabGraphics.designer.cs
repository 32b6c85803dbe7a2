using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// Designer code for SettingTabGraphics: the labels, option menus and buttons of the tab's timeline.
	/// </summary>
	public partial class SettingTabGraphics
	{
		private TextBase tf_graphics;
		private TextBase tf_displayGraphics;
		private SelectionMenu opt_graphicsPreset;
		private SelectionMenu opt_shadowQuality;
		private SelectionMenu opt_environmentQuality;
		private SelectionMenu opt_windowResolution;
		private SelectionMenu opt_FPSLimiter;
		private Sprite mc_button_applySaveGraphic;
		private Sprite mc_button_resetGraphic;
	}
}
