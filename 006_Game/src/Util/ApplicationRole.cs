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
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApplicationRole(World world)
		{
			// The values set here describe an offline run. Every role flag is false,
			// IsServerOrClientOffline is true and IsServerOrClientMultiplayer is false.
			IsMultiplayerServer = false;
            IsClientMultiplayer = false;
            IsClientOffline = false;
            IsSimulateMultiplayer = false;
            IsServerOrClientOffline = true;
            IsServerOrClientMultiplayer = false;
			return;
		}
	}
}
