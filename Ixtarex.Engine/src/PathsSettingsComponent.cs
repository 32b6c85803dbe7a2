/*
 * Holds file and folder paths for several tools and engine subsystems, and tags each one with a
 * key path in an exported JSON settings file. Static read-only properties fetch config file
 * locations from native code on every read. Instance properties are write-only and fill private
 * backing fields, and each property's ExportSettingsAttribute names the target file and key path.
 * The instance also wraps a native handle: InitSelf stores it, and Dispose runs the Disposing
 * handlers before CloseHandle destroys the handle and clears it.
 */
namespace Ixtarex.Engine {
[ComponentAttribute("Settings/PathsSettingsComponent",true)]
[KeepInHeadlessModeAttribute(true)]
public class PathsSettingsComponent : AbstractSettingsComponent
, System.IDisposable
, INativeReference
, Ixtarex.Aspects. IFastAccess {
  /// <summary>
  /// Each setter below writes only its own backing field, so a value assigned through one property
  /// never changes another.
  /// </summary>
  private string glitchProjectRootPath;
  private string glitchEffectLibDirPath;
  private string glitchShaderLibDirPath;
  private string talrolinMakePackDirPath;
  private string talrolinMakeOutputDirPath;
  /// <summary>
  /// There is one output folder per target platform, and each is exported under its own platform
  /// context key in front of the shared key.
  /// </summary>
  private string talrolinMakeOutputDirPathIos;
  private string talrolinMakeOutputDirPathLinux;
  private string talrolinMakeOutputDirPathAndroid;
  private string talrolinMakeOutputDirPathWin;
  private string talrolinMakeOutputDirPathWp8;
  private string talrolinMakeLocalCacheDirPath;
  private string talrolinMakeRemoteCacheDirPath;
  /// <summary>
  /// The setter stores the caller's list instance, not a copy, so later changes the caller makes to
  /// that list are seen through this field.
  /// </summary>
  private System.Collections.Generic.List<string> talrolinMakeXtraImportFilesPaths;
  private string glotEnumsJsonFile;
  private string glotEventsJsonFile;
  private string iapFakeBillingFilename;
  private string crmDefaultFilename;
  private string socialConfigFolder;
  private string audioSetupFilename;
  /// <summary>
  /// As with the other collections, this field keeps the list reference passed to
  /// AudioSoundPackFilenames.
  /// </summary>
  private System.Collections.Generic.List<string> audioSoundPackFilenames;
  private string localizationDefaultFolder;
  private string localizationFileName;
  private string creditsFilename;
  private string fontDefaultFilename;
  private string fontDataFolder;
  /// <summary>
  /// The dictionary given to FontFilenames is kept as is, so entries the caller adds or removes
  /// afterwards show up here too.
  /// </summary>
  private System.Collections.Generic.Dictionary<string, string> fontFilenames;
  [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
  private System.IntPtr self;
  /// <summary>
  /// Multicast delegate built by the Disposing event's add and remove accessors; it is null when no
  /// handler is attached.
  /// </summary>
  private System.Action disposingHandlers;
  /// <summary>
  /// Set by InitSelf. When false, closing the handle only forgets the pointer and does not call the
  /// native destructor.
  /// </summary>
  private bool autoDestroy;
  /// <summary>
  /// Set only at the end of a completed Dispose2 pass; once true, further Dispose calls return at
  /// once.
  /// </summary>
  private bool disposed;
  private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

  /// <summary>
  /// All native entry points use the Cdecl convention and the "__Internal" library name. The
  /// destructor takes the pointer held in self, and the getters take no arguments and return a
  /// pointer to ANSI text.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "PathsSettingsComponent_Destruct", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
  private static extern void PathsSettingsComponent_Destruct(System.IntPtr self);
  [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "PathsSettingsComponent_GetGlueFilePath_private", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
  private static extern System.IntPtr PathsSettingsComponent_GetGlueFilePath_private();
  [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "PathsSettingsComponent_GetTalrolinMakeConfigFilePath_private", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
  private static extern System.IntPtr PathsSettingsComponent_GetTalrolinMakeConfigFilePath_private();
  [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "PathsSettingsComponent_GetGlitchConfigFilePath_private", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
  private static extern System.IntPtr PathsSettingsComponent_GetGlitchConfigFilePath_private();
  [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "PathsSettingsComponent_GetEngineConfigFilePath_private", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
  private static extern System.IntPtr PathsSettingsComponent_GetEngineConfigFilePath_private();

  /// <summary>
  /// Every read calls into native code and copies the ANSI text into a new managed string, so
  /// nothing is cached; a zero pointer yields null.
  /// </summary>
  [System.ComponentModel.Category("Settings files")]
  [System.ComponentModel.Browsable(true)]
  [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
  public static string GlueFilePath {
    get { return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PathsSettingsComponent_GetGlueFilePath_private()); }
  }
  /// <summary>
  /// Uses the same native read-and-copy pattern as GlueFilePath, for the TalrolinMake config
  /// location.
  /// </summary>
  [System.ComponentModel.Category("Settings files")]
  [System.ComponentModel.Browsable(true)]
  [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
  public static string TalrolinMakeConfigFilePath {
    get { return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PathsSettingsComponent_GetTalrolinMakeConfigFilePath_private()); }
  }
  [System.ComponentModel.Category("Settings files")]
  [System.ComponentModel.Browsable(true)]
  [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
  public static string GlitchConfigFilePath {
    get { return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PathsSettingsComponent_GetGlitchConfigFilePath_private()); }
  }
  [System.ComponentModel.Category("Settings files")]
  [System.ComponentModel.Browsable(true)]
  [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
  public static string EngineConfigFilePath {
    get { return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PathsSettingsComponent_GetEngineConfigFilePath_private()); }
  }

  /// <summary>
  /// Write-only like every instance setting below: the setter assigns the backing field and no
  /// getter is declared. The attribute tags it for the GlitchConfig JSON file under the single key
  /// "glitch.project.root.path".
  /// </summary>
  [System.ComponentModel.Category("Glitch")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlitchConfig, new string[] { "glitch.project.root.path" })]
  public string GlitchProjectRootPath {
    set { glitchProjectRootPath = value; }
  }
  [System.ComponentModel.Category("Glitch")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlitchConfig, new string[] { "glitch.effect.library.path" })]
  public string GlitchEffectLibDirPath {
    set { glitchEffectLibDirPath = value; }
  }
  [System.ComponentModel.Category("Glitch")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlitchConfig, new string[] { "glitch.shader.library.path" })]
  public string GlitchShaderLibDirPath {
    set { glitchShaderLibDirPath = value; }
  }
  /// <summary>
  /// Keys in the TalrolinMake group are single dotted names, except the per-platform outputs, which
  /// put a context key first.
  /// </summary>
  [System.ComponentModel.Category("TalrolinMake-Pack")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "talrolin_make.packDir" })]
  public string TalrolinMakePackDirPath {
    set { talrolinMakePackDirPath = value; }
  }
  [System.ComponentModel.Category("TalrolinMake-Output")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "talrolin_make.packDir" })]
  public string TalrolinMakeOutputDirPath {
    set { talrolinMakeOutputDirPath = value; }
  }
  /// <summary>
  /// Per-platform output paths use two keys: the platform context first, then packDir. For example,
  /// "xtra.context.ios" followed by "talrolin_make.packDir" nests the iOS value under its own
  /// context.
  /// </summary>
  [System.ComponentModel.Category("TalrolinMake-Output")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "xtra.context.ios", "talrolin_make.packDir" })]
  public string TalrolinMakeOutputDirPath_ios {
    set { talrolinMakeOutputDirPathIos = value; }
  }
  [System.ComponentModel.Category("TalrolinMake-Output")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "xtra.context.linux", "talrolin_make.packDir" })]
  public string TalrolinMakeOutputDirPath_linux {
    set { talrolinMakeOutputDirPathLinux = value; }
  }
  [System.ComponentModel.Category("TalrolinMake-Output")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "xtra.context.android", "talrolin_make.packDir" })]
  public string TalrolinMakeOutputDirPath_android {
    set { talrolinMakeOutputDirPathAndroid = value; }
  }
  [System.ComponentModel.Category("TalrolinMake-Output")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "xtra.context.win", "talrolin_make.packDir" })]
  public string TalrolinMakeOutputDirPath_win {
    set { talrolinMakeOutputDirPathWin = value; }
  }
  [System.ComponentModel.Category("TalrolinMake-Output")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "xtra.context.wp8", "talrolin_make.packDir" })]
  public string TalrolinMakeOutputDirPath_wp8 {
    set { talrolinMakeOutputDirPathWp8 = value; }
  }
  /// <summary>
  /// The local and remote cache folders are tagged with separate single keys in the same
  /// TalrolinMake config.
  /// </summary>
  [System.ComponentModel.Category("TalrolinMake-Cache")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "talrolin_make.localCache" })]
  public string TalrolinMakeLocalCacheDirPath {
    set { talrolinMakeLocalCacheDirPath = value; }
  }
  [System.ComponentModel.Category("TalrolinMake-Cache")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "talrolin_make.remoteCache" })]
  public string TalrolinMakeRemoteCacheDirPath {
    set { talrolinMakeRemoteCacheDirPath = value; }
  }
  /// <summary>
  /// The whole list is tagged with the single key "xtra.import" in the TalrolinMake config.
  /// </summary>
  [System.ComponentModel.Category("TalrolinMake-Xtra")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "xtra.import" })]
  public System.Collections.Generic.List<string> TalrolinMakeXtraImportFilesPaths {
    set { talrolinMakeXtraImportFilesPaths = value; }
  }
  /// <summary>
  /// Glue settings use a two-entry key path, with the section first and the setting name second.
  /// Here the section "glot" holds both the enums and the events JSON file names.
  /// </summary>
  [System.ComponentModel.Category("Glot")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "glot", "enumsJsonFile" })]
  public string GlotEnumsJsonFile {
    set { glotEnumsJsonFile = value; }
  }
  [System.ComponentModel.Category("Glot")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "glot", "eventsJsonFile" })]
  public string GlotEventsJsonFile {
    set { glotEventsJsonFile = value; }
  }
  /// <summary>
  /// IAP, CRM and social each get one Glue entry, under the sections "iap", "crm" and "social".
  /// </summary>
  [System.ComponentModel.Category("IAP")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "iap", "fakeBillingFilename" })]
  public string IapFakeBillingFilename {
    set { iapFakeBillingFilename = value; }
  }
  [System.ComponentModel.Category("CRM")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "crm", "defaultFilename" })]
  public string CrmDefaultFilename {
    set { crmDefaultFilename = value; }
  }
  [System.ComponentModel.Category("Social")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "social", "configFolder" })]
  public string SocialConfigFolder {
    set { socialConfigFolder = value; }
  }
  /// <summary>
  /// Both audio settings share the "audio" section, and the sound-pack list is tagged as one value
  /// under "soundPackFilenames".
  /// </summary>
  [System.ComponentModel.Category("Audio")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "audio", "setupFilename" })]
  public string AudioSetupFilename {
    set { audioSetupFilename = value; }
  }
  [System.ComponentModel.Category("Audio")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "audio", "soundPackFilenames" })]
  public System.Collections.Generic.List<string> AudioSoundPackFilenames {
    set { audioSoundPackFilenames = value; }
  }
  /// <summary>
  /// The exported name is "dataFolder", not a name matching the property. The key is a string
  /// literal, so renaming the property leaves the exported key unchanged.
  /// </summary>
  [System.ComponentModel.Category("Localization")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "localization", "dataFolder" })]
  public string LocalizationDefaultFolder {
    set { localizationDefaultFolder = value; }
  }
  [System.ComponentModel.Category("Localization")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "localization", "fileName" })]
  public string LocalizationFileName {
    set { localizationFileName = value; }
  }
  [System.ComponentModel.Category("Credits")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "credits", "fileName" })]
  public string CreditsFilename {
    set { creditsFilename = value; }
  }
  /// <summary>
  /// The font settings share the "font" section. FontDataFolder and LocalizationDefaultFolder both
  /// use the setting name "dataFolder" in different sections, so only the section entry tells them
  /// apart.
  /// </summary>
  [System.ComponentModel.Category("Fonts")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "font", "defaultFilename" })]
  public string FontDefaultFilename {
    set { fontDefaultFilename = value; }
  }
  [System.ComponentModel.Category("Fonts")]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "font", "dataFolder" })]
  public string FontDataFolder {
    set { fontDataFolder = value; }
  }
  /// <summary>
  /// Browsable(false) hides this dictionary from property-grid editing, while its export tag under
  /// "font" and "filenames" stays in place.
  /// </summary>
  [System.ComponentModel.Category("Fonts")]
  [System.ComponentModel.Browsable(false)]
  [AbstractSettingsComponent.ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "font", "filenames" })]
  public System.Collections.Generic.Dictionary<string, string> FontFilenames {
    set { fontFilenames = value; }
  }

  /// <summary>
  /// It can only be reached through the INativeReference interface, so callers must cast to it;
  /// after Dispose it reads IntPtr.Zero.
  /// </summary>
  [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
  System.IntPtr INativeReference.Self {
    get { return self; }
  }
  /// <summary>
  /// Because the event is protected, only this class and its subclasses can attach. Handlers run
  /// from Dispose2 before the handle is closed, and only when disposing is true.
  /// </summary>
  protected event System.Action Disposing {
    add { disposingHandlers += value; }
    remove { disposingHandlers -= value; }
  }
  /// <summary>
  /// Stores the native pointer and whether CloseHandle should destroy it, with destruction on by
  /// default. A second call replaces the pointer without destructing the earlier one.
  /// </summary>
  protected void InitSelf(System.IntPtr _self, bool autoDestroy = true) {
    self = _self;
    this.autoDestroy = autoDestroy;
  }
  /// <summary>
  /// Destructs the native object only when autoDestroy is set and a pointer is held, then zeroes
  /// self in every case. A repeated call therefore finds IntPtr.Zero and never destructs twice. For
  /// example, after InitSelf(p, false), CloseHandle just sets self to Zero and leaves p alive.
  /// </summary>
  private void CloseHandle() {
    if (autoDestroy && self != System.IntPtr.Zero) {
      PathsSettingsComponent_Destruct(self);
    }
    self = System.IntPtr.Zero;
  }
  /// <summary>
  /// The interface entry and the public Dispose both take the same Dispose2(true) path.
  /// </summary>
  void System.IDisposable.Dispose() {
    Dispose();
  }
  public void Dispose() {
    Dispose2(true);
  }
  /// <summary>
  /// The order matters: handlers run while self still holds the native pointer, then the handle is
  /// closed, then disposed is set. Passing false for disposing skips the handlers but still closes
  /// the handle. If a handler throws, CloseHandle is skipped and disposed stays false, so a later
  /// Dispose runs the whole sequence again.
  /// </summary>
  protected virtual void Dispose2(bool disposing) {
    if (disposed) {
      return;
    }
    if (disposing && disposingHandlers != null) {
      disposingHandlers();
    }
    CloseHandle();
    disposed = true;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) {
    // The switch has only a default branch, so every token falls through to the base SetFastValue.
    switch(token) {
    default: base.SetFastValue(token,level,value); break;
    }
  }
}
}
