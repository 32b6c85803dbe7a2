using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Provide usefull functions related to terrain component
    /// </summary>
    public static class TerrainUtil
    {
        /// <summary>
        /// One shared System.Random. It is not thread-safe, so concurrent use needs a lock.
        /// </summary>
        private static Random random = new Random();
    }

}
