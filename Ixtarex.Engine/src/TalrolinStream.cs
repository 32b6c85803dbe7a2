using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Specialized System.IO.Stream class. Serves as an intermediary between the
    /// TALROLIN file API and System.IO API. Should not be built with the default System.IO.Stream constructors.
    /// Give the ability to open compressed package
    /// </summary>
    public abstract partial class TalrolinStream : Stream
    {
        #region Variables
        private TalrolinStream_private nativeStream;

        /// <summary>
        /// InvalidateExistsCache replaces this dictionary with a new one rather than clearing it.
        /// </summary>
        private static ConcurrentDictionary<string, bool> existsCache;
        private static Stack<Zip> zips;

        #endregion Variables


        #region Zip Management

        private struct Zip
        {
            public string RelativePath;
            public TalrolinStream_private.LocationType Location;

            public override string ToString()
            {
                return RelativePath + " (" + Location + ")";
            }
        }

        #endregion Zip Management


        #region Debug Stuff

        #region Public Methods

        /// <summary>
        /// Reinitializes the file exists cache.
        /// </summary>
        internal static void InvalidateExistsCache()
        {
            existsCache = new ConcurrentDictionary<string, bool>();
        }

        /// <summary>
        /// Whether a file stands under the data paths or in a mounted zip. Answers are cached
        /// until a file changes.
        /// </summary>
        public static bool Exists(string path)
        {
            return existsCache.GetOrAdd(path, TalrolinStream_private.Exists);
        }

        /// <summary>
        /// Lists the entries of the mounted zips under relativePath.
        /// </summary>
        public static IEnumerable<string> ListZipDir(string relativePath, bool isRecursive)
        {
            return TalrolinStream_private.ListZipDir(relativePath, isRecursive);
        }

        /// <summary>
        /// Mounts the updated zips and unmounts the removed ones, all in the save location.
        /// </summary>
        public static void UpdateZip(List<string> updatedList, List<string> removedList)
        {
            foreach (string removed in removedList)
            {
                TalrolinStream_private.RemoveZipSearchPath(removed, TalrolinStream_private.LocationType.Save);
            }
            foreach (string updated in updatedList)
            {
                TalrolinStream_private.AddZipSearchPath(updated, TalrolinStream_private.LocationType.Save);
            }
            InvalidateExistsCache();
        }

        /// <summary>
        /// Remove last zip or disable an applied patch
        /// </summary>
        public static void PopZip()
        {
            List<Zip> updatedList = new List<Zip>();
            bool infoLogged = true;
            // The stack is created on demand, so a pop works even if nothing was ever pushed.
            if (zips == null) zips = new Stack<Zip>();
            if (zips.Count > 0)
            {
                Zip ZipWasRet = zips.Pop();
                updatedList.Add(ZipWasRet);
                // Popping the patch zip removes the patch and skips the info log. Any other pop,
                // or an empty stack, logs the list, which may be empty.
                if (ZipWasRet.RelativePath == "patched_assets.zip")
                {
                    GameApplication.Instance.RemovePatch(ZipWasRet.RelativePath);
                    infoLogged = false;
                }
            }
            if (infoLogged) Logger.LogInfo("{TalrolinStream.cs} Removed Zips " + TalrolinStream.ConvertStack<TalrolinStream.Zip>(new Stack<TalrolinStream.Zip>(updatedList)));
        }

        /// <summary>
        /// Lists the stack's items from the top, separated by commas.
        /// </summary>
        private static string ConvertStack<T>(Stack<T> stack)
        {
            return string.Join(", ", stack);
        }

        #endregion Public Methods

        #region Callbacks

        /// <summary>
        /// Native code calls this static method, and under AOT MonoTouch needs the attribute to
        /// build the reverse callback.
        /// </summary>
        [MonoTouch.MonoPInvokeCallback(typeof(TalrolinStream_private.FileChangedFunction))]
        public static void FileChanged(string path)
        {
            bool removed;
            InvalidateExistsCache(); existsCache.TryRemove(path, out removed);

            // The "SD/" prefix is stripped, so "SD/save/a.dat" becomes "save/a.dat".
            if (path.StartsWith("SD/")) path = path.Substring(3);
            GameApplication.Instance.FileChanged(path);
        }

        #endregion Callbacks
        #endregion Debug Stuff
        /// <summary>
        /// This runs on first use of the type and subscribes to DataChanged, so
        /// GameApplication.Instance must already exist.
        /// </summary>
        static TalrolinStream()
        {
            InvalidateExistsCache();
            zips = new Stack<Zip>();
            GameApplication.Instance.DataChanged += Instance_DataChanged;
            SavePath = TalrolinStream_private.GetSavePath();
        }

        private static void Instance_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
        {
            string path = e.NewPath.StartsWith("SD/") ? e.NewPath.Substring(3) : e.NewPath;
            InvalidateExistsCache();
            GameApplication.Instance.FileChanged(path);
        }

        public static string SavePath { get; private set; }
        public static string CachePath { get; private set; }
        #region Constructors

        internal TalrolinStream(string relativePath, TalrolinStream_private.LocationType location, TalrolinStream_private.OpenMode mode)
        {
            this.nativeStream = new TalrolinStream_private(relativePath, location, mode);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The native stream is released only on explicit dispose, not from a finalizer.
                nativeStream.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Constructors

        #region Getter/Setter

        /// <summary>
        /// Returns whether this instance is open or not.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return nativeStream.IsOpen;
            }
        }

        /// <summary>
        /// Returns whether this instance's open mode allows for reads.
        /// </summary>
        public override bool CanRead
        {
            get
            {
                return nativeStream.CanRead;
            }
        }

        /// <summary>
        /// Returns whether this instance's open mode allows for seeks.
        /// </summary>
        public override bool CanSeek
        {
            get
            {
                return nativeStream.CanSeek;
            }
        }

        /// <summary>
        /// Returns whether this instance's open mode allows for writes.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                return nativeStream.CanWrite;
            }
        }

        /// <summary>
        /// Returns length of this stream.
        /// </summary>
        public override long Length
        {
            get
            {
                return nativeStream.Length;
            }
        }

        /// <summary>
        /// Returns the position in this stream.
        /// </summary>
        public override long Position
        {
            get
            {
                return nativeStream.Position;
            }
            set
            {
                // The native side takes a 32-bit position.
                nativeStream.Position = (int)value;
            }
        }

        /// <summary>
        /// Returns the handle of the underlying native stream.
        /// </summary>
        public IntPtr NativeStreamHandle
        {
            get
            {
                return nativeStream.InternalStreamHandle;
            }
        }

        #endregion Getter/Setter
        #region Stream

        public override void Flush()
        {
            nativeStream.Flush();
        }

        public override void SetLength(long value)
        {
            nativeStream.SetLength((int)value);
        }

        /// <summary>
        /// Reads bytes into buffer.
        /// </summary>
        /// <param name="buffer">The buffer that receives the data.</param>
        /// <param name="offset">The buffer's write-starting offset.</param>
        /// <param name="count">Amount of bytes to read.</param>
        /// <returns>The amount of bytes read, 0 at the end of the stream.</returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if ((buffer == null) || (buffer.Length < (offset + count)))
            {
                throw new ArgumentException("Invalid arguments for Read()!");
            }

            GCHandle bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            int read = nativeStream.Read(Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset), offset, count);
            bufferHandle.Free();
            return read;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return nativeStream.Seek((int)offset, (int)origin);
        }

        /// <summary>
        /// Writes bytes from buffer.
        /// </summary>
        /// <param name="buffer">The buffer that provides input data.</param>
        /// <param name="offset">The buffer's read-starting offset.</param>
        /// <param name="count">Amount of bytes to read from buffer.</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            // This rejects, for example, a 10-byte buffer with offset 8 and count 4.
            if ((buffer == null) || (buffer.Length < (offset + count)))
            {
                throw new ArgumentException("Invalid arguments for Write()!");
            }

            // The array is pinned so the GC cannot move it while native code reads it, and the
            // handle is freed after the call.
            GCHandle bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            nativeStream.Write(Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset), offset, count);
            bufferHandle.Free();
        }


        #endregion Stream
        #region Other

        /// <summary>
        /// Writes this string to the stream.
        /// </summary>
        /// <param name="text">The string.</param>
        public void Write(string text)
        {
            nativeStream.Write(text);
        }
        #endregion
    }
}
