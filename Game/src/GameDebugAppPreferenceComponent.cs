/*
 * Declares a settings component that exposes debug and launch options as write-only properties.
 * Each property carries exactly two attributes. The ExportSettings attribute names a key in the
 * application ini property file. The AppPreferences attribute picks the editor control (text box,
 * slider, check box or combo box) and gives its default. In every case the ini key string is the
 * same as the property name, so renaming a property means editing both of its attribute strings as
 * well. A private field of the same type is declared for each of the 31 properties, in the same
 * order. A JToken sync method and a parameterless constructor complete the type.
 */
namespace Game
{
    using System.Runtime.CompilerServices;
    using Ixtarex.Engine;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The class-level attributes mark the type as a preferences class and register it as a
    /// component under the path "Util/Game Debug App Preference".
    /// </summary>
    [AppPreferencesClass(true)]
    [Component("Util/Game Debug App Preference", false)]
    public class  GameDebugAppPreferenceComponent : AbstractSettingsComponent
    {
        /// <summary>
        /// Field names do not always follow the property casing (lbNoExpirationCheck beside
        /// LB_NoExpirationCheck, mobaGameServerIP beside MOBAGameServerIP). The ini key comes from
        /// the attribute strings, not from these field names.
        /// </summary>
        private string clientIdVersion;
        private string silo;
        private string credential;
        private string deviceId;
        private string friendCode;
        private string gwMatchupClanName;
        private float serverTransactionDelay;
        private bool lbNoExpirationCheck;
        private bool skipTutorial;
        private bool enableCrashlogGeneration;
        private string overrideClientIdVersion;
        private string overrideDLCSlot;
        private string overrideSilo;
        private string overrideCredential;
        private string overridePassword;
        private bool resetProfile;
        private string tutorialVersion;
        private string mobaGameServerIP;
        private string mobaClientMode;
        private bool ignoreElo;
        private bool isDevBuild;
        private bool startTalrolinProfiler;
        private string clientMode;
        private string remoteIp;
        private string commandArguments;
        private int overwriteAge;
        private bool simulateChinaBuild;
        private bool simulateBigView;
        private bool isPTRU;
        private string ptruCredToImport;
        private int versionPTRU;

        /// <summary>
        /// Every property below follows this pattern: a set accessor with no get accessor, so a
        /// value can be assigned but never read back through the property, and an ExportSettings
        /// attribute whose third argument repeats the property name as the ini key.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "ClientIdVersion")]
        [AppPreferencesTextBoxProperty("ClientIdVersion", "ClientIdVersion", "")]
        public string ClientIdVersion
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "Silo")]
        [AppPreferencesTextBoxProperty("Silo", "Silo", "")]
        public string Silo
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "Credential")]
        [AppPreferencesTextBoxProperty("Credential", "Credential", "")]
        public string Credential
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "DeviceId")]
        [AppPreferencesTextBoxProperty("DeviceId", "DeviceId", "")]
        public string DeviceId
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "FriendCode")]
        [AppPreferencesTextBoxProperty("FriendCode", "FriendCode", "")]
        public string FriendCode
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "GWMatchupClanName")]
        [AppPreferencesTextBoxProperty("GWMatchupClanName", "GWMatchupClanName", "")]
        public string GWMatchupClanName
        {
            set { }
        }

        /// <summary>
        /// This is one of three sliders and the only float-typed one; OverwriteAge and VersionPTRU
        /// are int. Their numeric arguments are 0, 0, 5 here, 0, 0, 18 for OverwriteAge and 0, 0,
        /// 9999 for VersionPTRU.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "ServerTransactionDelay")]
        [AppPreferencesSliderProperty("ServerTransactionDelay", 0, 0, 5, "", "")]
        public float ServerTransactionDelay
        {
            set { }
        }

        /// <summary>
        /// Check box attributes repeat the name twice and then give a boolean default. Every check
        /// box in this class defaults to false except IgnoreElo.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "LB_NoExpirationCheck")]
        [AppPreferencesCheckBoxProperty("LB_NoExpirationCheck", "LB_NoExpirationCheck", false)]
        public bool LB_NoExpirationCheck
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "SkipTutorial")]
        [AppPreferencesCheckBoxProperty("SkipTutorial", "SkipTutorial", false)]
        public bool SkipTutorial
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "EnableCrashlogGeneration")]
        [AppPreferencesCheckBoxProperty("EnableCrashlogGeneration", "EnableCrashlogGeneration", false)]
        public bool EnableCrashlogGeneration
        {
            set { }
        }

        /// <summary>
        /// The Override* properties sit beside the plain ClientIdVersion, Silo and Credential
        /// properties as separate ini keys. Only OverrideSilo restricts its input to a fixed list.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "OverrideClientIdVersion")]
        [AppPreferencesTextBoxProperty("OverrideClientIdVersion", "OverrideClientIdVersion", "")]
        public string OverrideClientIdVersion
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "OverrideDLCSlot")]
        [AppPreferencesTextBoxProperty("OverrideDLCSlot", "OverrideDLCSlot", "")]
        public string OverrideDLCSlot
        {
            set { }
        }

        /// <summary>
        /// Combo boxes pass a string array and an object array. Here both hold the same four
        /// strings in the same order, so picking index 2 gives "hdc" from either array. The default
        /// "" is the first entry.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "OverrideSilo")]
        [AppPreferencesComboBoxProperty("OverrideSilo", "OverrideSilo", "", new string[] { "", "mdc", "hdc", "bdc" }, new object[] { "", "mdc", "hdc", "bdc" })]
        public string OverrideSilo
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "OverrideCredential")]
        [AppPreferencesTextBoxProperty("OverrideCredential", "OverrideCredential", "")]
        public string OverrideCredential
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "OverridePassword")]
        [AppPreferencesTextBoxProperty("OverridePassword", "OverridePassword", "")]
        public string OverridePassword
        {
            set { }
        }

        /// <summary>
        /// ResetProfile is stored like any other check box. Nothing in this class clears it after
        /// it is set.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "ResetProfile")]
        [AppPreferencesCheckBoxProperty("ResetProfile", "ResetProfile", false)]
        public bool ResetProfile
        {
            set { }
        }

        /// <summary>
        /// The list has eight entries: the empty string, then the letters A through G. The default
        /// is the empty first entry.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "TutorialVersion")]
        [AppPreferencesComboBoxProperty("TutorialVersion", "TutorialVersion", "", new string[] { "", "A", "B", "C", "D", "E", "F", "G" }, new object[] { "", "A", "B", "C", "D", "E", "F", "G" })]
        public string TutorialVersion
        {
            set { }
        }

        /// <summary>
        /// This is the only text box in the class with a non-empty default; every other text box
        /// starts as "".
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "MOBAGameServerIP")]
        [AppPreferencesTextBoxProperty("MOBAGameServerIP", "MOBAGameServerIP", "192.168.1.123")]
        public string MOBAGameServerIP
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "MOBAClientMode")]
        [AppPreferencesComboBoxProperty("MOBAClientMode", "MOBAClientMode", "", new string[] { "Remote", "Online" }, new object[] { "Remote", "Online" })]
        public string MOBAClientMode
        {
            set { }
        }

        /// <summary>
        /// This is the only check box in the class whose default is true.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "IgnoreElo")]
        [AppPreferencesCheckBoxProperty("IgnoreElo", "IgnoreElo", true)]
        public bool IgnoreElo
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "IsDevBuild")]
        [AppPreferencesCheckBoxProperty("IsDevBuild", "IsDevBuild", false)]
        public bool IsDevBuild
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "StartTalrolinProfiler")]
        [AppPreferencesCheckBoxProperty("StartTalrolinProfiler", "StartTalrolinProfiler", false)]
        public bool StartTalrolinProfiler
        {
            set { }
        }

        /// <summary>
        /// The default "Undefined" is itself the first of the four listed entries.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "ClientMode")]
        [AppPreferencesComboBoxProperty("ClientMode", "ClientMode", "Undefined", new string[] { "Undefined", "QuickLaunch", "Embedded", "Remote" }, new object[] { "Undefined", "QuickLaunch", "Embedded", "Remote" })]
        public string ClientMode
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "RemoteIp")]
        [AppPreferencesTextBoxProperty("RemoteIp", "RemoteIp", "")]
        public string RemoteIp
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "CommandArguments")]
        [AppPreferencesTextBoxProperty("CommandArguments", "CommandArguments", "")]
        public string CommandArguments
        {
            set { }
        }

        /// <summary>
        /// This is an int slider, so whole values are stored under the OverwriteAge key.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "OverwriteAge")]
        [AppPreferencesSliderProperty("OverwriteAge", 0, 0, 18, "", "")]
        public int OverwriteAge
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "SimulateChinaBuild")]
        [AppPreferencesCheckBoxProperty("SimulateChinaBuild", "SimulateChinaBuild", false)]
        public bool SimulateChinaBuild
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "SimulateBigView")]
        [AppPreferencesCheckBoxProperty("SimulateBigView", "SimulateBigView", false)]
        public bool SimulateBigView
        {
            set { }
        }

        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "IsPTRU")]
        [AppPreferencesCheckBoxProperty("IsPTRU", "IsPTRU", false)]
        public bool IsPTRU
        {
            set { }
        }

        /// <summary>
        /// This credential text box is one of three in the class, alongside Credential and
        /// OverrideCredential. Each is exported to the ini file under its own name.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "PTRUCredToImport")]
        [AppPreferencesTextBoxProperty("PTRUCredToImport", "PTRUCredToImport", "")]
        public string PTRUCredToImport
        {
            set { }
        }

        /// <summary>
        /// This is an int slider with the widest numeric arguments in the class, 0, 0 and 9999.
        /// </summary>
        [ExportSettings(ExporterSettingsComponent.FileType.PROPERTY, ExporterSettingsComponent.FileId._Application__ini, "VersionPTRU")]
        [AppPreferencesSliderProperty("VersionPTRU", 0, 0, 9999, "", "")]
        public int VersionPTRU
        {
            set { }
        }

        /// <summary>
        /// The method receives the whole JToken rather than separate values. NoInlining stops the
        /// JIT from merging this method into its callers, so it always runs as its own call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SyncFromJToken(JToken data) { }

        /// <summary>
        /// The constructor takes no parameters, so the component can be created with no arguments.
        /// Like the sync method, it is marked NoInlining.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameDebugAppPreferenceComponent() { }
    }
}
