namespace Ixtarex.Engine {
  using System;
	using System.Runtime.CompilerServices;

  /// <summary>
  /// Represents a game version comprised of a numeric part (divided in major, minor, hotfix components)
  /// and a trailing string (the complete string will be MajorVersion.MinorVersion.Hotfix_TrailingString)
  /// </summary>
  public partial class GameVersion: IComparable<GameVersion>, IComparable {
    /// <summary>
    /// Keeps the string exactly as given, alongside the parsed parts.
    /// </summary>
    private string fullVersion;

    /// <summary>
    /// The numeric parts are held separately so they can be compared as numbers rather than text.
    /// </summary>
    private int majorVersion, minorVersion, hotfix;

    /// <summary>
    /// May be empty when the version has no trailing part.
    /// </summary>
    private string trailingLetters;

    /// <summary>
    /// Gets the full version.
    /// E.g. 3.0.28_LA_2338_FW
    /// </summary>
    public string FullVersion {
      get { return this.fullVersion; }
      // The setters are private, so the parts can be set only from inside the class.
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set { this.fullVersion = value; }
    }

    /// <summary>
    /// Gets the major version.
    /// E.g. 3
    /// </summary>
    public int MajorVersion {
      get { return this.majorVersion; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set { this.majorVersion = value; }
    }

    /// <summary>
    /// Gets the minor version.
    /// E.g. 0
    /// </summary>
    public int MinorVersion {
      get { return this.minorVersion; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set { this.minorVersion = value; }
    }

    /// <summary>
    /// Gets the hotfix.
    /// E.g. 28
    /// </summary>
    public int Hotfix {
      get { return this.hotfix; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set { this.hotfix = value; }
    }

    /// <summary>
    /// Gets the trailing letters.
    /// E.g. LA_2338_FW or nothing
    /// </summary>
    public string TrailingLetters {
      get { return this.trailingLetters; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set { this.trailingLetters = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GameVersion(string version) {
      // Parsing runs once, in the constructor; every property then reads the fields it fills.
      this.Parse(version);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Parse(string version) {
      // "3.0.28_LA_2338_FW": the numbers before the first '_', the rest after it. A missing or
      // unreadable number counts as 0.
      this.FullVersion = version ?? string.Empty;
      int separator = this.FullVersion.IndexOf('_');
      string numbers = separator < 0 ? this.FullVersion : this.FullVersion.Substring(0, separator);
      this.TrailingLetters = separator < 0 ? string.Empty : this.FullVersion.Substring(separator + 1);
      string[] parts = numbers.Split('.');
      this.MajorVersion = Number(parts, 0);
      this.MinorVersion = Number(parts, 1);
      this.Hotfix = Number(parts, 2);
    }

    private static int Number(string[] parts, int index) {
      int value;
      return index < parts.Length && int.TryParse(parts[index], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    /// <summary>
    /// Orders by major, minor and hotfix; the trailing letters take no part.
    /// </summary>
    public int CompareTo(GameVersion other) {
      if (other == null)
        return 1;
      int result = this.MajorVersion.CompareTo(other.MajorVersion);
      if (result == 0)
        result = this.MinorVersion.CompareTo(other.MinorVersion);
      if (result == 0)
        result = this.Hotfix.CompareTo(other.Hotfix);
      return result;
    }

    public int CompareTo(object obj) {
      return this.CompareTo(obj as GameVersion);
    }

    public override string ToString() {
      return this.FullVersion;
    }
  }
}
