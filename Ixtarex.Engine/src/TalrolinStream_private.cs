/*
 * Binds managed code to the native TALROLIN stream through functions linked into the application.
 * Each instance owns one native handle, created by the constructor through the virtual
 * ConstructNative and InitSelf, and every instance member passes that handle to the matching
 * native entry point. Dispose runs the Disposing handlers once, then destroys the native object
 * when autoDestroy is set and clears the handle. Static members reach the engine's zip search
 * paths, existence checks, zip listings and save folder without needing a stream.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Managed binding of the native TALROLIN stream.
    /// </summary>
    internal class TalrolinStream_private : IDisposable, INativeReference
    {
        /// <summary>
        /// Static so the delegate handed to native code stays referenced; otherwise the garbage
        /// collector could collect it while the engine still holds its function pointer. All
        /// instances share it, so the last SetFileChangedFunction call wins.
        /// </summary>
        private static FileChangedFunction fileChangedFunction;

        /// <summary>
        /// Native object handle; IntPtr.Zero before InitSelf and after CloseHandle.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;
        /// <summary>
        /// Handlers added through the Disposing event, invoked once in Dispose2 before the handle
        /// is closed.
        /// </summary>
        private Action disposingHandlers;
        /// <summary>
        /// When false, the handle is not owned and CloseHandle clears it without calling Destruct.
        /// </summary>
        private bool autoDestroy;
        private bool disposed;

        #region Native

        /// <summary>
        /// "__Internal" binds to functions linked into the application binary itself rather than to
        /// a separate library, as Mono requires where dynamic loading is unavailable; every entry
        /// point here uses the C calling convention.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_Destruct", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TalrolinStream_private_Destruct(IntPtr self);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_Construct", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TalrolinStream_private_Construct(string relativePath, LocationType location, OpenMode mode);

        /// <summary>
        /// Native bools come back as one byte; without U1 the marshaler would read a four-byte
        /// Win32 BOOL.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_GetIsOpen", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TalrolinStream_private_GetIsOpen(IntPtr self);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_GetCanRead", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TalrolinStream_private_GetCanRead(IntPtr self);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_GetCanSeek", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TalrolinStream_private_GetCanSeek(IntPtr self);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_GetCanWrite", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TalrolinStream_private_GetCanWrite(IntPtr self);

        /// <summary>
        /// Length, position, seek offset and size are 32-bit ints on this side; TalrolinStream
        /// casts its long values to int before calling.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_GetLength", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TalrolinStream_private_GetLength(IntPtr self);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_GetPosition", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TalrolinStream_private_GetPosition(IntPtr self);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_SetPosition", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TalrolinStream_private_SetPosition(IntPtr self, int pos);

        /// <summary>
        /// Returns a pointer to a native ANSI string, which GetSavePath turns into a managed
        /// string.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_GetSavePath", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TalrolinStream_private_GetSavePath();

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_GetCachePath", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TalrolinStream_private_GetCachePath();

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_Flush", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TalrolinStream_private_Flush(IntPtr self);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_Seek", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TalrolinStream_private_Seek(IntPtr self, int pos, int seekOrigin);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_SetLength", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TalrolinStream_private_SetLength(IntPtr self, int length);

        /// <summary>
        /// Takes a raw pointer, so the caller must keep the memory pinned for the whole call, as
        /// TalrolinStream.Read does with a GCHandle.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_Read", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TalrolinStream_private_Read(IntPtr self, IntPtr buffer, int offset, int count);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_Write", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TalrolinStream_private_Write(IntPtr self, IntPtr buffer, int offset, int count);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_Write0", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TalrolinStream_private_Write0(IntPtr self, string text);

        /// <summary>
        /// The returned pointer is discarded by AddZipSearchPath below.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_AddZipSearchPath", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TalrolinStream_private_AddZipSearchPath(string relativePath, LocationType location);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_RemoveZipSearchPath", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TalrolinStream_private_RemoveZipSearchPath(string relativePath, LocationType location);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_PushZipSearchPathFront", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TalrolinStream_private_PushZipSearchPathFront(string relativePath);

        /// <summary>
        /// Returns one newline-separated ANSI string that ListZipDir splits.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_ListZipDir", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TalrolinStream_private_ListZipDir(string relativePath, [MarshalAs(UnmanagedType.U1)] bool isRecursive);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_Exists", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TalrolinStream_private_Exists(string path);

        /// <summary>
        /// The delegate is marshaled to a function pointer that native code calls when a file
        /// changes.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_SetFileChangedFunction", CallingConvention = CallingConvention.Cdecl)]
        private static extern void TalrolinStream_private_SetFileChangedFunction(IntPtr self, FileChangedFunction function);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_ListDirAutoMake", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TalrolinStream_private_ListDirAutoMake(string path, string pattern);

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_GetFreeDiskSpace", CallingConvention = CallingConvention.Cdecl)]
        private static extern int TalrolinStream_private_GetFreeDiskSpace();

        [DllImport("__Internal", EntryPoint = "TalrolinStream_private_GetInternalStreamHandle", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TalrolinStream_private_GetInternalStreamHandle(IntPtr self);

        #endregion Native

        #region Constructors

        /// <summary>
        /// ConstructNative is virtual, so a subclass override runs here before the subclass's own
        /// constructor body.
        /// </summary>
        public TalrolinStream_private(string relativePath, LocationType location, OpenMode mode)
        {
            ConstructNative(relativePath, location, mode);
        }

        #endregion Constructors

        #region Native reference

        /// <summary>
        /// Explicit implementation: the handle is visible only through an INativeReference
        /// reference.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            get
            {
                return self;
            }
        }

        protected event Action Disposing
        {
            add
            {
                disposingHandlers += value;
            }
            remove
            {
                disposingHandlers -= value;
            }
        }

        /// <summary>
        /// autoDestroy defaults to true, meaning this object destroys the native handle when
        /// disposed.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Clearing self makes a second call a no-op, so Destruct runs at most once per handle.
        /// </summary>
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                if (autoDestroy)
                {
                    TalrolinStream_private_Destruct(self);
                }
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Forwards to the public Dispose so both paths share the same guarded teardown.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// GC.SuppressFinalize tells the runtime no finalizer needs to run for this object once it
        /// is disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls return early; handlers run while the handle is
        /// still valid, and it is closed only afterwards.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposingHandlers != null)
            {
                disposingHandlers();
            }
            CloseHandle();
            disposed = true;
        }

        /// <summary>
        /// The default build creates the native stream and takes ownership of its handle.
        /// </summary>
        protected virtual void ConstructNative(string relativePath, LocationType location, OpenMode mode)
        {
            InitSelf(TalrolinStream_private_Construct(relativePath, location, mode));
        }

        #endregion Native reference

        #region Stream

        /// <summary>
        /// Each stream call forwards to native code with the handle as first argument; nothing is
        /// buffered on this side.
        /// </summary>
        public void Flush()
        {
            TalrolinStream_private_Flush(self);
        }

        public void SetLength(int length)
        {
            TalrolinStream_private_SetLength(self, length);
        }

        public void Write(IntPtr buffer, int offset, int count)
        {
            TalrolinStream_private_Write(self, buffer, offset, count);
        }

        /// <summary>
        /// Writes the whole string through the native Write0 entry point, using the default string
        /// marshaling.
        /// </summary>
        public void Write(string text)
        {
            TalrolinStream_private_Write0(self, text);
        }

        /// <summary>
        /// Returns the native count of bytes read, which TalrolinStream.Read hands back unchanged.
        /// </summary>
        public int Read(IntPtr buffer, int offset, int count)
        {
            return TalrolinStream_private_Read(self, buffer, offset, count);
        }

        /// <summary>
        /// Returns the position reported by native code; seekOrigin arrives as the SeekOrigin value
        /// cast to int.
        /// </summary>
        public int Seek(int pos, int seekOrigin)
        {
            return TalrolinStream_private_Seek(self, pos, seekOrigin);
        }

        /// <summary>
        /// Unlike AddZipSearchPath, takes no location.
        /// </summary>
        public static void PushZipSearchPathFront(string relativePath)
        {
            TalrolinStream_private_PushZipSearchPathFront(relativePath);
        }

        public static void AddZipSearchPath(string relativePath, LocationType location)
        {
            TalrolinStream_private_AddZipSearchPath(relativePath, location);
        }

        public static bool RemoveZipSearchPath(string relativePath, LocationType location)
        {
            return TalrolinStream_private_RemoveZipSearchPath(relativePath, location);
        }

        /// <summary>
        /// The engine answers one text, its entries separated by new lines.
        /// </summary>
        public static string[] ListZipDir(string relativePath, bool isRecursive)
        {
            // A null pointer gives a null string and so an empty array. Example:
            // "a.png\nsub/b.png" yields "a.png" and "sub/b.png"; a trailing newline adds one empty
            // entry.
            string list = Marshal.PtrToStringAnsi(TalrolinStream_private_ListZipDir(relativePath, isRecursive));
            return string.IsNullOrEmpty(list) ? new string[0] : list.Split('\n');
        }

        /// <summary>
        /// Asks the engine each time; TalrolinStream.Exists caches the answers.
        /// </summary>
        public static bool Exists(string path)
        {
            return TalrolinStream_private_Exists(path);
        }

        /// <summary>
        /// The folder where the engine keeps what the game saves on the device.
        /// </summary>
        public static string GetSavePath()
        {
            // PtrToStringAnsi copies the text into a managed string; a null pointer yields null.
            return Marshal.PtrToStringAnsi(TalrolinStream_private_GetSavePath());
        }

        /// <summary>
        /// The delegate is stored in the static field before it is handed over, keeping it
        /// reachable for as long as the engine may call it.
        /// </summary>
        public void SetFileChangedFunction(FileChangedFunction function)
        {
            fileChangedFunction = function;
            TalrolinStream_private_SetFileChangedFunction(self, fileChangedFunction);
        }

        #endregion Stream

        #region Getter/Setter

        /// <summary>
        /// This and every property below query native code on each access; no value is cached here.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return TalrolinStream_private_GetIsOpen(self);
            }
        }

        public int Position
        {
            get
            {
                return TalrolinStream_private_GetPosition(self);
            }
            set
            {
                TalrolinStream_private_SetPosition(self, value);
            }
        }

        public int Length
        {
            get
            {
                return TalrolinStream_private_GetLength(self);
            }
        }

        public bool CanWrite
        {
            get
            {
                return TalrolinStream_private_GetCanWrite(self);
            }
        }

        public bool CanSeek
        {
            get
            {
                return TalrolinStream_private_GetCanSeek(self);
            }
        }

        public bool CanRead
        {
            get
            {
                return TalrolinStream_private_GetCanRead(self);
            }
        }

        /// <summary>
        /// Asks the engine for the inner stream handle behind self; TalrolinStream exposes it as
        /// NativeStreamHandle.
        /// </summary>
        internal IntPtr InternalStreamHandle
        {
            get
            {
                return TalrolinStream_private_GetInternalStreamHandle(self);
            }
        }

        #endregion Getter/Setter

        /// <summary>
        /// Signature of the native file-change callback; TalrolinStream.FileChanged is marked as a
        /// MonoPInvokeCallback of this type.
        /// </summary>
        public delegate void FileChangedFunction(string path);

        /// <summary>
        /// Backed by int and passed to native code as its number, so each value must stay as the
        /// engine expects.
        /// </summary>
        public enum LocationType : int
        {
            Asset = 0,
            Save = 1,
            Cache = 2,
            AssetBuiltWin = 3,
        }

        /// <summary>
        /// Passed to TalrolinStream_private_Construct; AssetStream always opens with Read.
        /// </summary>
        public enum OpenMode : int
        {
            Read = 0,
            Write = 1,
            WriteCompressed = 2,
            Append = 3,
        }
    }
}
