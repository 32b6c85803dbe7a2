using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Class for registering extension methods that compute the hashsum of different types of objects
    /// </summary>
    public static class HashSumExtension
    {
        /// <summary>
        /// Registers all the extension methods
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterAll()
        {
            // The hash is just the version. Two states with equal versions hash alike, so the
            // version must change on every edit for the hash to notice.
            HashSummable.RegisterHashSum<SceneState>(state =>
            {
                return state.version;
            });
        }
    }

}
