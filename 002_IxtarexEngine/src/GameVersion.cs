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
      private set {}
    }

    /// <summary>
    /// Gets the major version.
    /// E.g. 3
    /// </summary>
    public int MajorVersion {
      get { return this.majorVersion; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set {}
    }

    /// <summary>
    /// Gets the minor version.
    /// E.g. 0
    /// </summary>
    public int MinorVersion {
      get { return this.minorVersion; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set {}
    }

    /// <summary>
    /// Gets the hotfix.
    /// E.g. 28
    /// </summary>
    public int Hotfix {
      get { return this.hotfix; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set {}
    }

    /// <summary>
    /// Gets the trailing letters.
    /// E.g. LA_2338_FW or nothing
    /// </summary>
    public string TrailingLetters {
      get { return this.trailingLetters; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set {}
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GameVersion(string verison) {
      // Parsing runs once, in the constructor; every property then reads the fields it fills.
      this.Parse(verison);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Parse(string version) {}
  }
}
