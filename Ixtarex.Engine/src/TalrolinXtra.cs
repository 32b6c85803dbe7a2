/*
 * Declares the native entry points for an engine object built from a path: construction,
 * destruction, property reads typed as bool, int, float or a native string pointer, property
 * writes of a string or a bool with a context string, and Save. Every call except construction
 * takes the native object pointer as its first argument. The class implements IDisposable and
 * INativeReference around that pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Read-write counterpart of TalrolinXtraData. It adds SetProperty and Save on the native object.
    /// </summary>
    [TemplateDontOverride(true)]
    public class TalrolinXtra : IDisposable, INativeReference
    {
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TalrolinXtra_Destruct(IntPtr self);

        /// <summary>
        /// The path goes out as a null-terminated narrow string under the default Ansi marshaling,
        /// and the result is an opaque pointer to the native object.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr TalrolinXtra_Construct(string path);

        /// <summary>
        /// U1 reads the result as a one-byte bool, matching a C++ bool rather than the four-byte
        /// default.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TalrolinXtra_GetPropertyAsBool(IntPtr self, string name);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int TalrolinXtra_GetPropertyAsInt(IntPtr self, string name);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float TalrolinXtra_GetPropertyAsFloat(IntPtr self, string name);

        /// <summary>
        /// Text comes back as a raw pointer, not a string; the caller converts it, for example with
        /// Marshal.PtrToStringAnsi as FileSystemManager does for search paths.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr TalrolinXtra_GetPropertyAsNativeString(IntPtr self, string name);

        /// <summary>
        /// The value goes as text, next to a separate context string.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TalrolinXtra_SetProperty(IntPtr self, string name, string value, string context);

        /// <summary>
        /// C exports cannot be overloaded, so the bool form needs its own symbol; U1 here makes its
        /// value cross as one byte.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TalrolinXtra_SetProperty0(IntPtr self, string name, [MarshalAs(UnmanagedType.U1)] bool value, string context);

        /// <summary>
        /// Save takes only the object pointer and returns nothing, so no failure is reported
        /// through this call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TalrolinXtra_Save(IntPtr self);

        /// <summary>
        /// Pointer to the native object, the first argument the externs other than Construct
        /// expect.
        /// </summary>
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
        /// With no access modifier it is private, so other types cannot create a TalrolinXtra with
        /// new.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        TalrolinXtra(string path)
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetProperty(string name, string value, string context)
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        /// <summary>
        /// MarshalAs on a managed method's parameter has no marshaling effect. The one-byte
        /// conversion happens at the TalrolinXtra_SetProperty0 declaration.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetProperty(string name, [MarshalAs(UnmanagedType.U1)] bool value, string context)
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save()
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }
    }
}
