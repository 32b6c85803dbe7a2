using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One row of a performance table: the profile a device falls in when it has at least these
    /// CPU cores, CPU frequency and memory.
    /// </summary>
    public class PerformanceTier
    {
        public string Profile { get; set; }

        public int MinCPUCount { get; set; }

        public uint MinCPUFrequency { get; set; }

        public int MinMemoryMB { get; set; }
    }

    /// <summary>
    /// The device's match against the known device profiles and the performance tables. The
    /// project reports no chipset, GPU benchmark or performance class of a device, so the tables
    /// are set from the data; with none set, nothing matches (null).
    /// </summary>
    public static class OSDetector
    {
        /// <summary>
        /// Known device profiles by name, each with the device, manufacturer, model and OS it
        /// matches ("" or null matches any) and its CPU, GPU and GPU name.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> DeviceProfiles { get; set; } = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Performance tables, lowest tier first: by CPU, by GPU name, by memory and CPU (the
        /// device profile), by CPU and memory (the performance defaults' section).
        /// </summary>
        public static List<PerformanceTier> CPUTiers { get; set; } = new List<PerformanceTier>();

        public static Dictionary<string, string> GPUProfiles { get; set; } = new Dictionary<string, string>();

        public static List<PerformanceTier> DeviceTiers { get; set; } = new List<PerformanceTier>();

        public static List<PerformanceTier> CPUAndRAMTiers { get; set; } = new List<PerformanceTier>();

        /// <summary>
        /// The name of the first known device profile that the device matches, with its GPU
        /// name, CPU and GPU; null when none does.
        /// </summary>
        public static string DetectBestMatchProfile(string device, string manufacturer, string model, string os, out string gpuName, out string cpu, out string gpu)
        {
            foreach (var profile in DeviceProfiles)
            {
                if (Matches(profile.Value, "Device", device) && Matches(profile.Value, "Manufacturer", manufacturer) && Matches(profile.Value, "Model", model) && Matches(profile.Value, "OS", os))
                {
                    profile.Value.TryGetValue("GPUName", out gpuName);
                    profile.Value.TryGetValue("CPU", out cpu);
                    profile.Value.TryGetValue("GPU", out gpu);
                    return profile.Key;
                }
            }
            gpuName = cpu = gpu = null;
            return null;
        }

        /// <summary>
        /// The chipset id of a device profile (ChipsetConfigurationFactory's map); null when unknown.
        /// </summary>
        public static string GetChipsetIdByDeviceInfo(string profile)
        {
            string chipsetId = null;
            if (profile != null)
            {
                ChipsetConfigurationFactory.Instance.ChipsetIDMap.TryGetValue(profile, out chipsetId);
            }
            return chipsetId;
        }

        /// <summary>
        /// The GPU benchmark score of a chipset (ChipsetConfigurationFactory's chip configurations); 0 when unknown.
        /// </summary>
        public static int GetGPUBenchmarkByChipsetIdandBrand(string chipsetId)
        {
            int score = 0;
            if (chipsetId != null)
            {
                ChipsetConfigurationFactory.Instance.CustomChipConfigs.TryGetValue(chipsetId, out score);
            }
            return score;
        }

        public static string GetPerformanceProfileFromCPU(int cpuCount, uint cpuFrequency)
        {
            return FindTier(CPUTiers, cpuCount, cpuFrequency, 0);
        }

        public static string GetPerformanceProfileFromGPU(string gpuName)
        {
            string profile = null;
            if (gpuName != null)
            {
                GPUProfiles.TryGetValue(gpuName, out profile);
            }
            return profile;
        }

        public static string GetDeviceProfile(int memoryMB, int cpuCount)
        {
            return FindTier(DeviceTiers, cpuCount, 0, memoryMB);
        }

        public static string GetPerformanceProfileFromCPUAndRAM(int cpuCount, uint cpuFrequency, int memoryMB)
        {
            return FindTier(CPUAndRAMTiers, cpuCount, cpuFrequency, memoryMB);
        }

        static bool Matches(Dictionary<string, string> profile, string key, string value)
        {
            string expected;
            return !profile.TryGetValue(key, out expected) || string.IsNullOrEmpty(expected) || string.Equals(expected, value, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The profile of the highest tier whose minimums the device meets; null when none.
        /// </summary>
        static string FindTier(List<PerformanceTier> tiers, int cpuCount, uint cpuFrequency, int memoryMB)
        {
            string profile = null;
            foreach (var tier in tiers)
            {
                if (cpuCount >= tier.MinCPUCount && cpuFrequency >= tier.MinCPUFrequency && memoryMB >= tier.MinMemoryMB)
                {
                    profile = tier.Profile;
                }
            }
            return profile;
        }
    }
}
