using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game.Util
{
    public class ApplicationRole
    {
        /// <summary>
        /// Get-only auto properties can be assigned only in the constructor, the same as the
        /// readonly fields below.
        /// </summary>
        public bool IsServerOrClientOffline 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]get;
		}

        public bool IsServerOrClientMultiplayer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]get;
		}
      
      	/// <summary>
      	/// These are fixed once the constructor returns.
      	/// </summary>
      	public readonly bool IsMultiplayerServer;
		public readonly bool IsClientMultiplayer;
		public readonly bool IsClientOffline;
		public readonly bool IsSimulateMultiplayer;
		/// <summary>
		/// The match server running headless on Linux (the dedicated server).
		/// </summary>
		public readonly bool IsHeadlessLinuxServer;
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApplicationRole(World world)
		{
			// The world's network side: a server component makes the match server, a client
			// component alone a client of a match; with neither the game runs offline.
			IsMultiplayerServer = world != null && world.Server != null;
            IsClientMultiplayer = world != null && world.Server == null && world.Client != null;
            IsClientOffline = !IsMultiplayerServer && !IsClientMultiplayer;
            IsSimulateMultiplayer = false;
            IsHeadlessLinuxServer = IsMultiplayerServer && world.Headless && System.OperatingSystem.IsLinux();
            IsServerOrClientOffline = IsMultiplayerServer || IsClientOffline;
            IsServerOrClientMultiplayer = IsMultiplayerServer || IsClientMultiplayer;
			return;
		}
	}
}
