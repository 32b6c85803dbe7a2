/*
 * Shows a direct-target skill button made of a portrait that loads asynchronously from a path, a
 * disabled overlay and a selection ring. Setting ImagePath to a new value starts a load, and the
 * loaded sprite is added to the portrait container when data arrives.
 */
using System;
using Game;
using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDSkillButtonDirectTarget: Sprite, IFastAccess
	{
		private string _imagePath;
		private HudGamepadComponent.DirectTargetingCharacter _targetCharacter;
		private Sprite mc_disabled;
		private Sprite mc_portrait;
		private BitmapBase mc_selected;
		
		public HudGamepadComponent.DirectTargetingCharacter TargetCharacter
		{
			set
			{
				_targetCharacter = value;
			}
		}
		
		public string ImagePath
		{
			set
			{
				// Setting the same path again does nothing, so the same portrait is not loaded and
				// added a second time.
				if(_imagePath != value)
				{
					_imagePath = value;
					UpdatePortrait();
				}
			}
		}

		public bool IsEnabled
		{
			set
			{
				mc_disabled.Visible = !value;
			}
		}

		public bool IsSelected
		{
			set
			{
				if(mc_selected != null)
				{
					mc_selected.Destroy();
				}
				// Each call destroys the old ring and builds a new one, so the ring matches the
				// latest flag.
				mc_selected = new BitmapBase(value ? "hud_target_attack_button_selected_ring.png" : "hud_target_attack_button_other_ring.png");
			}
		}		

		public HUDSkillButtonDirectTarget(string imagePath, bool isEnabled) : base("HUDSkillButtonDirectTarget")
		{
			ImagePath = imagePath;
			IsEnabled = isEnabled;
		}

		/// <summary>
		/// The async void method lets the caller continue at once, and the sprite is added later.
		/// If the result has no raw data, nothing is added.
		/// </summary>
		private async void UpdatePortrait()
		{
			ImageLoadingResult imageLoadingResult = await BitmapLoader.LoadImage(_imagePath);
			if (imageLoadingResult.RawData != null)
			{
				mc_portrait.AddChild(imageLoadingResult.Sprite);
			}
		}
	}
}
