/*
 * Static entry point to the engine's native COLLADA database cache, where each public method
 * forwards its file name or flag to an exported native function of the running executable.
 * Databases are fetched and released by file name; release calls can be told to force removal from
 * the cache or clear all databases, and KeepInCache sets a native cache flag.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public class ColladaManager
    {
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ColladaManager_GetDatabase(string fileName, IntPtr factory);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ColladaManager_GetDatabase0(string fileName);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaManager_ReleaseDatabase(string fileName);
        /// <summary>
        /// U1 marshals the bool as one byte, matching a one-byte native bool instead of the default
        /// four-byte Win32 BOOL.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaManager_ReleaseDatabase0(string fileName, [MarshalAs(UnmanagedType.U1)] bool forceRemoveFromCache);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaManager_ReleaseAllDatabases();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaManager_ReleaseAllDatabases0([MarshalAs(UnmanagedType.U1)] bool clearAllDatabase);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaManager_KeepInCache([MarshalAs(UnmanagedType.U1)] bool keep);
        /// <summary>
        /// The bool result is likewise read back as a single byte.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ColladaManager_IsCacheActivated();

        /// <summary>
        /// The database of the file, read by the engine (kept in its cache until released); null
        /// when the engine cannot read it.
        /// </summary>
        public static ColladaDatabase GetDatabase(string fileName) {
            // Calls the export without a factory argument; a zero pointer means the engine gave no
            // database, so callers get null instead of a wrapper around IntPtr.Zero.
            IntPtr database = ColladaManager_GetDatabase0(fileName);
            return database != IntPtr.Zero ? new ColladaDatabase(database) : null;
        }

        public static void ReleaseDatabase(string fileName) {
            ColladaManager_ReleaseDatabase(fileName);
        }

        public static void ReleaseDatabase(string fileName, bool forceRemoveFromCache) {
            ColladaManager_ReleaseDatabase0(fileName, forceRemoveFromCache);
        }

        /// <summary>
        /// Takes no flag; the overload below passes clearAllDatabase to a separate export.
        /// </summary>
        public static void ReleaseAllDatabases() {
            ColladaManager_ReleaseAllDatabases();
        }

        public static void ReleaseAllDatabases(bool clearAllDatabase) {
            ColladaManager_ReleaseAllDatabases0(clearAllDatabase);
        }

        public static void KeepInCache(bool keep) {
            ColladaManager_KeepInCache(keep);
        }
    }
}
