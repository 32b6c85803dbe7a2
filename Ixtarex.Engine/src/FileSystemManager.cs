/*
 * Bridges the native engine's file system to managed code. The static constructor hands the engine
 * the OnFileOpened callback. Each open the engine reports becomes an OpenedFileInfo, which goes
 * into a lock-guarded list while listing is switched on and is passed to any FileOpened
 * subscribers. SearchPaths reads the engine's search path text, which ProcessGameFileName and
 * GetBinaryDataPath use to turn a bare game file name into a path on disk. GetFileConfig keeps one
 * lazily made FileConfig per full path in a concurrent dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Ixtarex.Templates;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#pragma warning disable IDE1006 // Naming rule violation: These words must begin with upper case characters

namespace Ixtarex.Engine
{
    [TemplateDontOverride(true)]
    public class FileSystemManager
    {
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void FileSystemManager_Setup_private(FileOpenedFunc fileOpened);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr FileSystemManager_GetSearchPaths_private();

        [MethodImpl(MethodImplOptions.NoInlining)]
        static FileSystemManager()
        {
            #region ASPECTS_ONLY
            // The delegate goes into a static field before native code gets it, because a delegate
            // handed out as a function pointer must stay referenced from managed code; otherwise
            // the garbage collector may free it while the engine still calls it.
            FileOpenedDelegate = OnFileOpened;
            Setup_private(FileOpenedDelegate);
            #endregion ASPECTS_ONLY
        }

        public delegate void FileOpenedFunc(string filepath, OpenMode openMode, long size);

        /// <summary>
        /// Null unless ListingOpenedFiles was set to true; the list object itself is the lock that
        /// both OnFileOpened and OpenedFiles take.
        /// </summary>
        static List<OpenedFileInfo> openedFiles;
        static Action<OpenedFileInfo> fileOpenedHandlers;

        protected static FileOpenedFunc FileOpenedDelegate;

        /// <summary>
        /// Runs on whichever thread the engine reports an open from; MonoPInvokeCallback lets
        /// Mono's ahead-of-time compiler emit a native entry point for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(FileOpenedFunc))]
        static private void OnFileOpened(string path, OpenMode openMode, long size)
        {
            #region ASPECTS_ONLY
            var info = new OpenedFileInfo(path, openMode, size);
            // The field is read once into a local so that turning listing off on another thread
            // between the null check and the Add cannot leave a null to lock on. A record may then
            // land in a list that was just dropped, and it is not seen.
            var list = openedFiles;
            if (list != null)
            {
                lock (list)
                {
                    list.Add(info);
                }
            }
            // Subscribers are called whether or not listing is on, after the record is stored and
            // outside the lock.
            fileOpenedHandlers?.Invoke(info);
            #endregion ASPECTS_ONLY
        }

        public enum OpenMode
        {
            Read,
            Write
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Setup_private(FileOpenedFunc fileOpened)
        {
            #region ASPECTS_ONLY
            FileSystemManager_Setup_private(fileOpened);
            #endregion ASPECTS_ONLY
        }

        public static IEnumerable<string> SearchPaths
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                #region ASPECTS_ONLY
                // The engine answers one text, one path a line.
                string paths = Marshal.PtrToStringAnsi(FileSystemManager_GetSearchPaths_private());
                // Marshal.PtrToStringAnsi returns null for a zero pointer, so no text and empty
                // text both give no paths. The text is only copied; the pointer is not freed here.
                if (string.IsNullOrEmpty(paths))
                    yield break;
                // Paths come out in the engine's order. A trailing newline leaves a last empty
                // entry, which Path.Combine treats as no folder. As an iterator, this makes the
                // native call at the first MoveNext of each enumeration, not when the property is
                // read.
                foreach (string path in paths.Split('\n'))
                    yield return path;
                #endregion ASPECTS_ONLY
            }
        }
        
        /// <summary>
        /// A game file name as found in a data file: resolved against the first search path that
        /// holds it, else left as it is.
        /// </summary>
        public static string ProcessGameFileName(string fileName)
        {
            // The first hit wins: with search paths /data then /mods and x.png only in /mods, the
            // result is /mods/x.png.
            foreach (string searchPath in SearchPaths)
            {
                // Path.Combine returns fileName unchanged when it is rooted, so an absolute name
                // is just checked for existence on each pass.
                string path = System.IO.Path.Combine(searchPath, fileName);
                if (System.IO.File.Exists(path))
                {
                    return path;
                }
            }
            // Found nowhere: the name comes back untouched, so a caller that needs a real file
            // must check it, as GetBinaryDataPath does.
            return fileName;
        }

        public struct OpenedFileInfo
        {
            readonly string path;
            readonly OpenMode openMode;
            readonly long size;
            public string Path
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    #region ASPECTS_ONLY
                    return path;
                    #endregion ASPECTS_ONLY
                }
            }
            public OpenMode OpenMode
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    #region ASPECTS_ONLY
                    return openMode;
                    #endregion ASPECTS_ONLY
                }
            }
            public long Size
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    #region ASPECTS_ONLY
                    return size;
                    #endregion ASPECTS_ONLY
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public OpenedFileInfo(string p, OpenMode m, long s)
            {
                #region ASPECTS_ONLY
                path = p;
                openMode = m;
                size = s;
                #endregion ASPECTS_ONLY
            }
        }

        public static IEnumerable<OpenedFileInfo> OpenedFiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                #region ASPECTS_ONLY
                var list = openedFiles;
                if (list == null)
                    yield break;
                // Copying to an array under the lock lets the caller enumerate without holding it,
                // and opens reported meanwhile do not disturb the loop; with listing off, the
                // sequence is empty rather than null.
                OpenedFileInfo[] files;
                lock (list)
                {
                    files = list.ToArray();
                }
                foreach (var file in files)
                    yield return file;
                #endregion ASPECTS_ONLY
            }
        }

        /// <summary>
        /// Write-only switch. True starts a fresh empty list, discarding earlier records even if
        /// listing was already on; false drops the list, so OnFileOpened stops storing.
        /// </summary>
        public static bool ListingOpenedFiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                #region ASPECTS_ONLY
                // Opened files are kept only while listing.
                openedFiles = value ? new List<OpenedFileInfo>() : null;
                #endregion ASPECTS_ONLY
            }
        }

        /// <summary>
        /// Backed by a static delegate, so handlers stay until removed and are called from the
        /// native callback's thread.
        /// </summary>
        public static event Action<OpenedFileInfo> FileOpened
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                #region ASPECTS_ONLY
                fileOpenedHandlers += value;
                #endregion ASPECTS_ONLY
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                #region ASPECTS_ONLY
                fileOpenedHandlers -= value;
                #endregion ASPECTS_ONLY
            }
        }

        /// <summary>
        /// How a game file goes into the game's data: the binary data file that holds it (none: it
        /// ships as it is) and the files it refers to, by their names there.
        /// </summary>
        public class FileConfig
        {
            /// <summary>
            /// Both properties start null on a new FileConfig; GetFileConfig fills in neither.
            /// </summary>
            public string DataFileName { get; set; }
            public List<string> RefTo { get; set; }
        }

        /// <summary>
        /// Keys are Path.GetFullPath results compared ordinally and case-sensitively. Nothing in
        /// this class removes an entry, though GetFileConfig returns null once the file is gone.
        /// </summary>
        static readonly System.Collections.Concurrent.ConcurrentDictionary<string, FileConfig> fileConfigs = new System.Collections.Concurrent.ConcurrentDictionary<string, FileConfig>();

        /// <summary>
        /// The configuration of a game file, by its full path: made when first asked for; null for a
        /// file that does not exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileConfig GetFileConfig(string filename)
        {
            // Existence is checked on the name as given, relative to the current directory, not
            // through the search paths.
            if (string.IsNullOrEmpty(filename) || !System.IO.File.Exists(filename))
                return null;
            // Under a race GetOrAdd may run the factory more than once, but only one FileConfig is
            // stored and every caller gets that same instance, so edits to it are shared.
            return fileConfigs.GetOrAdd(System.IO.Path.GetFullPath(filename), name => new FileConfig());
        }

        /// <summary>
        /// The folder of a binary data file, found as a game file name is, ending in a separator; the
        /// names of the files it holds are taken from there. Empty when there is no such file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBinaryDataPath(string dataFileName)
        {
            if (string.IsNullOrEmpty(dataFileName))
                return string.Empty;
            // If no search path holds the file, the unchanged name is next tested against the
            // current directory.
            string path = ProcessGameFileName(dataFileName);
            if (!System.IO.File.Exists(path))
                return string.Empty;
            // Example: pack.bin found as /game/data/pack.bin gives /game/data from
            // GetDirectoryName, and appending the separator gives /game/data/.
            return System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)) + System.IO.Path.DirectorySeparatorChar;
        }
    }
}
