/*
 * Takes JSON text of option names and values and hands each pair to ApplyPerformanceOption, once,
 * at creation. Text set through GameOptionsDefaultStringValue, when non-empty, replaces
 * GameOptionsDefaultJson first. With neither set, nothing is applied.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode]
    [Component(ComponentPath = "Game Definition/GameOption Perf Profile", Invisible = false)]
    public class GameOptionPerformanceProfileComponent : PerformanceOptionApplierComponent
    {
        [FileName("All", "*.json")]
        public string GameOptionsDefaultJson { get; private set; }

        private string _gameOptionsDefaultStringValue;

        /// <summary>
        /// Write-only and read only in OnCreate, so a value set after creation changes nothing.
        /// </summary>
        public string GameOptionsDefaultStringValue
        {
            set { _gameOptionsDefaultStringValue = value; }
        }

        protected override void OnCreate()
        {
            if (!String.IsNullOrEmpty(_gameOptionsDefaultStringValue))
            {
                GameOptionsDefaultJson = _gameOptionsDefaultStringValue;
            }

            ApplyGameOptions();
        }

        private void ApplyGameOptions()
        {
            if (!String.IsNullOrEmpty(GameOptionsDefaultJson))
            {
                // The property's own text is parsed as JSON; it is not opened as a file. Json.NET
                // gives whole numbers as long and nested objects as JObject.
                var defaultOptions = JsonConvert.DeserializeObject<Dictionary<string, object>>(GameOptionsDefaultJson);

                foreach (var defaultOption in defaultOptions)
                {
                   ApplyPerformanceOption(defaultOption.Key,defaultOption.Value);
                }
            }
        }
    }
}
