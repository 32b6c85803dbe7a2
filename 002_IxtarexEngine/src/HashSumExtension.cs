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
        }
    }

}
