namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Ixtarex.Templates;
    
    public class FileSystemDLC
    {
        /// <summary>
        /// The engine invokes this with a file path and gets the bool result back across the native
        /// boundary.
        /// </summary>
        public delegate bool DownloadFunction(System.String filePath);
        
        
        #region DllImports
        /// <summary>
        /// Native code keeps only a function pointer made from the delegate, and it is valid only
        /// while the delegate is reachable. The caller must hold its own reference for as long as
        /// the engine may call it.
        /// </summary>
        [DllImport("__Internal", EntryPoint="FileSystemDLC_SetDownloadFunction", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FileSystemDLC_SetDownloadFunction(DownloadFunction downloadFunction);
        
        [DllImport("__Internal", EntryPoint="FileSystemDLC_GetClientId", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr FileSystemDLC_GetClientId();
        
        #endregion
        
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDownloadFunction(DownloadFunction downloadFunction)
        {
            FileSystemDLC_SetDownloadFunction(downloadFunction);
        }
        
        #endregion
        
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileSystemDLC()
        {
        }
        #endregion
    }
}
