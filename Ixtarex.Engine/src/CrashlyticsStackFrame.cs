/*
 * Two native wrappers for a stack frame record: CrashlyticsStackFrameRef reads class name, method
 * name, file name and line from a native object and lets a pointer inside it be set, while
 * CrashlyticsStackFrame offers setters for the same four values, each backed by a native export.
 * Each class holds its own native pointer plus auto-destroy and disposed flags, implements
 * IDisposable and INativeReference, and has its own Destruct export for releasing the native
 * object.
 */
using Ixtarex.Templates;
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Read side of a frame; its getters come from exports that return IntPtr for the three strings
    /// and int for the line.
    /// </summary>
    public class CrashlyticsStackFrameRef : IDisposable, INativeReference
    {
        [TemplateIgnore(true)]
        private IntPtr self;
        private Action disposingHandler;
        private bool autoDestroy;
        private bool disposed;

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CrashlyticsStackFrameRef_Destruct(IntPtr self);

        /// <summary>
        /// Reads and replaces a pointer held inside the native object, separate from this wrapper's
        /// own self pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CrashlyticsStackFrameRef_GetNativePtr(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CrashlyticsStackFrameRef_SetNativePtr(IntPtr self, IntPtr ptr);

        /// <summary>
        /// Returning IntPtr instead of string keeps the marshaler from converting the text and from
        /// freeing the native buffer it points to, which it would do for a string return type.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CrashlyticsStackFrameRef_GetClassName(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CrashlyticsStackFrameRef_GetMethodName(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CrashlyticsStackFrameRef_GetFileName(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CrashlyticsStackFrameRef_GetLine(IntPtr self);

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            get;
        }

        protected event Action Disposing
        {
            add {
            }
            remove {
            }
        }

        protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
        }

        private void CloseHandle() {
        }

        void IDisposable.Dispose() {
        }

        public void Dispose() {
        }

        protected virtual void Dispose2(bool disposing) {
        }

        public string ClassName
        {
            get;
        }

        public string MethodName
        {
            get;
        }

        public int Line
        {
            get;
        }

        /// <summary>
        /// Write-only; the value goes to the pointer inside the native object, the same role as
        /// SetNativePtr's second argument.
        /// </summary>
        public IntPtr NativePtr
        {
            set {
            }
        }

        public string FileName
        {
            get;
        }
    }

    /// <summary>
    /// Write side of a frame: its four properties have only setters, each matching a Set export.
    /// </summary>
    public class CrashlyticsStackFrame : IDisposable, INativeReference
    {
        [TemplateIgnore(true)]
        private IntPtr self;
        private Action disposingHandler;
        private bool autoDestroy;
        private bool disposed;

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CrashlyticsStackFrame_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CrashlyticsStackFrame_GetClassName(IntPtr self);
        /// <summary>
        /// A string parameter is marshaled to a temporary native copy that lives only for the call,
        /// so native code that keeps the text needs its own copy.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CrashlyticsStackFrame_SetClassName(IntPtr self, string value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CrashlyticsStackFrame_GetMethodName(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CrashlyticsStackFrame_SetMethodName(IntPtr self, string value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CrashlyticsStackFrame_GetFileName(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CrashlyticsStackFrame_SetFileName(IntPtr self, string value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CrashlyticsStackFrame_GetLine(IntPtr self);
        /// <summary>
        /// The line crosses as a plain 32-bit int with no conversion.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CrashlyticsStackFrame_SetLine(IntPtr self, int value);

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            get;
        }

        protected event Action Disposing
        {
            add {
            }
            remove {
            }
        }

        protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
        }

        private void CloseHandle() {
        }

        void IDisposable.Dispose() {
        }

        public void Dispose() {
        }

        protected virtual void Dispose2(bool disposing) {
        }

        public string ClassName
        {
            set {
            }
        }

        public int Line
        {
            set {
            }
        }

        public string MethodName
        {
            set {
            }
        }

        public string FileName
        {
            set {
            }
        }
    }
}
