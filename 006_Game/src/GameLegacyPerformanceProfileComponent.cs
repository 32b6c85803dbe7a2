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
        /// <summary>
        /// Same text as the property key passed to the shared property calls below, so change both
        /// together.
        /// </summary>
        public const string GENERATION_OVERRIDE = "generation_value";
        /// <summary>
        /// True while a power-save mipmap level is in force. It stops the level from being
        /// reapplied on every call and lets the restore branch run once power saving ends.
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
            // The current level is fetched again below. A null result skips all mipmap handling
            // and is only logged.
            if (GetCurrentPerformanceLevel() != null)
            {
                PerformanceLevel currentPerformanceLevel = GetCurrentPerformanceLevel();
                GameInformation gameInformation = DependencyResolver.GetDependency<GameInformation>();
                // Mipmap handling applies from bundle version 1.14 on: "1.14" and "1.15" pass,
                // "1.13" is skipped.
                if (CompareVersions(gameInformation.GetBundleDisplayVersion(), "1.14") >= 0)
                {
                    if (PowerSaveMode.getPowerSaveMode())
                    {
                        if (!isSkipMipmapLevelChangedByPowerSavingMode)
                        {
                            // Chooses level 2, 1 or 0, testing Gen1 before Gen2. A larger mipmap
                            // level means lower texture detail.
                            if (Generation.Gen1.ToString().ToLower().Contains("high"))
                            {
                                defaultPerformanceLevel.Values["mipmapLevel"] = 2;
                            }
                            else if (Generation.Gen2.ToString().ToLower().Contains("high"))
                            {
                                defaultPerformanceLevel.Values["mipmapLevel"] = 1;
                            }
                            else
                            {
                                defaultPerformanceLevel.Values["mipmapLevel"] = 0;
                            }
                            if (!Genration5PerformanceLevelValues.ContainsKey("mipmapLevel"))
                            {
                                Genration5PerformanceLevelValues.Add("mipmapLevel", defaultPerformanceLevel.Values["mipmapLevel"]);
                            }
                            else
                            {
                                Genration5PerformanceLevelValues["mipmapLevel"] = 1;
                            }
                            // Current profile, default profile and render limit all get the same
                            // level, so later comparisons see them in step.
                            currentPerformanceLevel.Values["mipmapLevel"] = defaultPerformanceLevel.Values["mipmapLevel"];
                            // The cast unboxes, so the stored value must be a boxed int. Any other
                            // type throws InvalidCastException.
                            RenderSettings.gameMipmapLimit = (int)defaultPerformanceLevel.Values["mipmapLevel"];
                            isSkipMipmapLevelChangedByPowerSavingMode = true;
                        }
                    }
                    else if (isSkipMipmapLevelChangedByPowerSavingMode && (currentPerformanceLevel.Values["mipmapLevel"] != null && 
                                                                           currentPerformanceLevel.Values["mipmapLevel"] != defaultPerformanceLevel.Values["mipmapLevel"]))
                    {
                        // Power saving has ended. Copy the default level back and clear the flag,
                        // so the next power-save period applies its level again.
                        currentPerformanceLevel.Values["mipmapLevel"] = defaultPerformanceLevel.Values["mipmapLevel"];
                        RenderSettings.gameMipmapLimit = (int)defaultPerformanceLevel.Values["mipmapLevel"];
                        isSkipMipmapLevelChangedByPowerSavingMode = false;
                    }
                }
            }
            else
            {
                Ixtarex.Logs.Console.LogError($"[GameLegacyPerformanceProfileComponent || SelectPerformanceProfile] - performanceLevel is null ...");
            }
                    
            // Runs on every path, including the null case. It comes after the mipmap adjustment,
            // so the base selection sees the updated values.
            base.SelectPerformanceProfile();
        }
        [NoInlining]
        public void SetCurrentGeneration(LegacyPerformanceProfileComponent.Generation generation)
        {
            filter.SetGeneration(generation);   
        }

        [NoInlining]
        private void WriteOverwriteGeneration(LegacyPerformanceProfileComponent.Generation generation)
        {
            // Reads the stored generation first and writes only when it differs, so an unchanged
            // value causes no write. Failures show a localized message.
            Engine.Instance.GetSharedPropertyGFL<int>("GEN_INDEX", "generation_value", OnErrorHandler: Engine.SynchronousGetOnErrorHandlerDisplayer(LocalizationComponent.Instance.Get("SHARED_PROPERTY_GET_FAILED"))).OnResult(delegate (int value, EventInterface _)
            {
                if (value != (int)generation)
                {
                    Engine.Instance.WriteSharedPropertyGFL("GEN_INDEX", "generation_value", (int)generation, OnErrorHandler: Engine.SynchronousWriteOnErrorHandlerDisplayer(LocalizationComponent.Instance.Get("SHARED_PROPERTY_SET_FAILED")));
                }
            });
        }

        [NoInlining]
        public void RemoveOverwriteGeneration()
        {
            Engine.Instance.ClearSharedPropertyGFL("GEN_INDEX", "generation_value", OnErrorHandler: Engine.SynchronousGetOnErrorHandlerDisplayer(LocalizationComponent.Instance.Get("SHARED_PROPERTY_CLEAR_FAILED")));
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
