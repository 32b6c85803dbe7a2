namespace Ixtarex.Engine {
  using System.Runtime.CompilerServices;

  /// <summary>
  /// Client Game Version Is Greater Than Server Game Version Exception.
  /// </summary>
  public class ClientGameVersionIsGreaterThanServerGameVersionException : System.Exception {
    /// <summary>
    /// Both versions are kept so a handler can report exactly which pair conflicted.
    /// </summary>
    private GameVersion clientVersion, serverVersion;
    /// <summary>
    /// Gets the client version
    /// </summary>
    public GameVersion ClientVersion {
      get { return this.clientVersion; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set {
        this.clientVersion = value;
      }
    }

    /// <summary>
    /// Gets the server version
    /// </summary>
    public GameVersion ServerVersion {
      get { return this.serverVersion; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set {
        this.serverVersion = value;
      }
    }

    /// <summary>
    /// The inner exception is optional and defaults to null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ClientGameVersionIsGreaterThanServerGameVersionException(string message, GameVersion clientVersion, GameVersion serverVersion, System.Exception innerException = null)
      : base(message, innerException) {
      this.ClientVersion = clientVersion;
      this.ServerVersion = serverVersion;
    }
  }
}
