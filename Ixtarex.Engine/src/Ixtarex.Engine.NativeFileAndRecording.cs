/*
 * Wraps a file handle that the native engine owns. MakeFile opens the file through
 * NativeFileSystem and stores the handle in self. That handle then serves both the
 * INativeReference view and a lazily made NativeFileStream, whose reads, writes, seeks and size
 * queries go straight to the native calls. Dispose runs the Disposing handlers and then closes the
 * handle, at most once. After that self is zero, so Found and the stream's CanRead, CanSeek and
 * CanWrite all turn false.
 */
namespace Ixtarex.Engine
{
    public class NativeFile : System.IDisposable, Ixtarex.Engine.INativeReference
    {
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        private nint self;
        private System.Action onDisposing;
        /// <summary>
        /// Whether this object owns the handle: only then does CloseHandle pass it to
        /// NativeFile_Destruct.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Guards Dispose so that Dispose2, and with it the Disposing handlers, runs a single time
        /// even when Dispose is called again.
        /// </summary>
        private bool disposed;
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "NativeFile_Destruct", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void NativeFile_Destruct(nint self);
        /// <summary>
        /// Returns the native result as the count read, and Read hands it on unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "NativeFile_Read", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int NativeFile_Read(nint file, nint outBuffer, uint readSize);
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "NativeFile_Write", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int NativeFile_Write(nint file, nint inBuffer, uint writeSize);
        /// <summary>
        /// seekMode takes the integer value of System.IO.SeekOrigin (Begin 0, Current 1, End 2), as
        /// the stream's Seek passes it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "NativeFile_Seek", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int NativeFile_Seek(nint file, int offset, int seekMode);
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "NativeFile_Tell", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int NativeFile_Tell(nint file);
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "NativeFile_GetSize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int NativeFile_GetSize(nint file);
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        nint Ixtarex.Engine.INativeReference.Self
        {
            get { return self; }
        }
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "NativeFile_Flush", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void NativeFile_Flush(nint file);
        /// <summary>
        /// Handlers run inside Dispose2 before the handle is closed, so they still see a live self.
        /// </summary>
        protected event System.Action Disposing
        {
            add { onDisposing += value; }
            remove { onDisposing -= value; }
        }
        /// <summary>
        /// Both constructors of an instance go through here; with autoDestroy false the handle is
        /// only borrowed, and closing just forgets it.
        /// </summary>
        protected void InitSelf(nint _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }
        /// <summary>
        /// self is zeroed whether or not it was destroyed, which is what makes Found and the
        /// stream's Can* properties report a closed file afterwards.
        /// </summary>
        private void CloseHandle()
        {
            if (self != 0 && autoDestroy)
                NativeFile_Destruct(self);
            self = 0;
        }
        /// <summary>
        /// The interface call and the public one share the same once-only path.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            Dispose();
        }
        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                Dispose2(true);
            }
        }
        /// <summary>
        /// Subclasses override this to free their own state; calling base keeps the order of
        /// handlers first, then the native close.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            onDisposing?.Invoke();
            CloseHandle();
        }

        /// <summary>
        /// How MakeFile opens the file: File reads it; with ForceOpen it is made (or emptied) to be
        /// written.
        /// </summary>
        [System.Flags]
        public enum FileImportFlags
        {
            /// <summary>
            /// MakeFile reads only ForceOpen; a value with File alone opens in mode 0.
            /// </summary>
            File = 1,
            ForceOpen = 2,
        }

        /// <summary>
        /// The file of the name in the directory (none: the data paths), opened through the
        /// engine's file system; a file to read that does not exist is not Found.
        /// </summary>
        public static NativeFile MakeFile(string directory, string name, FileImportFlags flags)
        {
            // With no directory the name is used as given; for example "saves" and "a.bin" become
            // Path.Combine's "saves/a.bin" (with the platform's separator).
            string path = string.IsNullOrEmpty(directory) ? name : System.IO.Path.Combine(directory, name);
            var file = new NativeFile { Name = path };
            // ForceOpen maps to open mode 1, anything else to 0; a failed open leaves a zero
            // handle, so the object is returned with Found false rather than throwing.
            file.InitSelf(NativeFileSystem.OpenFile(path, flags.HasFlag(FileImportFlags.ForceOpen) ? 1 : 0));
            return file;
        }

        public string Name { get; private set; }

        public bool Found
        {
            get { return self != 0; }
        }

        private System.IO.Stream stream;

        /// <summary>
        /// The file's content as a stream; disposing the stream leaves the file open.
        /// </summary>
        public System.IO.Stream Stream
        {
            // Made on first use and then the same instance is handed out; it does not override
            // Dispose, so disposing it leaves the file open.
            get { return stream ?? (stream = new NativeFileStream(this)); }
        }

        /// <summary>
        /// What was written reaches the file.
        /// </summary>
        public void Flush()
        {
            // A closed or unopened file is skipped instead of calling native code with a zero
            // handle.
            if (self != 0)
                NativeFile_Flush(self);
        }

        /// <summary>
        /// Reads self through the owning NativeFile on each call, so it follows the file's closing
        /// without needing its own state.
        /// </summary>
        private class NativeFileStream : System.IO.Stream
        {
            private readonly NativeFile file;

            public NativeFileStream(NativeFile file)
            {
                this.file = file;
            }

            public override bool CanRead { get { return file.self != 0; } }
            public override bool CanSeek { get { return file.self != 0; } }
            public override bool CanWrite { get { return file.self != 0; } }
            /// <summary>
            /// The native size is an int widened to long, so lengths above int range are not
            /// representable here.
            /// </summary>
            public override long Length { get { return NativeFile_GetSize(file.self); } }

            public override long Position
            {
                get { return NativeFile_Tell(file.self); }
                // Setting Position is a Seek from the start, which then reads back the native
                // position.
                set { Seek(value, System.IO.SeekOrigin.Begin); }
            }

            public override unsafe int Read(byte[] buffer, int offset, int count)
            {
                // The array is pinned only for the native call; the pointer is moved by offset so
                // data lands at buffer[offset].
                fixed (byte* bytes = buffer)
                    return NativeFile_Read(file.self, (nint)(bytes + offset), (uint)count);
            }

            public override unsafe void Write(byte[] buffer, int offset, int count)
            {
                // The native return value is not checked, so a short or failed write raises no
                // error here.
                fixed (byte* bytes = buffer)
                    NativeFile_Write(file.self, (nint)(bytes + offset), (uint)count);
            }

            public override long Seek(long offset, System.IO.SeekOrigin origin)
            {
                // The offset is narrowed to int before the call; the native result is ignored, and
                // the position actually reached is reported instead.
                NativeFile_Seek(file.self, (int)offset, (int)origin);
                // Tell after the move gives the new absolute position, as Stream.Seek requires.
                return Position;
            }

            public override void Flush()
            {
                file.Flush();
            }

            public override void SetLength(long value)
            {
                // The native layer exposes no resize, so the length changes only through writes.
                throw new System.NotSupportedException("A native file keeps its length.");
            }
        }
    }
    public class RecordingComponent : System.IDisposable, Ixtarex.Engine.INativeReference
    {
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        private nint self;
        private System.Action onDisposing;
        private bool autoDestroy;
        private bool disposed;
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "RecordingComponent_Destruct", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void RecordingComponent_Destruct(nint self);
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "RecordingComponent_Construct", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern nint RecordingComponent_Construct(int instanceId);
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "RecordingComponent_IsRecordingSupported", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private static extern bool RecordingComponent_IsRecordingSupported();
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "RecordingComponent_StartRecording", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void RecordingComponent_StartRecording();
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "RecordingComponent_StartRecordingWithMicrophone", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void RecordingComponent_StartRecordingWithMicrophone();
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "RecordingComponent_StopRecording", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void RecordingComponent_StopRecording();
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        nint Ixtarex.Engine.INativeReference.Self
        {
            get { return self; }
        }
        protected event System.Action Disposing
        {
            add { }
            remove { }
        }
        protected void InitSelf(nint _self, bool autoDestroy = true)
        {
        }
        private void CloseHandle()
        {
        }
        void System.IDisposable.Dispose()
        {
        }
        public void Dispose()
        {
        }
        protected virtual void Dispose2(bool disposing)
        {
        }
        protected virtual void ConstructNative(int instanceId)
        {
        }
        public static void StartRecording()
        {
        }
        public static void StartRecordingWithMicrophone()
        {
        }
        public static void StopRecording()
        {
        }
    }
}
