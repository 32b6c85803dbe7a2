/*
 * Android graphics settings tab with two SelectionMenu pickers, one for screen density and one for
 * visual quality, placed in a ListView. Init sets each picker from GraphicsSettingsComponent, and
 * each picker's TouchEnd writes its index into the GraphicSettingsAndroid held in
 * SettingTabGraphicsHandler, which must be assigned before the first touch. Reset restores the
 * handler's defaults and refreshes the pickers. Apply compares the handler's indexes with
 * GraphicSettingsAndroid.ExternalSave and, only if one differs, asks in a cancellable alert; on
 * confirm the new indexes are stored in ExternalSave and an analytics event is sent.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Managers;
using UserInterface.Controls.GenericAlert;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.Setting
{
    public class SettingTabGraphicsAndroid : Sprite
    {
        [FastAccess(token = User.FILTER_TOKEN.VALID_PARAMETER, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_TWO, action = User.FILTER_ACTIONS.BREAK)]
        [FastAccess(token = User.FILTER_TOKEN.IS_NO_UPDATES, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_TWO, action = User.FILTER_ACTIONS.CONTINUE)]
        [FastAccess(token = User.FILTER_TOKEN.IS_NOT_A_NULL_REFERENCE, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_ONE, action = User.FILTER_ACTIONS.CHANGE_WHEN_NULL, alternative = false)]
        [FastAccess(token = User.FILTER_TOKEN.IS_NOT_NEGATIVE, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_ONE, action = User.FILTER_ACTIONS.CHANGE_WHEN_NEGATIVE, alternative = 0)]
        [FastAccess(token = User.FILTER_TOKEN.IS_CALLBACK_SET, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_ONE, action = User.FILTER_ACTIONS.FUNCTION_CALL_WHEN_FALSE, fallback = "EmptyFunction")]
        [FastAccess(token = User.FILTER_TOKEN.IS_ID_EXISTED, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_ONE, action = User.FILTER_ACTIONS.CONTINUE)] 
        [FastAccess(token = 50900074, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_TWO, action = User.FILTER_ACTIONS.RETURN, alternative = false)]
        private const int IDX_RESET_BTN = 0;
        /// <summary>
        /// The two values are the item indexes ConfigureItemTouchEndHandler switches on: 0 reset, 1
        /// apply.
        /// </summary>
        private const int IDX_APPLY_BTN = 1;


        private TextBase tf_graphicsLabel;
        private TextBase tf_ScreenDensityLabel;
        private TextBase tf_VisualQualityLabel;

        private SelectionMenu Opt_ScreenDensityPreset;
        private SelectionMenu Opt_VisualQualityPreset;

        public GraphicSettingsAndroid SettingTabGraphicsHandler;

        public void Init(GraphicsSettingsComponent Graphics)
        {
            tf_ScreenDensityLabel = new TextBase();
            tf_ScreenDensityLabel.label = this.GetChildByName("mc_Container").AsSprite().GetChildByName("tf_ScreenDensityLabel").AsTextField();
            tf_ScreenDensityLabel.label.Text = "Screen density";

            ListView scrollView = GetChildByName("mc_Container").AsSprite().GetChildByName<ListView>("list_options");
            // Option order matches the ScreenDensity enum, Low 0, Medium 1, High 2, Ultra 3, so
            // currentOptionIndex is stored as the density index directly.
            SelectionMenu screenDensityMenu = new SelectionMenu(new string[] { "Low", "Medium", "High", "Ultra" });
            Opt_ScreenDensityPreset = screenDensityMenu;
            screenDensityMenu.MenuTitle = "";
            screenDensityMenu.ReInit();
            screenDensityMenu.TouchEnd += ScreenDensityPresetTouchEnd;
            // This picker has four entries, so an index above 3 from the component makes
            // SetCurrentOptionByIndex throw.
            screenDensityMenu.SetCurrentOptionByIndex(Graphics.screenDensityIndex);
            scrollView.AddItem(screenDensityMenu);

            tf_VisualQualityLabel = new TextBase();
            tf_VisualQualityLabel.label = this.GetChildByName("mc_Container").AsSprite().GetChildByName("tf_VisualQualityLabel").AsTextField();
            tf_VisualQualityLabel.label.Text = "Visual quality";

            // Order matches VisualQuality: Better performance 0, Optimal 1, Better visual 2.
            SelectionMenu visualQualityMenu = new SelectionMenu(new string[] { "Better performance", "Optimal", "Better visual" });
            Opt_VisualQualityPreset = visualQualityMenu;
            visualQualityMenu.MenuTitle = "";
            visualQualityMenu.ReInit();
            visualQualityMenu.TouchEnd += VisualQualityTouchEnd;
            visualQualityMenu.SetCurrentOptionByIndex(Graphics.visualQualityIndex);
            scrollView.AddItem(visualQualityMenu);

            // Initialize runs only after both pickers are added.
            scrollView.Initialize();
            // button
            (GetChildByName("mc_resetLabel")).AsSprite().TouchEnd += ConfigureItemTouchEndHandler;
            (GetChildByName("mc_applyLabel")).AsSprite().TouchEnd += ConfigureItemTouchEndHandler;
        }

        public void RegisterFocusedListeners()
        {
        }

        /// <summary>
        /// RegisterFocusedListeners is empty; the pickers' arrow handlers are attached only when a
        /// picker's Init runs.
        /// </summary>
        public void UnregisterFocusedListeners()
        {
            Opt_ScreenDensityPreset.UnregisterButtonTouchEnds();
            Opt_VisualQualityPreset.UnregisterButtonTouchEnds();
        }

        protected void ScreenDensityPresetTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // The sender is the picker whose arrow was touched; the picker calls DispatchTouchEnd
            // only after updating its index and label.
            SelectionMenu menu = sender as SelectionMenu;
            SettingTabGraphicsHandler.ScreenDensityChange(menu.currentOptionIndex);
        }

        protected void VisualQualityTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            SelectionMenu menu = sender as SelectionMenu;
            SettingTabGraphicsHandler.VisualQualityChange(menu.currentOptionIndex);
        }

        /// <summary>
        /// The reset and apply labels' touch ends, as the items 0 and 1.
        /// </summary>
        private void ConfigureItemTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Routes a label touch to the ListViewItemEventArgs overload: the reset label, matched
            // by reference, gives index 0, and any other sender gives 1, apply.
            ConfigureItemTouchEndHandler(sender, new ListViewItemEventArgs(sender == GetChildByName("mc_resetLabel") ? IDX_RESET_BTN : IDX_APPLY_BTN));
        }

        private void ConfigureItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            // Indexes other than 0 and 1 are ignored.
            switch (e.ItemIndex)
            {
                case IDX_RESET_BTN: ResetButtonTouchEndHandler(); break;
                case IDX_APPLY_BTN: ApplyButtonTouchEndHandler(); break;
                default: break;
            }
        }

        private void ResetButtonTouchEndHandler()
        {
            // ResetSettings sets visual quality 1 (Optimal) and density 2 (High); RefreshData
            // moves both pickers to them without touching ExternalSave.
            SettingTabGraphicsHandler.ResetSettings();
            RefreshData();
        }

        private void ApplyButtonTouchEndHandler()
        {
            // needResetApp is true when either index differs from the stored one. With stored
            // density 2 and quality 1 and the picker moved to density 3, it is true; when both
            // match, Apply does nothing.
            bool needResetApp = SettingTabGraphicsHandler.visualQualityIndex != System.Convert.ToInt32(GraphicSettingsAndroid.ExternalSave[GraphicSettingsAndroid.VisualQualityPath])
                || SettingTabGraphicsHandler.screenDensityIndex != System.Convert.ToInt32(GraphicSettingsAndroid.ExternalSave[GraphicSettingsAndroid.ScreenDensityPath]);

            if (needResetApp)
            {
                // Runs with the alert's answer; on false nothing is stored and the handler keeps
                // the edited indexes.
                System.Action<bool> action = delegate (bool result)
                {
                    if (result == true)
                    {
                        GraphicSettingsAndroid.ExternalSave[GraphicSettingsAndroid.VisualQualityPath]
                            = SettingTabGraphicsHandler.visualQualityIndex;
                        GraphicSettingsAndroid.ExternalSave[GraphicSettingsAndroid.ScreenDensityPath]
                            = SettingTabGraphicsHandler.screenDensityIndex;

                        // param_total_quality is the sum of the two indexes, so density 2 with
                        // quality 1 gives 3.
                        Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent("setting_change_graphic", new System.Collections.Generic.Dictionary<string, object>
                        {
                            {"param_screen_density_quality", SettingTabGraphicsHandler.screenDensityIndex},
                            {"param_visual_quality",SettingTabGraphicsHandler.visualQualityIndex} ,
                            {"param_total_quality", SettingTabGraphicsHandler.screenDensityIndex+ SettingTabGraphicsHandler.visualQualityIndex} ,
                        });

                    }
                };

                ShowWarningMessageToRestart(action);
            }
        }

        private void ShowWarningMessageToRestart(System.Action<bool> action)
        {
            // Its callback turns the answer into true only for PopUpAction.Confirm; any other
            // action gives false.
            GenericAlert.DisplayAlert(this, new GenericAlert.PopUpParams {
                Title = "TXT_WARNING_CHANGE_SETTING_TITLE",
                Message = "TXT_WARNING_CHANGE_SETTING_CONTENT",
                Cancellable = true },
                (sender, answer) => action(answer.Action == PopUpAnswer.PopUpAction.Confirm));
        }

        /// <summary>
        /// Moves both pickers to the handler's current indexes, such as the defaults after a reset.
        /// </summary>
        public void RefreshData()
        {
            Opt_ScreenDensityPreset.SetCurrentOptionByIndex(SettingTabGraphicsHandler.screenDensityIndex);
            Opt_VisualQualityPreset.SetCurrentOptionByIndex(SettingTabGraphicsHandler.visualQualityIndex);
        }
    }
}
