/*
 * Parses JSON that maps each Generation to a dictionary of option values, picks the entry for
 * CurrentGeneration and passes every option in it to ApplyPerformanceOption. Setting
 * PerformanceProfileJson loads, selects and applies at once; changing CurrentGeneration selects
 * and applies again. CurrentGeneration starts at None and OnCreate does nothing, so only a None
 * entry can apply until a subclass sets a generation.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode]
    public class LegacyPerformanceProfileComponent : PerformanceOptionApplierComponent, IFastAccess
    {
        /// <summary>
        /// Null or empty text leaves the earlier map in place, yet the current profile is still
        /// selected and applied again.
        /// </summary>
        [FileName("All", "*.json")]
        public string PerformanceProfileJson
        {
            set
            {
                _jsonFile = value;
                LoadPerformanceProfile(value);
                OnGenerationSet();
            }
        }

        #region Generation Switch

        public Dictionary<Generation, Dictionary<string, object>> Generations
        {
            get
            {
                return _generations == null ? null : _generations;
            }

            // The field is assigned through LoadPerformanceProfile; this setter only throws
            // InvalidOperationException.
            private set
            {
                throw new InvalidOperationException();
            }
        }

        protected const Generation DefaultGeneration = Generation.Generation6;

        private Generation _currentGeneration = Generation.None;

        public Generation CurrentGeneration
        {
            get
            {
                return _currentGeneration;
            }

            protected set
            {
                // Setting the same generation again applies nothing; OnGenerationSet reapplies the
                // current one.
                if (_currentGeneration != value)
                {
                    _currentGeneration = value;
                    SelectPerformanceProfile();
                    ApplyPerformanceProfile(_currentPerformanceProfile);
                }
            }
        }

        private Dictionary<string, object> _currentPerformanceProfile;

        #endregion

        private Dictionary<Generation, Dictionary<string, object>> _generations;

        protected override void OnCreate()
        {
            // do nothing (to be implemented by subclasses)
        }

        /// <summary>
        /// Loads the performance profile.
        /// </summary>
        /// <param name="jsonFile">Json file.</param>
        protected void LoadPerformanceProfile(string jsonFile)
        {
            if (!String.IsNullOrEmpty(jsonFile))
            {
                // The text itself is the JSON, and its keys are read as Generation values.
                _generations = JsonConvert.DeserializeObject<Dictionary<Generation, Dictionary<string, object>>>(jsonFile);
            }
        }

        protected virtual void SelectPerformanceProfile()
        {
            // With no map, or no entry for the generation, the profile is null and
            // ApplyPerformanceProfile then does nothing.
            Dictionary<string, object> profile = null;
            if (_generations != null)
                _generations.TryGetValue(_currentGeneration, out profile);
            _currentPerformanceProfile = profile;
        }

        protected void OnGenerationSet()
        {
            SelectPerformanceProfile();
            ApplyPerformanceProfile(_currentPerformanceProfile);
        }

        /// <summary>
        /// Options are applied one by one in dictionary order. Options set by an earlier profile
        /// but absent from this one are left as they were.
        /// </summary>
        protected void ApplyPerformanceProfile(Dictionary<string, object> currentPerformanceProfile)
        {
            if (currentPerformanceProfile == null) return;

            foreach (string performanceOption in currentPerformanceProfile.Keys)
            {
                ApplyPerformanceOption(performanceOption, currentPerformanceProfile[performanceOption]);
            }
        }

        private string _jsonFile;

        /// <summary>
        /// Minimal is pinned to 1 and the rest count up from it: Generation1 is 2, Generation6 is
        /// 10 and LinuxGS is 16.
        /// </summary>
        public enum Generation
        {
            // Common empty performance profile
            None,

            // Mobile (not templated)
            Minimal = 1,
            Generation1,
            Generation2,
            Generation2_5,
            Generation3,
            Generation4,
            Generation4_5,
            Generation5,
            Generation5_5,
            Generation6,

            // Windows Desktop
            Win32Launcher,

            // Windows Phone
            WP8_Medium,
            WP8_High,
            WP8_High_Opt,

            // Linux Devices
            LinuxTS,
            LinuxGS,
        }
    }
}
