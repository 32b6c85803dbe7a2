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

        static readonly System.Collections.Generic.HashSet<string> files = new System.Collections.Generic.HashSet<string>();

        /// <summary>
        /// Where the downloadable files are fetched from: a URL their paths are appended to.
        /// </summary>
        public static void SetAssetsAddress(string address)
        {
            Ixtarex.Util.FileRequestHandler.RemoteRoot = address;
        }

        public static string AssetsAddress
        {
            get { return Ixtarex.Util.FileRequestHandler.RemoteRoot; }
        }

        /// <summary>
        /// Told whether each file could be had; a file that could not is logged.
        /// </summary>
        public static readonly Action<string, bool> GenericHandlerDelegate = (path, found) =>
        {
            if (!found)
                Ixtarex.Log.Warning("DLC: " + path + " could not be downloaded");
        };

        /// <summary>
        /// True when the file is there, or once the download function got it.
        /// </summary>
        public static bool EnsureFileExists(string path, DownloadFunction download, Action<string, bool> handler = null)
        {
            bool found = System.IO.File.Exists(path) || download(path);
            handler?.Invoke(path, found);
            return found;
        }

        /// <summary>
        /// Fetches the server's version of a file list, whatever the local one holds.
        /// </summary>
        public static bool CheckRemoteVersion(string path, string url, DownloadFunction download)
        {
            return download(path);
        }

        /// <summary>
        /// A downloaded file joins the files the game reads.
        /// </summary>
        public static void AddFile(string path)
        {
            lock (files)
                files.Add(path);
        }

        /// <summary>
        /// Whether the file was downloaded and added.
        /// </summary>
        public static bool HasFile(string path)
        {
            lock (files)
                return files.Contains(path);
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
