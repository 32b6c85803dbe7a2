using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Setting;
using CheckBoxButton = Ixtarex.Engine.UI.Controls.CheckBox;

namespace UserInterface.Menus.Setting
{
	public partial class SettingTabGraphics
	{
		/// <summary>
		/// The settings chosen hold within their preset's caps and become the game's (through the
		/// graphics bridge); whether they need a restart is checked against the saved ones.
		/// </summary>
		private void ApplySettings()
		{
			RestrictSettings();
			GraphicsSettingBridge.Save(GraphicsSettingsVO);
			CheckIfNeedToRestart();
		}

		/// <summary>
		/// The restart was confirmed: the settings are applied.
		/// </summary>
		private void ApplySettingsFromConfirmOk(DisplayObject displayObject, TouchEventArgs args)
		{
			ApplySettings();
		}

		/// <summary>
		/// The tab's check boxes show the settings' switches: the weather one is checked when the
		/// weather shows full screen.
		/// </summary>
		private void UpdateCheckBoxButtonToggleStatus()
		{
			foreach (CheckBoxButton checkBox in CheckBoxes(this))
				if (checkBox.Parent != null && checkBox.Parent.Name == "opt_showWeatherFX")
					checkBox.Checked = GraphicsSettingsVO.showWheatherMode == ShowMode.FullScreen;
		}

		private static System.Collections.Generic.IEnumerable<CheckBoxButton> CheckBoxes(DisplayObjectContainer container)
		{
			foreach (DisplayObject child in container.Children)
			{
				if (child is CheckBoxButton checkBox)
					yield return checkBox;
				else if (child is DisplayObjectContainer inner)
					foreach (CheckBoxButton found in CheckBoxes(inner))
						yield return found;
			}
		}

		/// <summary>
		/// A check box toggled: its switch turns over, which the player chose (the preset may no
		/// longer match).
		/// </summary>
		private void OnCheckBoxToggle(object sender, TouchEventArgs touchEvent)
		{
			SetBoolGraphicsOptions();
			isOptionAppliedByUser = true;
			CheckforGraphicsPreset();
		}

		/// <summary>
		/// The window's current resolution is offered last among the resolutions.
		/// </summary>
		private void AddLastCustomWindowResolution()
		{
			Opt_WindowResolution.Options.Add(_settingBridge.GetCurrentResolution().name);
		}
	}
}
