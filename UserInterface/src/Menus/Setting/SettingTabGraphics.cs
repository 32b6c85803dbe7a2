/*
 * Builds and drives the graphics tab of the settings screen. Init fills five selection controls
 * from localized strings and the bridge's resolution list, then selects values from the
 * GraphicsSettings object. Touching a detail option marks a user edit and calls
 * CheckforGraphicsPreset, which relabels the preset selector as Custom or as a matching preset.
 * Picking a fixed preset copies that preset's values into the settings object, and the preset type
 * is written to both that object and Settings.Instance.Graphics. Saving stores Settings, then
 * either applies the changes at once or asks for confirmation first when a restart is needed.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Components;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Managers;
using static Ixtarex.Log;
using Drawing = Ixtarex.Engine.UI.Controls.Drawing;
using CheckBoxButton = Ixtarex.Engine.UI.Controls.CheckBox;

namespace UserInterface.Menus.Setting
{
	public partial class SettingTabGraphics:Sprite, IFastAccess
	{
		private const float ResolutionScaleSlider_StartValue=.5f;
		private const int StageOffset=1;

		private SettingBridge _settingBridge;
		private SettingVO _settingVo;

		private GraphicsSettingsBridge GraphicsSettingBridge;
		private GraphicsSettings GraphicsSettingsVO;

		private TextBase tf_graphicsLabel;
		private TextBase tf_displayGraphicsLabel;

		/// <summary>
		/// Set from the bridge in Init, overwritten when the weather effects row is filled, and
		/// flipped by SetBoolGraphicsOptions; read by the resolution preselection and by
		/// CheckIfNeedToRestart.
		/// </summary>
		private bool isFullScreen;
		/// <summary>
		/// True after a detail option is touched or Custom is picked; cleared when a fixed preset
		/// is picked and on save. It decides which branch CheckforGraphicsPreset takes.
		/// </summary>
		private bool isOptionAppliedByUser;
		/// <summary>
		/// Decides whether saving applies the changes at once or first shows a confirm prompt.
		/// </summary>
		private bool isNeedToRestart;
		
		// GRAPHICS OPTIONS
		private SelectionMenu Opt_GraphicsPreset;	//GraphicsPreset
		private SelectionMenu Opt_ShadowQuality;
		private SelectionMenu Opt_EnvironmentQuality;
		private SelectionMenu Opt_WindowResolution;
		private SelectionMenu Opt_FPSLimiter;

		/// <summary>
		/// May be null; Init and the resolution select handler both check for that.
		/// </summary>
		private List<Resolution> ResolutionList;
		private Resolution CurrentResolution;
		private Resolution MaxResolution;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public SettingTabGraphics()
		{

		}

		#region public methods


		/// <summary>
		/// All four objects must be supplied here before RegisterFocusedListeners runs. Each named
		/// child must exist with the expected type, because the result of the as cast is used
		/// without a null check.
		/// </summary>
		public void Init (GraphicsSettings newGraphicsSettingVo, GraphicsSettingsBridge newGraphicsSettingBridge, SettingBridge newSettingBridge,SettingVO newSettingVO)
		{
			GraphicsSettingsVO = newGraphicsSettingVo;
			GraphicsSettingBridge = newGraphicsSettingBridge;
			_settingBridge = newSettingBridge;
			_settingVo = newSettingVO;
			
			tf_graphicsLabel = GetChildByName("tf_graphics") as TextBase;
			tf_graphicsLabel.AutoSize = TextFieldAutoSize.Center;
			tf_graphicsLabel.InvokeAwake();
			Opt_GraphicsPreset = GetChildByName("opt_graphicsPreset") as SelectionMenu;
			Opt_GraphicsPreset.SetIsCentered(true);
			Opt_GraphicsPreset.InvokeAwake();
			// SetOptionsItemValue selects a preset by casting PresetType to int, so this entry
			// order must line up with the PresetType values.
			Opt_GraphicsPreset.Options.Add(LocalizationManager.GetString("toggle"));
			Opt_GraphicsPreset.Options.Add(LocalizationManager.GetString("questionable"));
			Opt_GraphicsPreset.Options.Add(LocalizationManager.GetString("normal"));
			Opt_GraphicsPreset.Options.Add(LocalizationManager.GetString("high"));
			Opt_GraphicsPreset.Options.Add(LocalizationManager.GetString("ultra_graphics"));
			
			tf_displayGraphicsLabel = GetChildByName("tf_displayGraphics") as TextBase;
			tf_displayGraphicsLabel.AutoSize = TextFieldAutoSize.Center;
			tf_displayGraphicsLabel.InvokeAwake();
			
			Opt_ShadowQuality = GetChildByName("opt_shadowQuality") as SelectionMenu;
			Opt_ShadowQuality.SetIsCentered(true);
			Opt_ShadowQuality.InvokeAwake();
			// In Custom mode these entries are selected by the cast quality value, so each
			// position stands for that value.
			Opt_ShadowQuality.Options.Add(LocalizationManager.GetString("0"));
			Opt_ShadowQuality.Options.Add(LocalizationManager.GetString("1"));
			Opt_ShadowQuality.Options.Add(LocalizationManager.GetString("2"));
			
			Opt_EnvironmentQuality = GetChildByName("opt_environmentQuality") as SelectionMenu;
			Opt_EnvironmentQuality.SetIsCentered(true);
			Opt_EnvironmentQuality.InvokeAwake();
			Opt_EnvironmentQuality.Options.Add(LocalizationManager.GetString("0"));
			Opt_EnvironmentQuality.Options.Add(LocalizationManager.GetString("1"));
			Opt_EnvironmentQuality.Options.Add(LocalizationManager.GetString("2"));
			
			Opt_WindowResolution = GetChildByName("opt_windowResolution") as SelectionMenu;
			Opt_WindowResolution.SetIsCentered(true);
			Opt_WindowResolution.InvokeAwake();
			
			var containSystemResolution = false;
			// These bridge values are read once per Init; of them, only IsFullScreen is queried
			// again later, in CheckIfNeedToRestart.
			isFullScreen = _settingBridge.IsFullScreen(); 
			ResolutionList = _settingBridge.GetResolutionList();
			CurrentResolution = _settingBridge.GetCurrentResolution();
			MaxResolution = _settingBridge.GetMaxResolutionFullScreen();
			
			// Only show non repeated resolution
			int count = ResolutionList != null ? ResolutionList.Count : 0;
			if (ResolutionList != null && count > 0)
			{
				for (var i = 0; i < count; i++)
				{
					var text = ResolutionList[i].name;

					// An entry whose name equals the localized 0x0 string is never offered.
					if(text == LocalizationManager.GetString("0x0"))
						continue;

					if(Opt_WindowResolution.Options.Contains(text))
						continue;
					
					if (!containSystemResolution && text == LocalizationManager.GetString("system_resolution"))
						containSystemResolution = true;

					Opt_WindowResolution.Options.Add(text);

					// Each match overwrites the previous selection, so the last entry equal to
					// CurrentResolution, or to MaxResolution in full screen, wins.
					// SetOptionsItemValue below then sets the index from ResolutionIndex.
					if (ResolutionList[i].Equals(CurrentResolution) ||
							(isFullScreen && ResolutionList[i].Equals(MaxResolution)))
					{
						Opt_WindowResolution.SetCurrentOptionByIndex(Opt_WindowResolution.Options.Count - 1);
					}
				}
			}
			// A found system entry means at least one option was added, so index 0 exists; its
			// text is replaced whatever that first entry was.
			if (containSystemResolution)
			{
				Opt_WindowResolution.Options[0] = LocalizationManager.GetString("system_resolution");
			}

			Opt_FPSLimiter = GetChildByName("opt_FPSLimiter") as SelectionMenu;
			Opt_FPSLimiter.SetIsCentered(true);
			Opt_FPSLimiter.InvokeAwake();
			// Positions follow the fpsLimiter values, which SetOptionsItemValue and
			// CheckIfNeedToRestart use as option indexes.
			Opt_FPSLimiter.Options.Add(LocalizationManager.GetString("30"));
			Opt_FPSLimiter.Options.Add(LocalizationManager.GetString("60"));
			Opt_FPSLimiter.Options.Add(LocalizationManager.GetString("120"));
			
			// The options must already be filled, because these calls select by index;
			// ApplySettings then runs with the loaded selection.
			SetOptionsItemValue();
			UpdateCheckBoxButtonToggleStatus ();
			
			ApplySettings();
		}

		/// <summary>
		/// Must run after Init, which assigns the controls. Base registration comes first here,
		/// while UnregisterFocusedListeners removes the handlers before calling base.
		/// </summary>
		public void RegisterFocusedListeners()
		{
			Assert(IsInitialized);
			base.RegisterFocusedListeners();

			Opt_GraphicsPreset.TouchEnd += GraphicsPresetTouchEnd;
			Opt_ShadowQuality.TouchEnd += ShadowQualityTouchEnd;
			Opt_EnvironmentQuality.TouchEnd += EnvironmentQualityTouchEnd;
			Opt_WindowResolution.TouchEnd += WindowResolutionTouchEnd; 
			Opt_FPSLimiter.TouchEnd += FPSLimiterTouchEnd; 
			mc_button_applySaveGraphic.TouchEnd += OnApplySaveButtonTouchEnd;
			mc_button_resetGraphic.TouchEnd += OnResetButtonTouchEnd;
		}

		public void UnregisterFocusedListeners()
		{
			Assert(IsInitialized);
			Opt_GraphicsPreset.TouchEnd -= GraphicsPresetTouchEnd;
			Opt_ShadowQuality.TouchEnd -= ShadowQualityTouchEnd;
			Opt_EnvironmentQuality.TouchEnd -= EnvironmentQualityTouchEnd;
			Opt_WindowResolution.TouchEnd -= WindowResolutionTouchEnd; 
			Opt_FPSLimiter.TouchEnd -= FPSLimiterTouchEnd; 
			mc_button_applySaveGraphic.TouchEnd -= OnApplySaveButtonTouchEnd;
			mc_button_resetGraphic.TouchEnd -= OnResetButtonTouchEnd;
			
			base.UnregisterFocusedListeners();
		}

		#endregion

		#region private methods

		private void SetOptionsItemValue(bool isResetMode = false)
		{
			//Add item selection for graphics
			Opt_GraphicsPreset.SetCurrentOptionByIndex ((int)GraphicsSettingsVO.GraphicsPresetType);
			
			// With a fixed preset, each detail option re-selects its own current index and keeps
			// what is shown; only Custom loads the stored shadow, environment and FPS values.
			if(GraphicsSettingsVO.GraphicsPresetType != PresetType.Custom)
			{
				Opt_ShadowQuality.SetCurrentOptionByIndex(Opt_ShadowQuality.currentOptionIndex);
				Opt_EnvironmentQuality.SetCurrentOptionByIndex(Opt_EnvironmentQuality.currentOptionIndex);
				Opt_WindowResolution.SetCurrentOptionByIndex(Opt_WindowResolution.currentOptionIndex);
				Opt_FPSLimiter.SetCurrentOptionByIndex(Opt_FPSLimiter.currentOptionIndex);
			}
			else
			{
				Opt_ShadowQuality.SetCurrentOptionByIndex ((int)GraphicsSettingsVO.shadowQuality);
				Opt_EnvironmentQuality.SetCurrentOptionByIndex ((int)GraphicsSettingsVO.environmentQuality);
				Opt_FPSLimiter.SetCurrentOptionByIndex ((int)GraphicsSettingsVO.fpsLimiter);
			}
			
			// Reset mode keeps the resolution shown on screen; otherwise the stored
			// ResolutionIndex is used, overriding any selection made above.
			Opt_WindowResolution.SetCurrentOptionByIndex(isResetMode ? Opt_WindowResolution.currentOptionIndex : GraphicsSettingsVO.ResolutionIndex);
		}

		/// <summary>
		/// Any detail change counts as a user edit, so CheckforGraphicsPreset tests the values
		/// against every preset rather than only the selected one.
		/// </summary>
		protected void FPSLimiterTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			isOptionAppliedByUser = true;
			CheckforGraphicsPreset ();
		}
		
		protected void WindowResolutionTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			isOptionAppliedByUser = true;
			CheckforGraphicsPreset ();
		}
		
		protected void GraphicsPresetTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			switch (Opt_GraphicsPreset.currentOptionIndex)
			{
				case (int)PresetType.Performance:
				case (int)PresetType.Balanced:
				case (int)PresetType.Quality:
				case (int)PresetType.Ultra:
					// A fixed preset clears the user-edit flag so later checks treat the values as
					// coming from the preset, then its values are copied in.
					isOptionAppliedByUser = false;
					ApplyGraphicsPreset ();
					break;

				case (int)PresetType.Custom:
					// Picking Custom changes only the stored preset type; the detail values stay
					// as they are.
					isOptionAppliedByUser = true;
					Settings.Instance.Graphics.GraphicsPresetType = PresetType.Custom;
					break;
					
				default: break;
			}
		}
		
		protected void ShadowQualityTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			isOptionAppliedByUser = true;
			CheckforGraphicsPreset ();
		}
		
		protected void EnvironmentQualityTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			isOptionAppliedByUser = true;
			CheckforGraphicsPreset ();
		}

		private void GraphicsOptionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// Events from list views outside this tab are ignored.
			if(!IsChild((DisplayObject)sender))
				return;
			
			// Rows on the back frame are headers: they are made unfocusable and labelled from
			// settings.<name>.label.
			if(((MovieClip)e.DisplayItem).CurrentFrameLabel == "back")
			{
				((MovieClip)e.DisplayItem).Focusable = false;
				((MovieClip)e.DisplayItem).GetElement<TextBase>("label.text").Text = LocalizationManager.GetString("settings." + ((MovieClip)e.DisplayItem).Name + ".label");
			}
			else
			{
				var checkBox = ((MovieClip)e.DisplayItem).GetChildByName("btn_checkbox") as CheckBoxButton;
				
				if(checkBox != null)
				{
					((MovieClip)e.DisplayItem).GetElement<TextBase>("label.text").Text = LocalizationManager.GetString("settings." + ((MovieClip)e.DisplayItem).Name + ".label");

					checkBox.TouchEnd += OnCheckBoxToggle;
					// The checkbox index is the row's position in the ListviewOptions entry for
					// the parent's name, or -1 when the name is absent. The parent name must be a
					// key in that dictionary.
					checkBox.Index = Array.IndexOf(_settingVo.ListviewOptions[Parent.Name].ToArray(), ((MovieClip)e.DisplayItem).Name);
				}
			}
		}

		private void GraphicsOptionsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			if (!IsChild((DisplayObject)sender))
				return;

			if (((MovieClip)e.DisplayItem).CurrentFrameLabel == "goBack")
				return;
			else
			{
				((MovieClip)e.DisplayItem).GetChildByName("bg_glow").Visible = true;

				switch(((MovieClip)e.DisplayItem).Name)
				{
					case "opt_windowResolution":
						// Option text such as 1920x1080 splits on x into 1920 and 1080, and both
						// parts must parse as integers. If no listed resolution has both values,
						// or the list is null, a custom entry is appended and selected.
						var widthHeightArray = Opt_WindowResolution.Options [Opt_WindowResolution.currentOptionIndex].Split (new char[]{'x'}, StringSplitOptions.RemoveEmptyEntries);
						if (ResolutionList == null || ResolutionList.Exists (x => x.Width == int.Parse (widthHeightArray [0]) && x.Height == int.Parse (widthHeightArray [1])) == false) {
							AddLastCustomWindowResolution ();
							Opt_WindowResolution.SetCurrentOptionByIndex (Opt_WindowResolution.Options.Count - 1);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Mirrors the select handler by hiding the glow, skipping goBack rows and foreign list
		/// views.
		/// </summary>
		private void GraphicsOptionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			if (!IsChild((DisplayObject)sender))
				return;

			if (((MovieClip)e.DisplayItem).CurrentFrameLabel == "goBack")
				return;
			else
			{
				((MovieClip)e.DisplayItem).GetChildByName("bg_glow").Visible = false;
			}
		}
		
		private void MiscOptionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			if(!IsChild((DisplayObject)sender))
				return;

			if(((MovieClip)e.DisplayItem).CurrentFrameLabel == "back")
			{
				((MovieClip)e.DisplayItem).Focusable = false;
				((MovieClip)e.DisplayItem).GetElement<TextBase>("label.text").Text = LocalizationManager.GetString("settings." + ((MovieClip)e.DisplayItem).Name + ".label");
			}
			else
			{
				var checkBox = ((MovieClip)e.DisplayItem).GetChildByName("btn_checkbox") as CheckBoxButton;
				
				if(checkBox != null)
				{
					switch(((MovieClip)e.DisplayItem).Name)
					{
						//special case
						case "opt_showWeatherFX":
							// Reading the weather mode also overwrites isFullScreen. FullScreen
							// checks the box, FullHD unchecks it and disables mouse input on it,
							// and any other mode only unchecks it.
							ShowMode showWheatherMode = GraphicsSettingsVO.showWheatherMode;
							isFullScreen = showWheatherMode == ShowMode.FullScreen;
							if(showWheatherMode == ShowMode.FullScreen)
							{
								checkBox.Checked = true;
							}
							else
							{
								checkBox.Checked = false;
								if(showWheatherMode == ShowMode.FullHD)
									checkBox.MouseEnabled = false;
							}
							
							break;
					}
					((MovieClip)e.DisplayItem).GetElement<TextBase>("label.text").Text = LocalizationManager.GetString("settings." + ((MovieClip)e.DisplayItem).Name + ".label");

					checkBox.TouchEnd += OnCheckBoxToggle;
					checkBox.Index = Array.IndexOf(_settingVo.ListviewOptions[Parent.Name].ToArray(), ((MovieClip)e.DisplayItem).Name);
				}
			}
		}

		/// <summary>
		/// Shows the glow, without the resolution check that the graphics list performs.
		/// </summary>
		private void MiscOptionsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			if (!IsChild((DisplayObject)sender))
				return;

			if (((MovieClip)e.DisplayItem).CurrentFrameLabel == "goBack")
				return;
			else
			{
				((MovieClip)e.DisplayItem).GetChildByName("bg_glow").Visible = true;
			}
		}

		private void MiscOptionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			if (!IsChild((DisplayObject)sender))
				return;

			if (((MovieClip)e.DisplayItem).CurrentFrameLabel == "goBack")
				return;
			else
			{
				((MovieClip)e.DisplayItem).GetChildByName("bg_glow").Visible = false;
			}
		}

		/// <summary>
		/// Copies the bridge's live resolution into the settings object and marks only the global
		/// preset as Custom; the preset type in GraphicsSettingsVO is not changed.
		/// </summary>
		public void UpdateWindowResolutionOptionToCustom(bool isResetMode = false)
		{
			GraphicsSettingsVO.windowResolution = _settingBridge.GetCurrentResolution();
			Settings.Instance.Graphics.GraphicsPresetType = PresetType.Custom;
		}
		
		
		private void OnApplySaveButtonTouchEnd (object sender, TouchEventArgs touchEvent)
		{
			Ixtarex.Log.Debug("OnApplySaveButtonTouchEnd");
			// Settings are saved before either path runs; the confirm OK handler saves again after
			// applying.
			Settings.Save();

			//we are allowing to change the resolution as soon as it is saved
			isOptionAppliedByUser = false;
			// parentMenu must be a MenuBase, because it is used without a null check below and
			// inside the confirm callback.
			MenuBase parentMenu = Menu.Holding(this) as MenuBase;

			// isNeedToRestart comes from CheckIfNeedToRestart; when it is false, the settings
			// apply with no prompt.
			if(!isNeedToRestart)
			{
				ApplySettings();
			}
			else
			{
				Menu confirmMenu = new Confirm();
				confirmMenu.InvokeAwake();
				TextBase message = confirmMenu.GetElement<TextBase>("title");
				message.AutoSize = TextFieldAutoSize.Center;
				message.Text = LocalizationManager.GetString("confirm_settings_changes");
				((Confirm)confirmMenu).OkButtonTouchEventHandler = delegate(DisplayObject displayObject, TouchEventArgs args)
				{
					// OK applies the settings, saves them, tells customer care to skip its own
					// save confirmation, then backs out of the parent menu and closes the prompt.
					ApplySettings();
					Settings.Save();

					Menu settingMenu = ((Confirm)confirmMenu).GetMenu("setting");

					if (settingMenu != null)
					{
						Menu customer_care = settingMenu.GetMenu("customer_care");
						
						if (customer_care != null)
						{
							((CustomerCare)customer_care).IgnoreSettingSaveConfirmation = true;
						}
					}
					
					parentMenu.OnBackKeyPress();
					((Confirm)confirmMenu).Close();
				};	
			}

			// This notice runs on both paths, before the user answers any confirm prompt.
			var customerCare = parentMenu.GetMenu("customer_care") as CustomerCare;

			if(customerCare != null)
			{
				customerCare.SaveWasDone();
			}
		}
		
		private void OnResetButtonTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			// Settings.Init runs first so that SetOptionsItemValue reads the reinitialized values;
			// reset mode keeps the resolution shown on screen.
			Settings.Init();
			SetOptionsItemValue(true);
			UpdateCheckBoxButtonToggleStatus ();
			ReinitWindowResolutionOption();
		}
		
		protected void ReinitWindowResolutionOption ()
		{
		}
		
		/// <summary>
		/// After the two defaults are set, each factor the preset restricts is lowered to the
		/// preset's cap. For example, environmentQuality 2 with a TextureQuality cap of 1 becomes
		/// 1, while a value at or below the cap is left alone.
		/// </summary>
		protected void RestrictSettings()
		{
			GraphicsPreset presetVo = PresetData.GetPreset(GraphicsSettingsVO.GraphicsPresetType);

			// Anti-Aliasing and Blur Type can get the default values (no need for looping every preset)
			GraphicsSettingsVO.renderTargetMSAA = 0;
			GraphicsSettingsVO.BlurType = BlurType.Disable;

			// Apply preset restrictions
			if (presetVo.IsFactorRestricted(PresetKey.TextureQuality)
				&& GraphicsSettingsVO.environmentQuality > presetVo.GetEnumValue<GraphicsQuality>(PresetKey.TextureQuality))
				GraphicsSettingsVO.environmentQuality = presetVo.GetEnumValue<GraphicsQuality>(PresetKey.TextureQuality)
					                                            < GraphicsSettingsVO.environmentQuality
						? presetVo.GetEnumValue<GraphicsQuality>(PresetKey.TextureQuality)
						: GraphicsSettingsVO.environmentQuality;

			if (presetVo.IsFactorRestricted(PresetKey.ShadowQuality)
				&& GraphicsSettingsVO.shadowQuality > presetVo.GetEnumValue<GraphicsQuality>(PresetKey.ShadowQuality))
				GraphicsSettingsVO.shadowQuality = presetVo.GetEnumValue<GraphicsQuality>(PresetKey.ShadowQuality)
					                                           < GraphicsSettingsVO.shadowQuality
						? presetVo.GetEnumValue<GraphicsQuality>(PresetKey.ShadowQuality)
						: GraphicsSettingsVO.shadowQuality;

			if (presetVo.IsFactorRestricted(PresetKey.AntialiasingQuality)
				&& GraphicsSettingsVO.renderTargetMSAA > presetVo.GetEnumValue<MSAALevel>(PresetKey.AntialiasingQuality))
				GraphicsSettingsVO.renderTargetMSAA = presetVo.GetEnumValue<MSAALevel>(PresetKey.AntialiasingQuality)
					                                          < GraphicsSettingsVO.renderTargetMSAA
						? presetVo.GetEnumValue<MSAALevel>(PresetKey.AntialiasingQuality)
						: GraphicsSettingsVO.renderTargetMSAA;

			if (presetVo.IsFactorRestricted(PresetKey.MotionBlurQuality)
				&& GraphicsSettingsVO.BlurType > presetVo.GetEnumValue<BlurType>(PresetKey.MotionBlurQuality))
				GraphicsSettingsVO.BlurType = presetVo.GetEnumValue<BlurType>(PresetKey.MotionBlurQuality)
					                                      < GraphicsSettingsVO.BlurType
						? presetVo.GetEnumValue<BlurType>(PresetKey.MotionBlurQuality)
						: GraphicsSettingsVO.BlurType;
		}
		
		/// <summary>
		/// Update Graphics preset option everytime graphics option changed 
		/// </summary>
		protected void CheckforGraphicsPreset ()
		{
			// True whenever the selector shows any fixed preset.
			var isPreset = Opt_GraphicsPreset.currentOptionIndex != (int)PresetType.Custom;
			// Becomes true when the window resolution in the settings object differs from
			// Drawing.Screen in width or in height.
			var isGfxchanged = GraphicsSettingsVO.renderTargetMSAA != GraphicsSettingsVO.renderTargetMSAA ||
			                   GraphicsSettingsVO.BlurType != GraphicsSettingsVO.BlurType ||
			                   GraphicsSettingsVO.shadowQuality != GraphicsSettingsVO.shadowQuality || 
			                    GraphicsSettingsVO.windowResolution.Width !=  Drawing.Screen.Width ||
			                    GraphicsSettingsVO.windowResolution.Height !=  Drawing.Screen.Height;
			var isModified = Settings.SettingState == SettingState.Save ? false : true;

			// Check when Graphics preset is selected & user changed the preset
			if (isOptionAppliedByUser)
			{
				// For a user edit, a changed state switches the settings object, the global
				// settings and the selector to Custom at once.
				if(isGfxchanged)
				{
					GraphicsSettingsVO.GraphicsPresetType = PresetType.Custom;
					Settings.Instance.Graphics.GraphicsPresetType = PresetType.Custom;
					Opt_GraphicsPreset.SetCurrentOptionByIndex((int)GraphicsSettingsVO.GraphicsPresetType);
				}
				else
				{	
					var hasSame = false;
					// Fixed presets are tried in ascending enum order. The first whose
					// antialiasing, blur and shadow values match, with the resolution equal to the
					// screen, is adopted in all three places.
					foreach (var preset in PresetType.GetValues(typeof(PresetType)))
					{
						if (preset.Equals(PresetType.Custom))
							continue;

						if (GraphicsSettingsVO.renderTargetMSAA == PresetData.GetPreset((PresetType)preset).AntialiasingQuality
						    && GraphicsSettingsVO.BlurType == PresetData.GetPreset((PresetType)preset).MotionBlurQuality
						    && GraphicsSettingsVO.shadowQuality == PresetData.GetPreset((PresetType)preset).ShadowQuality
							&& GraphicsSettingsVO.windowResolution.Width == Drawing.Screen.Width
							&& GraphicsSettingsVO.windowResolution.Height == Drawing.Screen.Height)
						{
							GraphicsSettingsVO.GraphicsPresetType = (PresetType)preset;
							Settings.Instance.Graphics.GraphicsPresetType = (PresetType)preset;
							Opt_GraphicsPreset.SetCurrentOptionByIndex((int)preset);
							hasSame = true;
							break;
						}
					}
					
					// No preset matched, so the selection falls back to Custom.
					if(!hasSame)
					{
						GraphicsSettingsVO.GraphicsPresetType = PresetType.Custom;
						Settings.Instance.Graphics.GraphicsPresetType = PresetType.Custom;
						Opt_GraphicsPreset.SetCurrentOptionByIndex((int)GraphicsSettingsVO.GraphicsPresetType);
					}
				}
			}
			// Check when Graphics preset is selected by default
			else
			{
				// Without a user edit, only a fixed preset with isGfxchanged set is rechecked, and
				// only against that same preset; a mismatch switches everything to Custom.
				if(isPreset && isGfxchanged)
				{
					bool isSame = (GraphicsSettingsVO.renderTargetMSAA == PresetData.GetPreset((PresetType)(Opt_GraphicsPreset.currentOptionIndex)).AntialiasingQuality);
					isSame &= (GraphicsSettingsVO.BlurType == PresetData.GetPreset((PresetType)(Opt_GraphicsPreset.currentOptionIndex)).MotionBlurQuality);
					isSame &= (GraphicsSettingsVO.shadowQuality == PresetData.GetPreset((PresetType)(Opt_GraphicsPreset.currentOptionIndex)).ShadowQuality);
					isSame &= (GraphicsSettingsVO.windowResolution.Width == Drawing.Screen.Width);
					isSame &= (GraphicsSettingsVO.windowResolution.Height == Drawing.Screen.Height);
					if(!isSame)
					{
						isModified = true;
						GraphicsSettingsVO.GraphicsPresetType = PresetType.Custom;
						Settings.Instance.Graphics.GraphicsPresetType = PresetType.Custom;
						Opt_GraphicsPreset.SetCurrentOptionByIndex((int)GraphicsSettingsVO.GraphicsPresetType);
					}
				}
				else
					isModified = false;
			}
		}

		/// <summary>
		/// The selector index is cast to PresetType, so this should run only while a fixed preset
		/// is selected, as GraphicsPresetTouchEnd does.
		/// </summary>
		protected void ApplyGraphicsPreset (bool isResetMode = false)
		{
			GraphicsPreset preset = PresetData.GetPreset((PresetType)Opt_GraphicsPreset.currentOptionIndex);

			GraphicsSettingsVO.environmentQuality = preset.GetEnumValue<GraphicsQuality>(PresetKey.TextureQuality);
			GraphicsSettingsVO.shadowQuality = preset.GetEnumValue<GraphicsQuality>(PresetKey.ShadowQuality);
			GraphicsSettingsVO.renderTargetMSAA = preset.GetEnumValue<MSAALevel>(PresetKey.AntialiasingQuality);
			GraphicsSettingsVO.BlurType = preset.GetEnumValue<BlurType>(PresetKey.MotionBlurQuality);
			GraphicsSettingsVO.ShowingParticleToggle = preset.GetBoolValue(PresetKey.ShowingParticleToggle);
			GraphicsSettingsVO.ReflectionToggle = preset.GetBoolValue(PresetKey.ReflectionToggle);
			
			// SetScreenResolution runs only when the width and the height both differ from
			// Drawing.Screen.
			if(GraphicsSettingsVO.windowResolution.Width != Drawing.Screen.Width
				&& GraphicsSettingsVO.windowResolution.Height != Drawing.Screen.Height)
				Settings.Instance.Graphics.SetScreenResolution();
			
			GraphicsSettingsVO.showWheatherMode = preset.GetEnumValue<ShowMode>(PresetKey.ShowWheatherMode);

			//Medium - balanced
			if(PerformanceMonitor.Level == 2 && GraphicsSettingsVO.BlurType == BlurType.Disable)
			{
				GraphicsSettingsVO.BlurType = BlurType.ReducedDownSampling;
			}
			//High - quality
			else if(PerformanceMonitor.Level == 3)
			{
				if(GraphicsSettingsVO.BlurType == BlurType.Disable)
					GraphicsSettingsVO.BlurType = BlurType.Enable;
				
			}
		}
		
		private void CheckIfNeedToRestart()
		{
			// For example, a stored fpsLimiter of 1 with the selector on 2 sets the flag. A
			// resolution index mismatch does too, and so does isFullScreen being true while the
			// bridge reports windowed mode.
			isNeedToRestart = Opt_WindowResolution.currentOptionIndex != Settings.Instance.Graphics.ResolutionIndex
				|| Opt_FPSLimiter.currentOptionIndex != (int)Settings.Instance.Graphics.fpsLimiter
				|| (isFullScreen && !_settingBridge.IsFullScreen());
		}
		
		/// <summary>
		/// Flips the full-screen flag that CheckIfNeedToRestart reads.
		/// </summary>
		protected void SetBoolGraphicsOptions()
		{
			isFullScreen = !isFullScreen;
		}
		
		/// <summary>
		/// Builds a Confirm pop-up and routes its OK button to ApplySettingsFromConfirmOk. The
		/// handler is set on the menu found under the name confirm, which must exist.
		/// </summary>
		private void ShowWarningToRestartPopup()
		{
			PopUpMenu confirm = new Confirm ();
			confirm.InvokeAwake ();

			((confirm.GetMenu("confirm")) as Confirm).OkButtonTouchEventHandler = ApplySettingsFromConfirmOk;
		}
		#endregion

		#region IFastAccess implementation

		void Ixtarex.Aspects.IFastAccess.SetFastValue (int token, int level, object value)
		{

		}

		#endregion
	}
}
