/*
 * Holds the Android screen-density and visual-quality choices as indexes. Init copies them from
 * GraphicsSettingsComponent, then LoadSetting either seeds the static ExternalSave dictionary with
 * them on first use or overwrites them from it, and ApplySettings clamps values that are too high.
 * The settings tab changes the indexes through the change methods and compares them with
 * ExternalSave.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Util;

namespace UserInterface.Menus.Setting
{
    public partial class GraphicSettingsAndroid {
        /// <summary>
        /// Saved settings
        /// </summary>
        internal static Dictionary<string, object> ExternalSave;

        public int visualQualityIndex;
        public int screenDensityIndex;

        /// <summary>
        /// Initialize and load Graphics setting android
        /// </summary>
        public void Init(GraphicsSettingsComponent graphics)
        {
            this.visualQualityIndex = graphics.visualQualityIndex;
            this.screenDensityIndex = graphics.screenDensityIndex;

            LoadSetting();
            ApplySettings();
        }

        /// <summary>
        /// Load Graphic setting android from file
        /// </summary>
        private void LoadSetting() {
            // ExternalSave is static, so only the first Init in the process seeds it; later
            // instances read their indexes back from it.
            if (ExternalSave == null)
            {
                ExternalSave = new Dictionary<string, object>();

                ExternalSave[GraphicSettingsAndroid.VisualQualityPath] = this.visualQualityIndex;
                ExternalSave[GraphicSettingsAndroid.ScreenDensityPath] = this.screenDensityIndex;
            }
            else
            {
                // Convert.ToInt32 turns the stored object back into an int; when seeded here it
                // holds a boxed int.
                this.visualQualityIndex = Convert.ToInt32(ExternalSave[GraphicSettingsAndroid.VisualQualityPath]);
                this.screenDensityIndex = Convert.ToInt32(ExternalSave[GraphicSettingsAndroid.ScreenDensityPath]);
            }
        }

        #region Handle Events

        public void ScreenDensityChange(int idx)
        {
            this.screenDensityIndex = idx;
        }

        public void VisualQualityChange(int idx)
        {
            this.visualQualityIndex = idx;
        }

        public void ResetSettings() {
            // 1 is VisualQuality.Optimal and 2 is ScreenDensity.High in the enums below.
            visualQualityIndex = 1;
            screenDensityIndex = 2;
        }

        public void ApplySettings()
        {
            ApplyScreenDensity();
            ApplyVisualQuality();
        }
        #endregion

        #region Apply Settings

        private void ApplyScreenDensity()
        {
            // Only the upper bound is checked: with four densities COUNT is 4, so an index of 5
            // becomes High (2), while a negative index is kept.
            if (screenDensityIndex >= (int)ScreenDensity.COUNT) screenDensityIndex = (int)ScreenDensity.High;
        }



        private void ApplyVisualQuality()
        {
            // COUNT is 3 here, so an index of 3 or more becomes Optimal (1).
            if (visualQualityIndex >= (int)VisualQuality.COUNT) visualQualityIndex = (int)VisualQuality.Optimal;

        }
        #endregion

        private enum ScreenDensity { Low, Medium, High, Ultra, COUNT };
        private enum VisualQuality { BetterPerformance, Optimal, BetterVisual, COUNT };
    }
}
