/*
 * Extends the legacy performance profile so that, from app version 1.14 on, power save mode sets a
 * texture mipmap skip count, and leaving power save restores the default value.
 * SelectPerformanceProfile reads the current generation's level and writes the count into the
 * default, generation 5 and current levels and into TexturePolicySelector. It then hands on to the
 * base selection in every case. A flag records that power save already applied its change, so it
 * is not redone on each call. A generation override is kept in app preferences under
 * GENERATION_OVERRIDE.
 */
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Aspects;

namespace Game
{
    public class GameLegacyPerformanceProfileComponent : LegacyPerformanceProfileComponent, IFastAccess
    {
        public const string GENERATION_OVERRIDE = "generation_value";
        /// <summary>
        /// Set once power save has written the skip count, which blocks repeats; it is cleared only
        /// by the restore branch.
        /// </summary>
        private bool isSkipMipmapLevelChangedByPowerSavingMode = false;
        [NoInlining]
        public override void ApplyPerformanceOption(string setting, object value)
        {
            base.ApplyPerformanceOption(setting, value);
        }
        [NoInlining]
        protected override void SelectPerformanceProfile()
        {
            // Each call builds a new PerformanceLevel; a non-null result also means Generations is
            // non-null, which ProfileValues relies on below.
            if (GetCurrentPerformanceLevel() != null)
            {
                PerformanceLevel currentPerformanceLevel = GetCurrentPerformanceLevel();
                // Compares number by number, so version "1.9" counts as below "1.14" and skips all
                // adjusting, while "1.14.0" passes.
                if (CompareVersions(GameApplication.Instance.Version, "1.14") >= 0)
                {
                    if (PowerSaveMode.getPowerSaveMode())
                    {
                        if (!isSkipMipmapLevelChangedByPowerSavingMode)
                        {
                            // Picks the count by whether the lowercased enum names of generations
                            // 1 and 2 contain "high": 2 for the first, 1 for the second, otherwise
                            // 0.
                            if (Generation.Generation1.ToString().ToLower().Contains("high"))
                            {
                                defaultPerformanceLevel.Values["mipmapLevel"] = 2;
                            }
                            else if (Generation.Generation2.ToString().ToLower().Contains("high"))
                            {
                                defaultPerformanceLevel.Values["mipmapLevel"] = 1;
                            }
                            else
                            {
                                defaultPerformanceLevel.Values["mipmapLevel"] = 0;
                            }
                            // Adds the key when generation 5 has none and overwrites it otherwise,
                            // so generation 5 carries the same skip count as the default level.
                            if (!Generation5PerformanceLevelValues.ContainsKey("mipmapLevel"))
                            {
                                Generation5PerformanceLevelValues.Add("mipmapLevel", defaultPerformanceLevel.Values["mipmapLevel"]);
                            }
                            else
                            {
                                Generation5PerformanceLevelValues["mipmapLevel"] = defaultPerformanceLevel.Values["mipmapLevel"];
                            }
                            currentPerformanceLevel.Values["mipmapLevel"] = defaultPerformanceLevel.Values["mipmapLevel"];
                            // The cast needs a boxed int stored in the default level; any other
                            // stored type throws InvalidCastException here.
                            TexturePolicySelector.SkipMipmapLevelCount = (int)defaultPerformanceLevel.Values["mipmapLevel"];
                            isSkipMipmapLevelChangedByPowerSavingMode = true;
                        }
                    }
                    else if (isSkipMipmapLevelChangedByPowerSavingMode && (currentPerformanceLevel.Values["mipmapLevel"] != null && 
                                                                           currentPerformanceLevel.Values["mipmapLevel"] != defaultPerformanceLevel.Values["mipmapLevel"]))
                    {
                        currentPerformanceLevel.Values["mipmapLevel"] = defaultPerformanceLevel.Values["mipmapLevel"];
                        TexturePolicySelector.SkipMipmapLevelCount = (int)defaultPerformanceLevel.Values["mipmapLevel"];
                        isSkipMipmapLevelChangedByPowerSavingMode = false;
                    }
                }
            }
            else
            {
                // Only logs; the base selection below still runs.
                Log.Error($"[GameLegacyPerformanceProfileComponent || SelectPerformanceProfile] - performanceLevel is null ...");
            }
                    
            // Reached on every path, after any adjustment above.
            base.SelectPerformanceProfile();
        }
        [NoInlining]
        public void SetCurrentGeneration(LegacyPerformanceProfileComponent.Generation generation)
        {
            CurrentGeneration = generation;   
        }

        [NoInlining]
        private void WriteOverwriteGeneration(LegacyPerformanceProfileComponent.Generation generation)
        {
            // Reads the stored generation first and writes only when it differs, so an unchanged
            // value causes no write.
            string value = AppPreferences.GetPreference(GENERATION_OVERRIDE, "");
            {
                // Compares the stored text with the enum's integer as text; after
                // RemoveOverwriteGeneration stores "", no integer text matches, so the next call
                // always writes.
                if (value != ((int)generation).ToString())
                {
                    AppPreferences.SetPreference(GENERATION_OVERRIDE, (int)generation);
                }
            }
        }

        [NoInlining]
        public void RemoveOverwriteGeneration()
        {
            // An empty string, which WriteOverwriteGeneration sees as differing from every
            // generation.
            AppPreferences.SetPreference(GENERATION_OVERRIDE, "");
        }
        /// <summary>
        /// The performance level of the current generation; null while no profile is loaded for
        /// it.
        /// </summary>
        [NoInlining]
        private PerformanceLevel GetCurrentPerformanceLevel()
        {
            Dictionary<string, object> values;
            if (Generations == null || !Generations.TryGetValue(CurrentGeneration, out values))
                return null;
            return new PerformanceLevel(values);
        }

        /// <summary>
        /// The performance level of the default generation (made empty when the profile has
        /// none).
        /// </summary>
        private PerformanceLevel defaultPerformanceLevel
        {
            // Each read builds a new PerformanceLevel over the default generation's values.
            get { return new PerformanceLevel(ProfileValues(DefaultGeneration)); }
        }

        /// <summary>
        /// The option values of generation 5 (made empty when the profile has none).
        /// </summary>
        private Dictionary<string, object> Generation5PerformanceLevelValues
        {
            get { return ProfileValues(Generation.Generation5); }
        }

        private Dictionary<string, object> ProfileValues(Generation generation)
        {
            Dictionary<string, object> values;
            // Reading has a side effect: a generation with no entry gets a new empty dictionary
            // stored in Generations; Generations itself is not checked for null.
            if (!Generations.TryGetValue(generation, out values))
                Generations[generation] = values = new Dictionary<string, object>();
            return values;
        }

        /// <summary>
        /// Compares two dotted versions number by number ("1.14" after "1.9"); a missing number
        /// counts as 0.
        /// </summary>
        private static int CompareVersions(string version, string other)
        {
            // A null version becomes one empty part, which parses as 0.
            string[] a = (version ?? "").Split('.');
            string[] b = (other ?? "").Split('.');
            for (int i = 0; i < System.Math.Max(a.Length, b.Length); i++)
            {
                int x, y;
                // TryParse leaves 0 on failure, so a part such as "beta" counts as 0; "1.14"
                // against "1.14.2" compares 0 with 2 and returns a negative result.
                int.TryParse(i < a.Length ? a[i] : "0", out x);
                int.TryParse(i < b.Length ? b[i] : "0", out y);
                if (x != y)
                    return x.CompareTo(y);
            }
            return 0;
        }

        [NoInlining]
        public GameLegacyPerformanceProfileComponent()
        {
        }
        #region IFastAccess implementation
        [NoInlining]
        void IFastAccess.SetFastValue (int token, int level, object value)
        {
        }
        #endregion
        static Dictionary<FastTokenKey , int> __FastAccessMap;
    }
}
