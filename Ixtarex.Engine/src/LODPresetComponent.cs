/*
 * Holds a named LOD preset: per-level distance settings for at most 12 levels beyond LOD0, and a
 * static table of how many levels each preset name skips.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using System;

namespace Ixtarex.Engine
{
    [Component("Graphics/LOD Preset", false)]
    [KeepInHeadlessMode(false)]
    public class LODPresetComponent : Component
    {
		#region types

		#endregion types

		#region attributes
        /// <summary>
        /// Shared by every instance. The only name here is "default", and it skips no levels.
        /// </summary>
        public static Dictionary<string, int> SkipLodByPreset = new Dictionary<string, int>()
        {
            { "default", 0 }
        };

        private List<LODComponent.LodPreset> presetSettings = null;
        public List<LODComponent.LodPreset> PresetSettings
        {
            get { return presetSettings; }
            set
            {
                // ensure there are not too many LODs (not counting LOD0)
                if (value != null && value.Count <= 12)
                {
                    presetSettings = value;
                }
                else
                {
                    presetSettings = null;
                }
            }
        }
		private string presetName;
		public string PresetName
		{
			set
			{
                // Null or empty falls back to "default", which SkipLodByPreset lists with a skip
                // of 0.
                if (string.IsNullOrEmpty(value))
                {
                    presetName = "default";
                }
				else
				{
					presetName = value;
				}
			}
		}
		#endregion attributes
    }
}
