/*
 * Abstract base for settings components, tagged with the "Settings/Abstract Settings" component
 * path and kept in headless mode. Subclasses such as PathsSettingsComponent mark their setting
 * properties with the nested ExportSettingsAttribute, which ties each one to an export file type,
 * a file id and a key path. Fast-access writes defined here pass straight through to the base
 * component.
 */
namespace Ixtarex.Engine {
[ComponentAttribute("Settings/Abstract Settings",true)]
[KeepInHeadlessModeAttribute(true)]
public abstract class AbstractSettingsComponent : Component
, Ixtarex.Aspects. IFastAccess {
  private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
  /// <summary>
  /// A key path is given either as one string or as a string array read in order.
  /// PathsSettingsComponent passes arrays such as a section name followed by a setting name, or a
  /// platform context followed by a key.
  /// </summary>
  protected class ExportSettingsAttribute : System.Attribute {
    private readonly ExporterSettingsComponent.FileType fileType;
    public ExporterSettingsComponent.FileType FileType {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get;
    }
    private readonly ExporterSettingsComponent.FileId fileId;
    public ExporterSettingsComponent.FileId FileId {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get;
    }
    private readonly System.Collections.Generic.IEnumerable<string> keys;
    public System.Collections.Generic.IEnumerable<string> Keys {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ExportSettingsAttribute(ExporterSettingsComponent.FileType fileType, ExporterSettingsComponent.FileId fileId, string[] keys) {
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ExportSettingsAttribute(ExporterSettingsComponent.FileType fileType, ExporterSettingsComponent.FileId fileId, string key) {
    }
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected AbstractSettingsComponent() {
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) {
    base.SetFastValue(token, level, value);
  }
}
}
