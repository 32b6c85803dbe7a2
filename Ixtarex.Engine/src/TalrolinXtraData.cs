/*
 * Declares the native entry points for an engine object built from a path: construction,
 * destruction and four typed property reads, each read taking the object pointer and a property
 * name as text. The pointer is held in self, and the class implements IDisposable and
 * INativeReference around it, with the same members as TalrolinXtra apart from the write calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Holds a pointer to a native object built from a path. It is read-only: unlike TalrolinXtra, it
    /// has no setters and no Save.
    /// </summary>
    [TemplateDontOverride(true)]
    public class TalrolinXtraData : IDisposable, INativeReference
    {
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TalrolinXtraData_Destruct(IntPtr self);

        /// <summary>
        /// The path is marshaled as a narrow string, and the returned opaque pointer is the self
        /// argument the reads expect.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr TalrolinXtraData_Construct(string path);

        /// <summary>
        /// A one-byte U1 return, so the value matches a C++ bool rather than the four-byte default.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TalrolinXtraData_GetPropertyAsBool(IntPtr self, string name);

        /// <summary>
        /// The int and float results need no MarshalAs, since they have the same layout on both
        /// sides.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int TalrolinXtraData_GetPropertyAsInt(IntPtr self, string name);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float TalrolinXtraData_GetPropertyAsFloat(IntPtr self, string name);

        /// <summary>
        /// Returns a raw pointer rather than a managed string; converting it, for example with
        /// Marshal.PtrToStringAnsi, is left to the caller.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr TalrolinXtraData_GetPropertyAsNativeString(IntPtr self, string name);

        [TemplateIgnore(true)]
        IntPtr self;

        Action disposingHandlers;
        bool autoDestroy;
        bool disposed;

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                #region ASPECTS_ONLY
                return default;
                #endregion ASPECTS_ONLY
            }
        }

        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                #region ASPECTS_ONLY
                #endregion ASPECTS_ONLY
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                #region ASPECTS_ONLY
                #endregion ASPECTS_ONLY
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        /// <summary>
        /// Private, as no access modifier is given, so only code inside this class can construct
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        TalrolinXtraData(string path)
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseHandle()
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(string path)
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }
    }
}
