/*
 * Presents a native memory stream as a .NET Stream. TalrolinMemoryStream_private holds the native
 * object's pointer in self and forwards every call, pointer first, to a
 * TalrolinMemoryStream_private_* entry point declared with DllImport. TalrolinMemoryStream derives
 * from Stream and maps each override onto that wrapper. It pins managed byte arrays for the length
 * of each native Read or Write and narrows 64-bit positions and lengths to Int32. Disposing the
 * Stream disposes the wrapper and the pinned buffer and drops both references, after which its
 * members can no longer reach native code.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Owns the native pointer in self for its lifetime. Every binding below passes that pointer to
    /// native code unchanged, so calls are meaningful only between construction and Dispose.
    /// </summary>
    internal class TalrolinMemoryStream_private : IDisposable ,INativeReference
    {
        #region	PIMPL methods
        [TemplateIgnore(true)]
        private IntPtr self;

        #region extern
        /// <summary>
        /// Every entry point takes the native object pointer as its first argument, except
        /// Construct, which returns it.
        /// </summary>
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static void TalrolinMemoryStream_private_Destruct(IntPtr self);

        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static IntPtr TalrolinMemoryStream_private_Construct([MarshalAs(UnmanagedType.U1)] Boolean deleteWhenDestroyed, UInt32 size, IntPtr buffer);
        /// <summary>
        /// Booleans cross as a single byte (UnmanagedType.U1) instead of the four-byte default
        /// P/Invoke uses for bool, so both sides agree on a one-byte value.
        /// </summary>
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private extern static Boolean TalrolinMemoryStream_private_GetIsOpen(IntPtr self);
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private extern static Boolean TalrolinMemoryStream_private_GetCanRead(IntPtr self);
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private extern static Boolean TalrolinMemoryStream_private_GetCanSeek(IntPtr self);
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private extern static Boolean TalrolinMemoryStream_private_GetCanWrite(IntPtr self);
        /// <summary>
        /// Lengths, positions and counts are Int32 across this boundary, which caps everything the
        /// stream reports at int.MaxValue.
        /// </summary>
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static Int32 TalrolinMemoryStream_private_GetLength(IntPtr self);
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static void TalrolinMemoryStream_private_SetLength(IntPtr self,Int32 length);
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static Int32 TalrolinMemoryStream_private_GetPosition(IntPtr self);
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static void TalrolinMemoryStream_private_SetPosition(IntPtr self,Int32 pos);
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static void TalrolinMemoryStream_private_Flush(IntPtr self);
        /// <summary>
        /// seekOrigin carries the numeric value of System.IO.SeekOrigin (Begin 0, Current 1, End
        /// 2), as TalrolinMemoryStream.Seek casts it.
        /// </summary>
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static Int32 TalrolinMemoryStream_private_Seek(IntPtr self,Int32 pos,Int32 seekOrigin);
        /// <summary>
        /// buffer is a raw address, so the memory behind it has to stay fixed for the whole call;
        /// TalrolinMemoryStream pins its arrays with PinnedPointer for this.
        /// </summary>
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static Int32 TalrolinMemoryStream_private_Read(IntPtr self,IntPtr buffer,Int32 offset,Int32 count);
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static void TalrolinMemoryStream_private_Write(IntPtr self,IntPtr buffer,Int32 offset,Int32 count);
        [DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private extern static System.IntPtr TalrolinMemoryStream_private_GetInternalStreamHandle(IntPtr self);
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TalrolinMemoryStream_private(Boolean deleteWhenDestroyed, UInt32 size, IntPtr buffer)
        {
            // ConstructNative is virtual and runs during construction. The pointer the native
            // constructor returns goes to InitSelf, which leaves autoDestroy at its default of
            // true.
            this.ConstructNative(deleteWhenDestroyed, size, buffer);
        }

        /// <summary>
        /// Implemented explicitly, so the raw pointer is reachable only through an INativeReference
        /// cast, as TalrolinMemoryStream.NativeStreamHandle does.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.self;
            }
        }

        #region events
        /// <summary>
        /// Raised by Dispose2 before the pointer check there; InitSelf hooks its cleanup onto it.
        /// </summary>
        protected event Action Disposing;
        #endregion
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            if(this.autoDestroy)
            {
                this.disposingHandler = delegate
                {
                    this.Disposing -=  this.disposingHandler;
                    this.disposingHandler = null;
                    this.self = IntPtr.Zero;
                    this.CloseHandle();
                };
                this.Disposing += this.disposingHandler;
            }
        }
        #region PIMPL
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Destruct runs only for a non-zero pointer, and self is zeroed afterwards, so
            // repeated calls destruct at most once. The finally is empty, so an exception from
            // Destruct propagates and leaves self unchanged.
            if (this.self != IntPtr.Zero)
            {
                try
                {
                    TalrolinMemoryStream_private_Destruct(this.self);
                }
                finally
                {
                }
                this.self = IntPtr.Zero;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            // Both the interface call and a direct call take the same path.
            this.Dispose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Dispose2 does its work only when disposing is true, which is always the case from
            // here. SuppressFinalize follows it.
            this.Dispose2(true);
            GC.SuppressFinalize(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            if(disposing)
            {
                // The Disposing handlers run first. CloseHandle runs afterwards, and only if self
                // is still non-zero after them.
                if(this.Disposing != null)
                {
                    this.Disposing();
                }
                if(this.self != IntPtr.Zero)
                {
                    this.CloseHandle();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative([MarshalAs(UnmanagedType.U1)] Boolean deleteWhenDestroyed, UInt32 size, IntPtr buffer)
        {
            this.InitSelf(TalrolinMemoryStream_private_Construct(deleteWhenDestroyed, size, buffer));
        }
        #endregion

        #region bindings
        /// <summary>
        /// Each binding hands self to native code as it is; after disposal that value is
        /// IntPtr.Zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLength(int length)
        {
            TalrolinMemoryStream_private_SetLength(this.self, length);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Flush()
        {
            TalrolinMemoryStream_private_Flush(this.self);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(IntPtr buffer, Int32 offset, Int32 count)
        {
            TalrolinMemoryStream_private_Write(this.self, buffer, offset, count);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Int32 Read(IntPtr buffer, Int32 offset, Int32 count)
        {
            return TalrolinMemoryStream_private_Read(this.self, buffer, offset, count);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Int32 Seek(Int32 pos, Int32 seekOrigin)
        {
            return TalrolinMemoryStream_private_Seek(this.self, pos, seekOrigin);
        }
        #endregion

        #region parameters
        /// <summary>
        /// Each property asks native code on every access; nothing is cached on the managed side.
        /// </summary>
        public Boolean IsOpen
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return TalrolinMemoryStream_private_GetIsOpen(this.self);
            }
        }
        public Int32 Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return TalrolinMemoryStream_private_GetPosition(this.self);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TalrolinMemoryStream_private_SetPosition(this.self, value);
            }
        }
        public Int32 Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return TalrolinMemoryStream_private_GetLength(this.self);
            }
        }
        public Boolean CanWrite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return TalrolinMemoryStream_private_GetCanWrite(this.self);
            }
        }
        public Boolean CanSeek
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return TalrolinMemoryStream_private_GetCanSeek(this.self);
            }
        }
        public Boolean CanRead
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return TalrolinMemoryStream_private_GetCanRead(this.self);
            }
        }
        #endregion

        #region private fields
        /// <summary>
        /// Kept in a field so the handler can remove itself from Disposing.
        /// </summary>
        private System.Action disposingHandler;
        private bool autoDestroy;
        private bool disposed = false;
        #endregion
    }

    public class TalrolinMemoryStream : Stream
    {
        /// <summary>
        /// Created in the constructor and set to null in Dispose. Any member that uses it after
        /// disposal throws NullReferenceException instead of calling native code.
        /// </summary>
        TalrolinMemoryStream_private mNativeStream;
        /// <summary>
        /// Keeps the optional caller buffer pinned for this stream's lifetime. With the public
        /// constructor the buffer is null.
        /// </summary>
        PinnedPointer mBuffer;

        public TalrolinMemoryStream(uint size) :
            this(size, null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        TalrolinMemoryStream(uint size, Byte[] buffer) :
            base()
        {
            this.mBuffer = new PinnedPointer(buffer);
            // The native stream receives the pinned address only when a buffer was given,
            // otherwise IntPtr.Zero, together with size and false for deleteWhenDestroyed.
            this.mNativeStream = new TalrolinMemoryStream_private(false, size, buffer != null ? this.mBuffer.IntPtr : IntPtr.Zero);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The native stream goes first and the pin second, since the native stream was given
            // the pinned buffer's address. Both are released whether disposing is true or false,
            // and each reference is nulled, so a second Dispose reaches only base.Dispose.
            if (this.mNativeStream != null)
            {
                this.mNativeStream.Dispose();
                this.mNativeStream = null;
            }

            if (this.mBuffer != null)
            {
                this.mBuffer.Dispose();
                this.mBuffer = null;
            }

            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Write(byte[] buffer, int offset, int count)
        {
            // The array is pinned only around the native call and unpinned in finally even when
            // the call throws. This stops the garbage collector from moving it while native code
            // copies from it.
            var pinnedBuffer = new PinnedPointer(buffer);
            try
            {
                this.mNativeStream.Write(pinnedBuffer.IntPtr, offset, count);
            }
            finally
            {
                pinnedBuffer.Dispose();
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Pinned the same way as in Write. The count returned is whatever the native Read
            // reports.
            var pinnedBuffer = new PinnedPointer(buffer);
            try
            {
                return this.mNativeStream.Read(pinnedBuffer.IntPtr, offset, count);
            }
            finally
            {
                pinnedBuffer.Dispose();
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            // In an unchecked context (the C# default) an offset above int.MaxValue is truncated;
            // for example 4,294,967,301 (2^32 + 5) arrives as 5. The Int32 result is widened back
            // to long.
            return this.mNativeStream.Seek((Int32)offset, (Int32)origin);
        }

        public IntPtr NativeStreamHandle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The pointer held by the wrapper, meaningful only while this stream is
                // undisposed.
                return ((INativeReference)this.mNativeStream).Self;
            }
        }

        public bool IsOpen
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mNativeStream.IsOpen;
            }
        }

        public override bool CanRead
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mNativeStream.CanRead;
            }
        }

        public override bool CanSeek
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mNativeStream.CanSeek;
            }
        }

        public override bool CanWrite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mNativeStream.CanWrite;
            }
        }

        public override long Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The native Int32 is widened to long, so Length never exceeds int.MaxValue.
                return this.mNativeStream.Length;
            }
        }

        public override long Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mNativeStream.Position;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A position above int.MaxValue is truncated by this cast, just as in Seek.
                this.mNativeStream.Position = (Int32)value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Flush()
        {
            this.mNativeStream.Flush();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetLength(long value)
        {
            // Narrowed to Int32 the same way as Position.
            this.mNativeStream.SetLength((Int32) value);
        }
    }
}
