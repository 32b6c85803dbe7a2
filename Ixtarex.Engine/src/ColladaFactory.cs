/*
 * Wraps a native COLLADA factory object for managed code. The constructor asks native code for a
 * new instance, InitSelf stores its pointer and registers it in UnsafeTable, and Dispose
 * unregisters it and destroys it once. Most settings are static entry points that take no instance
 * pointer, so they can be called without creating a ColladaFactory; only CreateCustomRootSceneNode
 * goes through the instance handle. Every native call uses P/Invoke with the Cdecl convention into
 * "__Internal" symbols, which Mono resolves in the running executable rather than in a separate
 * library.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    public class ColladaFactory : IDisposable, INativeReference
    {
        /// <summary>
        /// Pointer to the native instance; IntPtr.Zero means no native object is held, either
        /// before InitSelf or after CloseHandle has run.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;

        [DllImport("__Internal", EntryPoint="ColladaFactory_Destruct", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_Destruct(IntPtr self);

        [DllImport("__Internal", EntryPoint="ColladaFactory_Construct", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr ColladaFactory_Construct();
		
        [DllImport("__Internal", EntryPoint="ColladaFactory_GetCreateCustomRootSceneNode", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ColladaFactory_GetCreateCustomRootSceneNode(IntPtr self);

        [DllImport("__Internal", EntryPoint="ColladaFactory_SetCreateCustomRootSceneNode", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_SetCreateCustomRootSceneNode(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", EntryPoint="ColladaFactory_GetShaderDefinesCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ColladaFactory_GetShaderDefinesCount();

        [DllImport("__Internal", EntryPoint="ColladaFactory_GetShaderDefine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ColladaFactory_GetShaderDefine(int i);

        [DllImport("__Internal", EntryPoint="ColladaFactory_AddShaderDefine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_AddShaderDefine(string define);

        [DllImport("__Internal", EntryPoint="ColladaFactory_AddShaderDefine0", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_AddShaderDefine0(string shader, string define);

        [DllImport("__Internal", EntryPoint="ColladaFactory_RemoveShaderDefine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_RemoveShaderDefine(string define);

        [DllImport("__Internal", EntryPoint="ColladaFactory_FindShaderDefine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ColladaFactory_FindShaderDefine(string define);

        [DllImport("__Internal", EntryPoint="ColladaFactory_AddBatchedMesh", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_AddBatchedMesh(string path);

        [DllImport("__Internal", EntryPoint="ColladaFactory_ClearBatchedColladaDb", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_ClearBatchedColladaDb();

        [DllImport("__Internal", EntryPoint="ColladaFactory_GetNeedVertexColor1Stream", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ColladaFactory_GetNeedVertexColor1Stream();

        [DllImport("__Internal", EntryPoint="ColladaFactory_SetNeedVertexColor1Stream", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_SetNeedVertexColor1Stream([MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", EntryPoint="ColladaFactory_SetMultiBufferCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_SetMultiBufferCount(int value);

        [DllImport("__Internal", EntryPoint="ColladaFactory_GetCustomHardwareTransformFeedbackeffect", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ColladaFactory_GetCustomHardwareTransformFeedbackeffect();

        [DllImport("__Internal", EntryPoint="ColladaFactory_SetCustomHardwareTransformFeedbackeffect", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_SetCustomHardwareTransformFeedbackeffect(string effectFilename);

        [DllImport("__Internal", EntryPoint="ColladaFactory_SetSplitAlpha", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ColladaFactory_SetSplitAlpha([MarshalAs(UnmanagedType.U1)] bool value);
		
        public ColladaFactory()
        {
            // The native object is created first and only then tied to this wrapper, so InitSelf
            // receives the pointer native code returned.
            IntPtr _self = ColladaFactory_Construct();
            this.InitSelf(_self);
            
            // ConstructNative is virtual and runs while this constructor is still executing, so an
            // override in a subclass runs before that subclass's own constructor body and cannot
            // rely on fields set there.
            this.ConstructNative();
        }

        #region Ixtarex.Templates in DO_NOT_EDIT_ME_DEBUG_ RUNTIME_DEBUG
        
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        { 
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [TemplateIgnore(true)]
            get { return self; }
        }
        
        /// <summary>
        /// Raised on the first Dispose only, before the native object is destroyed, so handlers can
        /// still use the handle.
        /// </summary>
        protected event Action Disposing;
        
        /// <summary>
        /// A pointer already held is closed (unregistered and destructed) before the new one
        /// replaces it. The flag decides whether Dispose later destroys the native object: with
        /// false the wrapper only forgets the pointer and the native side keeps ownership.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            if (this.self != IntPtr.Zero)
                this.CloseHandle();
            this.self = _self;
            this.autoDestroy = autoDestroy;
            // Registration maps the native pointer back to this managed wrapper; CloseHandle
            // removes the entry again.
            UnsafeTable.PutCSharpObject(this.self, this);
        }
        
		/// <summary>
		/// The field is cleared and the table entry removed before the native destructor runs, so a
		/// repeated or re-entrant call sees IntPtr.Zero and does nothing. If anything throws, the
		/// field still ends as zero and the exception goes on to the caller.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            try
			{
			    if(this.self != IntPtr.Zero)
			    {
                    IntPtr _self = this.self;
                    this.self = IntPtr.Zero;
                    UnsafeTable.RemoveCSharpObject(_self);

				    ColladaFactory_Destruct(_self);
			    }
		    }
		    catch
		    {
			    this.self = IntPtr.Zero;
                throw;
		    }
        }
        
		/// <summary>
		/// Only this interface path calls GC.SuppressFinalize; calling the public Dispose directly
		/// does not.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
        {
            this.Dispose();
            GC.SuppressFinalize(this);
        }
        
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // deleteMe is true only on the first call. Dispose2 still runs on every call with
            // disposing true, so calling Dispose twice runs Dispose2 twice but raises Disposing
            // and runs CloseHandle once.
            bool deleteMe = !this.disposed;
            this.disposed = true;
            Dispose2(true);
            if (deleteMe)
            {
                if (this.Disposing != null)
                    this.Disposing();
                // With autoDestroy false the native object survives and self keeps its value.
                if (this.autoDestroy)
                    this.CloseHandle();
            }
        }
        #endregion
		
		/// <summary>
		/// Subclass hook that runs before Disposing and the native destroy, on every Dispose call,
		/// so an override has to tolerate repeated calls.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
        }
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }

        /// <summary>
        /// Set only by InitSelf; the public constructor takes the default of true.
        /// </summary>
        private bool autoDestroy;
        
        /// <summary>
        /// Once true it is never reset in this class, even if InitSelf is later called with a new
        /// pointer.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The static wrappers pass their arguments unchanged to native code; strings use default
        /// P/Invoke string marshalling, so a null string arrives as a null pointer.
        /// </summary>
        public static void AddShaderDefine(string define)
        {
            ColladaFactory.ColladaFactory_AddShaderDefine(define);
        }

        /// <summary>
        /// This overload goes to the separate entry point with the 0 suffix, which takes a shader
        /// name together with the define.
        /// </summary>
        public static void AddShaderDefine(string shader, string define)
        {
            ColladaFactory.ColladaFactory_AddShaderDefine0(shader, define);
        }

        public static void RemoveShaderDefine(string define)
        {
            ColladaFactory.ColladaFactory_RemoveShaderDefine(define);
        }

        public static void AddBatchedMesh(string path)
        {
            ColladaFactory.ColladaFactory_AddBatchedMesh(path);
        }

        public static void ClearBatchedColladaDb()
        {
            ColladaFactory.ColladaFactory_ClearBatchedColladaDb();
        }

        public static void SetNeedVertexColor1Stream([MarshalAs(UnmanagedType.U1)] bool value)
        {
            ColladaFactory.ColladaFactory_SetNeedVertexColor1Stream(value);
        }

        public static void SetMultiBufferCount(int value)
        {
            ColladaFactory.ColladaFactory_SetMultiBufferCount(value);
        }

        public static void SetCustomHardwareTransformFeedbackeffect(string effectFilename)
        {
            ColladaFactory.ColladaFactory_SetCustomHardwareTransformFeedbackeffect(effectFilename);
        }

        /// <summary>
        /// Write-only from managed code. It passes this instance's handle, which is IntPtr.Zero
        /// once CloseHandle has run, so set it before disposing.
        /// </summary>
        public bool CreateCustomRootSceneNode { 
            set
            {
                ColladaFactory.ColladaFactory_SetCreateCustomRootSceneNode(self, value);
            }
        }

        /// <summary>
        /// Static and write-only; it takes no instance handle, so it needs no ColladaFactory
        /// object.
        /// </summary>
        public static bool SplitAlpha { 
            set
            {
                ColladaFactory.ColladaFactory_SetSplitAlpha(value);
            }
        }
    }
}
