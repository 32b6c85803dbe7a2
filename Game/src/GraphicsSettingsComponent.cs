using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Math = System.Math;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using PlayerPrefs = Ixtarex.Engine.AppPreferences;

namespace Game
{
    [Component("Game Definition/User Preferences", true)]
    public class GraphicsSettingsComponent : Ixtarex.Engine.PerformanceOptionApplierComponent
    {
        public Dictionary<string, object> UserGraphicSettings;

        public Dictionary<string, Dictionary<string, object>> UserExternalSettings;

        public bool isConfigFileAvailable;

        public string DeviceProfile;

        public int DevicePhysicalPixelWidth;

        public int DevicePhysicalPixelHeight;

        public bool isFullscreen;

        public string DeviceGPUName;

        /// <summary>
        /// The default visual quality and screen density choices (indexes of the settings screen's
        /// lists), set by the template; the screen starts from them before the saved ones.
        /// </summary>
        public int visualQualityIndex;

        public int screenDensityIndex;

        string userSettingsJson;

        [FileName("All", "*.json")]
        public string UserSettingsJson
        {
            set
            {
                this.userSettingsJson = value;
            }
        }

        /// <summary>
        /// The performance defaults by section ("Global", "Generic", device entries), set by the template.
        /// </summary>
        public ObjectRValue<Dictionary<ObjectRValue<string>, ObjectRValue<Dictionary<string, ObjectRValue<object>>>>> EPMDefaults { get; set; }

        /// <summary>
        /// The device's manufacturer and approximate CPU frequency (Hz), set by the template: the platform reports neither.
        /// </summary>
        public string DeviceManufacturer { get; set; } = string.Empty;

        public long CPUFrequencyApprox { get; set; }

        protected override void OnCreate()
        {
        }

        protected void LoadPerformanceProfile()
        {
            HashSet<ObjectRValue<string>> profileKeys = new HashSet<ObjectRValue<string>>(this.EPMDefaults.Value.Keys);
            profileKeys.Remove("Global");
            Dictionary<string, ObjectRValue<object>> profileSettings = new Dictionary<string, ObjectRValue<object>>(((IDictionary<string, ObjectRValue<object>>)this.EPMDefaults.Value["Global"].Value));
            var strDevice = PlatformInfo.DeviceName;
            var strManufacturer = this.DeviceManufacturer.ToLower();
            var strModel = PlatformInfo.DeviceModel.ToLower();
            var strOS = "Android";

            string profile = null;
            var detectedCPU = "Generic";
            var detectedGPU = "Generic";
            var selectedCPU = "Generic";
            var selectedGPU = "Generic";

            var resetUserSettings = this.UserGraphicSettings.Count == 0;

            if (resetUserSettings)
            {
                this.UserGraphicSettings["CPUPerformanceProfile"] = "Medium";
                this.UserGraphicSettings["GPUPerformanceProfile"] = "Medium";
                this.UserGraphicSettings["Quality"] = 0.0f;
                this.UserGraphicSettings["Resolution"] = 0.25f;
                this.UserGraphicSettings["StretchFilling"] = false;
                this.UserGraphicSettings["WideScreenFraming"] = false;
                this.UserGraphicSettings["HWAcceleration"] = false;
        #if NO_GRAPHICS
                this.UserGraphicSettings["FrameRateTarget"] = EngineGlobals.FrameRateTarget;
        #endif
            }

            Dictionary<string, object> currentPerformanceProfile = new Dictionary<string, object>();

            if (this.isConfigFileAvailable)
            {
                profile = OSDetector.DetectBestMatchProfile(strDevice, strManufacturer, strModel, strOS, out DeviceGPUName, out detectedCPU, out detectedGPU);
                if (this.UserGraphicSettings["Resolution"].ConvertTo<double>() == 0 || (string)this.UserGraphicSettings["CPUPerformanceProfile"] == "Unknown" || (string)this.UserGraphicSettings["GPUPerformanceProfile"] == "Unknown")
                {
                    var json = JsonConvert.SerializeObject(this.UserGraphicSettings);
                    CustomConfigurationFactory.Instance.FillCustomDefaults(profile, ref json);
                    this.UserGraphicSettings = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                    this.UserGraphicSettings["Resolution"] = ((double)this.UserGraphicSettings["Resolution"]);
                }

                var chipsetId = OSDetector.GetChipsetIdByDeviceInfo(profile);
                var nDetectedGPUBenchmarkScore = OSDetector.GetGPUBenchmarkByChipsetIdandBrand(chipsetId);

                foreach (var kvp in profileSettings)
                {
                    var valueObject = kvp.Value;
                    if (valueObject.Value != null)
                    {
                        var array = valueObject.Value.ToString().Split(',');
                        if (array.Length > 1)
                        {
                            for (var j = 0; j <= array.Length - 2; ++j)
                            {
                                if ((Convert.ToInt32(array[j].Split('-')[0]) <= nDetectedGPUBenchmarkScore) && (nDetectedGPUBenchmarkScore <= Convert.ToInt32(array[j + 1].Split('-')[0])))
                                {
                                    valueObject.Value = array[j].Split('-')[1];
                                    break;
                                }
                            }
                        }
                        currentPerformanceProfile["Global." + kvp.Key] = valueObject.Value;
                    }
                }

                foreach (var profileKey in profileKeys)
                {
                    if (((profileKey.Value == strDevice) && (profileKey.Value == strManufacturer)) && (profileKey.Value == strModel))
                    {
                        foreach (var kvp in this.EPMDefaults.Value[profileKey.Value].Value)
                        {
                            object[] profileValues = { kvp.Value.Member1, kvp.Value.Member2 };
                            if (kvp.Value.Value != null)
                            {
                                profileValues = kvp.Value.Value.ToString().Split(',');
                            }
                            switch (profileKey.Member2)
                            {
                                case "CPU":
                                {
                                    var userCpuProfile = (string)this.UserGraphicSettings["CPUPerformanceProfile"];
                                    if (userCpuProfile.Equals(profileValues[0]))
                                    {
                                        currentPerformanceProfile[profileKey.Value + "." + kvp.Key] = profileValues[1];
                                        selectedCPU = (string)profileValues[0];
                                        if (!userCpuProfile.Equals("Unknown"))
                                        {
                                            detectedCPU = (string)profileValues[0];
                                        }
                                    }
                                }
                                break;
                                case "GPU":
                                {
                                    var userGpuProfile = (string)this.UserGraphicSettings["GPUPerformanceProfile"];
                                    if (userGpuProfile.Equals(profileValues[0]))
                                    {
                                        currentPerformanceProfile[profileKey.Value + "." + kvp.Key] = profileValues[1];
                                        selectedGPU = (string)profileValues[0];
                                        if (!userGpuProfile.Equals("Unknown"))
                                        {
                                            detectedGPU = (string)profileValues[0];
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                }

                DDNA.Instance.SetEventParam("performanceProfile_Chipset", JsonConvert.SerializeObject(ChipsetConfigurationFactory.Instance.ChipsetIDMap));
                DDNA.Instance.SetEventParam("performanceProfile_CustomChipConfigs", JsonConvert.SerializeObject(ChipsetConfigurationFactory.Instance.CustomChipConfigs));
                DDNA.Instance.SetEventParam("performanceProfile_DeviceMatch", profile);
                DDNA.Instance.SetEventParam("performanceProfile_DeviceCPU", detectedCPU);
                DDNA.Instance.SetEventParam("performanceProfile_DeviceGPU", detectedGPU + " (" + nDetectedGPUBenchmarkScore + ")");
                DDNA.Instance.SetEventParam("performanceProfile_BuildCPU", selectedCPU);
                DDNA.Instance.SetEventParam("performanceProfile_BuildGPU", selectedGPU + " (" + (string)this.UserGraphicSettings["GPUPerformanceProfile"] + ")");
                DDNA.Instance.RecordEvent("performance");

                this.ApplyPerformanceProfile(currentPerformanceProfile);
                if (resetUserSettings)
                {
                    this.SaveUserSettingsToFile();
                }
            }
            else if (IsDefaultProfile())
            {
                var sysInfoCpu = Environment.ProcessorCount;
                var sysInfoFreq = Math.Ceiling((double)this.CPUFrequencyApprox / (1024 * 1024));

                if (resetUserSettings)
                {
                    this.UserGraphicSettings["CPUPerformanceProfile"] = OSDetector.GetPerformanceProfileFromCPU(sysInfoCpu, (uint)sysInfoFreq);
                    this.UserGraphicSettings["GPUPerformanceProfile"] = OSDetector.GetPerformanceProfileFromGPU(this.DeviceGPUName);
                }

                DeviceProfile = OSDetector.GetDeviceProfile((int)(PlatformInfo.PhysicalMemory / (1024 * 1024)), Environment.ProcessorCount);

                foreach (var profileKey in profileKeys)
                {
                    if (((profileKey.Value == strDevice) && (profileKey.Value == strManufacturer)) && (profileKey.Value == strModel))
                    {
                        foreach (var kvp in new Dictionary<string, ObjectRValue<object>>(this.EPMDefaults.Value[profileKey.Value].Value))
                        {
                            profileSettings[profileKey.Member2 + "." + kvp.Key].Value = kvp.Value.Value;
                        }
                        foreach (KeyValuePair<string, ObjectRValue<object>> kvp in profileSettings)
                        {
                            currentPerformanceProfile[kvp.Key] = kvp.Value.Value;
                        }
                        this.ApplyPerformanceProfile(currentPerformanceProfile);
                        if (resetUserSettings)
                        {
                            SaveUserSettingsToFile();
                        }
                        return;
                    }
                }
                var fromCpuAndRam = OSDetector.GetPerformanceProfileFromCPUAndRAM(sysInfoCpu, (uint)sysInfoFreq, (int)(PlatformInfo.PhysicalMemory / (1024 * 1024)));
                foreach (KeyValuePair<string, ObjectRValue<object>> keyValuePair in new Dictionary<string, ObjectRValue<object>>(this.EPMDefaults.Value[fromCpuAndRam].Value))
                {
                    profileSettings[keyValuePair.Key].Value = keyValuePair.Value.Value;
                }
                foreach (KeyValuePair<string, ObjectRValue<object>> keyValuePair in profileSettings)
                {
                    currentPerformanceProfile[keyValuePair.Key] = keyValuePair.Value.Value;
                }
                this.ApplyPerformanceProfile(currentPerformanceProfile);
            }
            else
            {
                foreach (KeyValuePair<string, ObjectRValue<object>> keyValuePair in new Dictionary<string, ObjectRValue<object>>(this.EPMDefaults.Value["Global"].Value))
                {
                    profileSettings[keyValuePair.Key].Value = keyValuePair.Value.Value == null ? keyValuePair.Value.Member1 : keyValuePair.Value.Value;
                }
                if ((string)(this.UserGraphicSettings["CPUPerformanceProfile"]) == "Unknown" || (string)this.UserGraphicSettings["GPUPerformanceProfile"] == "Unknown")
                {
                    foreach (KeyValuePair<string, ObjectRValue<object>> keyValuePair in new Dictionary<string, ObjectRValue<object>>(this.EPMDefaults.Value["Generic"].Value))
                    {
                        profileSettings[keyValuePair.Key].Value = keyValuePair.Value.Value;
                    }
                }
                else
                {
                    foreach (object obj in profileKeys)
                    {
                        var profileKey = (ObjectRValue<string>)obj;
                        if (((profileKey.Value == strDevice) && (profileKey.Value == strManufacturer)) && (profileKey.Value == strModel))
                        {
                            foreach (KeyValuePair<string, ObjectRValue<object>> kvp in new Dictionary<string, ObjectRValue<object>>(this.EPMDefaults.Value[profileKey.Value].Value))
                            {
                                if (kvp.Value.Value != null)
                                {
                                    profileSettings[profileKey.Member2 + "." + kvp.Key].Value = ((string)this.UserGraphicSettings[profileKey.Member2 + "PerformanceProfile"]).Equals(kvp.Value.Value.ToString().Split(',')[0]) ? kvp.Value.Value.ToString().Split(',')[1] : profileKey.Member1 != null ? profileKey.Member1 : profileKey.Value;
                                }
                                else
                                {
                                    profileSettings[profileKey.Member2 + "." + kvp.Key].Value = ((string)this.UserGraphicSettings[profileKey.Member2 + "PerformanceProfile"]).Equals(((string)kvp.Value.Member1)) ? kvp.Value.Member2 : profileKey.Member1 != null ? profileKey.Member1 : profileKey.Value;
                                }
                            }
                            break;
                        }
                    }
                }
                foreach (KeyValuePair<string, ObjectRValue<object>> keyValuePair in profileSettings)
                {
                    currentPerformanceProfile[keyValuePair.Key] = keyValuePair.Value.Value;
                }
                this.ApplyPerformanceProfile(currentPerformanceProfile);
            }

            if (this.isConfigFileAvailable)
            {
                this.Log.Info("[GRAPHICS SETTINGS] : Apply graphics user preferences : " + "{" + String.Join(",", this.UserGraphicSettings) + "}");
            }
        }

        /// <summary>
        /// Whether the player's CPU and GPU profiles are still the defaults written on a reset, so
        /// the device's own profile is detected.
        /// </summary>
        protected bool IsDefaultProfile()
        {
            return "Medium".Equals(this.UserGraphicSettings["CPUPerformanceProfile"]) && "Medium".Equals(this.UserGraphicSettings["GPUPerformanceProfile"]);
        }

        public void InputGraphicsSettings(Dictionary<string, object> userSettings)
        {
            foreach (var key in userSettings.Keys)
            {
                this.UserGraphicSettings[key] = userSettings[key];
            }
        }

        public void LoadUserSettings()
        {
            var getUserPerfProfileAsDictionary = PlayerPrefs.GetPreference("UserPerfomanceProfile", "");
            if (!string.IsNullOrEmpty(getUserPerfProfileAsDictionary) && !this.userSettingsJson.Contains("BUILT"))
            {
                this.UserGraphicSettings = JsonConvert.DeserializeObject<Dictionary<string, object>>(getUserPerfProfileAsDictionary);
                if (this.UserGraphicSettings.ContainsKey("Resolution"))
                {
                    this.UserGraphicSettings["Resolution"] = Convert.ToDouble(this.UserGraphicSettings["Resolution"]);
                }
            }
        }

        protected void WriteDictionaryToFile(string fileName ,Dictionary<string, Dictionary<string, object>> settings)
        {
            StreamWriter streamWriter = null;
            try
            {
                var serializedDictionary = JsonConvert.SerializeObject(settings);
                Directory.CreateDirectory(TalrolinStream.SavePath + "/Settings");
                var ms = new FileStream(TalrolinStream.SavePath + "/Settings/" + fileName, System.IO.FileMode.Create);
                {
                    streamWriter = new StreamWriter(ms);
                    streamWriter.Write(serializedDictionary);
                    streamWriter.Flush();
                }
            }
            catch (Exception ex)
            {
                this.Log.Server(ex.Message, null, ex);
                Console.WriteLine(this.GetType().ToString() + " : " + ex.Message);
                streamWriter?.Dispose();
            }
            finally
            {
                streamWriter?.Dispose();
            }
        }

        protected void ApplyPerformanceProfile(Dictionary<string, object> currentPerformanceProfile)
        {
            foreach (KeyValuePair<string, object> keyValuePair in currentPerformanceProfile)
            {
                this.Log.Info("Performance profile : [" + keyValuePair.Key + "] = [\"" + keyValuePair.Value.ToString() + "\"]");
                
                if (keyValuePair.Value is IEnumerable && !(keyValuePair.Value is string))
                {
                    foreach (var item in ((IEnumerable)keyValuePair.Value).Cast<object>().Select((value, index) => new { value, index }))
                    {
                        {
                            this.ApplyPerformanceOption(keyValuePair.Key + "[" + item.index + "]", item.value);
                        }
                    }
                    continue;
                }
                this.ApplyPerformanceOption(keyValuePair.Key, keyValuePair.Value);
            }
            var fullScreen = (bool)this.UserGraphicSettings["StretchFilling"];
            var f = Convert.ToDouble(this.UserGraphicSettings["Resolution"]);
            isFullscreen = fullScreen == false;
            MainWindow.SetClientSize((int)((Convert.ToDouble(this.DevicePhysicalPixelWidth) * f)), (int)((Convert.ToDouble(this.DevicePhysicalPixelHeight) * f)), this.isFullscreen);
        }

        public override void ApplyPerformanceOption(string setting, object value)
        {
            if (this.isConfigFileAvailable)
            {
                ConfigurationManager.Set(setting, value, false, "GraphicSettings file");
            }
        }

        public void SaveUserSettingsToFile()
        {
            PlayerPrefs.SetPreference("UserPerfomanceProfile", JsonConvert.SerializeObject(this.UserGraphicSettings));
            PlayerPrefs.SavePreferences();
            this.WriteDictionaryToFile("PerformanceProfile.json", this.UserExternalSettings);
        }

        public void ResetSettings()
        {
            if (this.UserGraphicSettings != null)
            {
                this.UserGraphicSettings.Clear();
            }
        }

        public void ApplyPerformanceProfileFromUserSetting()
        {
            var currentPerformanceProfile = new Dictionary<string, object>();
            currentPerformanceProfile["Global.ColorTemperature"] = this.UserGraphicSettings["ColorTemperature"];
            currentPerformanceProfile["Global.ColorBalance"] = this.UserGraphicSettings["ColorBalance"];
            currentPerformanceProfile["Global.Quality"] = this.UserGraphicSettings["Quality"];
            if (this.UserExternalSettings.ContainsKey(PlatformInfo.DeviceName))
            {
                var model = this.UserExternalSettings[PlatformInfo.DeviceName];
                var cPU = (string)this.UserGraphicSettings["CPUPerformanceProfile"];
                if (model.ContainsKey(cPU))
                {
                    currentPerformanceProfile[OSDetector.DetectBestMatchProfile(PlatformInfo.DeviceName, this.DeviceManufacturer, PlatformInfo.DeviceModel, "Android", out DeviceGPUName, out _, out _)] = model[cPU];
                }
                if (!(bool)this.UserGraphicSettings["HWAcceleration"])
                {
                    if (this.UserGraphicSettings["DisableGraphicsWriteMask"].ConvertTo<string>().Contains("1"))
                    {
                        currentPerformanceProfile["GraphicsWriteMask[0]"] = 1;
                    }
                    if (this.UserGraphicSettings["DisableGraphicsWriteMask"].ConvertTo<string>().Contains("2"))
                    {
                        currentPerformanceProfile["GraphicsWriteMask[1]"] = 2;
                    }
                }
            }
            currentPerformanceProfile["Global.HWAcceleration"] = this.UserGraphicSettings["HWAcceleration"];
            currentPerformanceProfile["Global.Resolution"] = this.UserGraphicSettings["Resolution"];
            currentPerformanceProfile["Global.WideScreenFraming"] = this.UserGraphicSettings["WideScreenFraming"];
            currentPerformanceProfile["Global.StretchFilling"] = this.UserGraphicSettings["StretchFilling"];
            this.ApplyPerformanceProfile(currentPerformanceProfile);
        }
    }
}
