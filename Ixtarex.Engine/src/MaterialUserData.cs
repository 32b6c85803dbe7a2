/*
 * Wraps native material user data and hands out one shared managed wrapper per native material.
 * GetWithInit keeps a lock-guarded list of weak references keyed by material handle. It drops
 * entries whose wrapper was collected or disposed, reuses a live match or builds a new wrapper
 * through the caller's factory, and then lets the caller attach it. Lifetime follows the other
 * native wrappers: InitSelf registers the pointer in UnsafeTable, and Dispose unregisters it and,
 * when autoDestroy is set, destroys the native object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    public class MaterialUserData : IDisposable, INativeReference
    {
        /// <summary>
        /// IntPtr.Zero before InitSelf and after CloseHandle; SortByMaterial passes whatever value
        /// it holds.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;

        [DllImport("__Internal", EntryPoint="MaterialUserData_Destruct", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MaterialUserData_Destruct(IntPtr self);

        [DllImport("__Internal", EntryPoint="MaterialUserData_Construct", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr MaterialUserData_Construct();
		
        [DllImport("__Internal", EntryPoint="MaterialUserData_Get", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MaterialUserData_Get(IntPtr self);

        [DllImport("__Internal", EntryPoint="MaterialUserData_GetSortByMaterial", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MaterialUserData_GetSortByMaterial(IntPtr self);

        [DllImport("__Internal", EntryPoint="MaterialUserData_SetSortByMaterial", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MaterialUserData_SetSortByMaterial(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool sortByMaterial);
		
		/// <summary>
		/// Uses the default autoDestroy of true, so this wrapper owns the native object and
		/// destroys it on Dispose.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private MaterialUserData(IntPtr self)
        {
            this.InitSelf(self);
        }

		/// <summary>
		/// Wraps the user data of a native material; with autoDestroy, disposing the wrapper also
		/// destroys the native object it was given.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal MaterialUserData(IntPtr self, bool autoDestroy)
        {
            this.InitSelf(self, autoDestroy);
        }

        /// <summary>
        /// The wrappers made so far, by the native material they were read from.
        /// </summary>
        private static readonly List<KeyValuePair<IntPtr, WeakReference<MaterialUserData>>> byMaterial = new List<KeyValuePair<IntPtr, WeakReference<MaterialUserData>>>();

        /// <summary>
        /// The user data of a material: the wrapper already made for the same native material
        /// (compare gives 0) is shared, else create makes it; init hands it to the material.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static MaterialUserData GetWithInit(Material item, Action<Material, MaterialUserData> init, Func<MaterialUserData> create, Func<IntPtr, IntPtr, int> compare)
        {
            // After the loop this is non-null only for a match whose target was still alive.
            MaterialUserData data = null;
            // Lookup and insert run under one lock so two threads asking for the same material
            // cannot both miss and create two wrappers. For that reason create also runs inside
            // the lock, while init runs after the lock is released.
            lock (byMaterial)
            {
                // Pruning first keeps dead entries from piling up and means a disposed wrapper is
                // never handed out again; a fresh one is created instead. The disposed flag of
                // other instances is readable here because it is private to this same class.
                byMaterial.RemoveAll(entry => !entry.Value.TryGetTarget(out var alive) || alive.disposed);
                foreach (var entry in byMaterial)
                {
                    // compare receives the stored handle and the requested handle and signals a
                    // match with 0. With a plain pointer comparison, two calls for the same
                    // material return the same object and init runs on each call. TryGetTarget is
                    // checked again because the collector may clear the reference after pruning.
                    if (compare(entry.Key, item.Handle) == 0 && entry.Value.TryGetTarget(out data))
                        break;
                    data = null;
                }
                if (data == null)
                {
                    data = create();
                    // Stored under the requested material handle and held weakly, so the list
                    // alone does not keep the wrapper alive.
                    byMaterial.Add(new KeyValuePair<IntPtr, WeakReference<MaterialUserData>>(item.Handle, new WeakReference<MaterialUserData>(data)));
                }
            }
            // Runs for both new and reused wrappers, outside the lock.
            init(item, data);
            return data;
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
        /// Raised on the first Dispose only, while the native pointer is still held.
        /// </summary>
        protected event Action Disposing;
        
        /// <summary>
        /// Any pointer already held is closed before the new one is stored and registered.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            if (this.self != IntPtr.Zero)
                this.CloseHandle();
            this.self = _self;
            this.autoDestroy = autoDestroy;
            UnsafeTable.PutCSharpObject(this.self, this);
        }
        
		/// <summary>
		/// Clears the field and the table entry before destructing, so a repeated call does
		/// nothing; on an exception the field still ends as zero and the exception is rethrown.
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

				    MaterialUserData_Destruct(_self);
			    }
		    }
		    catch
		    {
			    this.self = IntPtr.Zero;
                throw;
		    }
        }
        
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
        {
            this.Dispose();
            GC.SuppressFinalize(this);
        }
        
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Dispose2 runs on every call, but Disposing and CloseHandle run only the first time.
            bool deleteMe = !this.disposed;
            this.disposed = true;
            Dispose2(true);
            if (deleteMe)
            {
                if (this.Disposing != null)
                    this.Disposing();
                if (this.autoDestroy)
                    this.CloseHandle();
            }
        }
        #endregion
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
        }
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }

        private bool autoDestroy;
        
        private bool disposed;
        
        /// <summary>
        /// Read from and written to the native user data.
        /// </summary>
        public bool SortByMaterial { 
            // Both accessors pass self directly, which is IntPtr.Zero once a wrapper with
            // autoDestroy has been disposed.
            get
            {
                return MaterialUserData.MaterialUserData_GetSortByMaterial(self);
            }
            set
            {
                MaterialUserData.MaterialUserData_SetSortByMaterial(self, value);
            }
        }
    }
}
