/*
 * Wraps a native technique map manager reached through P/Invoke, keeping its handle in self and
 * passing it as the first argument to every native call. ConstructNative creates the native object
 * and stores the handle. Dispose tears it down once, raising Disposing first and zeroing the
 * handle afterwards. A current map is chosen by name through Current, which the native side turns
 * into an index, while CurrentChoices lists the names found in Module. Component added and removed
 * events and a technique map's ModuleChanged all lead to UpdateModule, and assigning Module raises
 * this component's own parameterless ModuleChanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Collections;

namespace Ixtarex.Engine
{
    [ComponentAttribute("Global Components/Technique Map Manager", true)]
    public partial class TechniqueMapManagerComponent : Component, IDisposable, INativeReference, Ixtarex.Aspects.IFastAccess
    {
        private Action __local_ModuleChanged;
        private TechniqueMapModule __local_Module;
        [TemplateIgnore(true)]
        private nint self;
        private Action __local_Disposing;
        /// <summary>
        /// When true, a completed native teardown also suppresses finalization.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Makes Dispose2 run its body once; once this is set, later calls do nothing.
        /// </summary>
        private bool disposed;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// "__Internal" makes the runtime resolve these entry points in the executable's own
        /// statically linked native code rather than in a separate library; all of them use the
        /// cdecl convention.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TechniqueMapManagerComponent_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr TechniqueMapManagerComponent_Construct();

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TechniqueMapManagerComponent_LoadFromFile_private(IntPtr self, string fileName);

        /// <summary>
        /// Takes a raw pointer and a length rather than a string, so the caller owns the text
        /// buffer and must keep it valid for the whole call.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TechniqueMapManagerComponent_LoadFromText_private(IntPtr self, IntPtr text, int len);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TechniqueMapManagerComponent_Unload_private(IntPtr self);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int TechniqueMapManagerComponent_GetCurrentTechniqueMap_private(IntPtr self);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TechniqueMapManagerComponent_SetCurrentTechniqueMap_private(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int TechniqueMapManagerComponent_GetTechniqueMapCount_private(IntPtr self);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr TechniqueMapManagerComponent_GetTechniqueMapName_private(IntPtr self, int index);

        /// <summary>
        /// Maps a map name to its index; the result is passed on to the setter as is.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int TechniqueMapManagerComponent_GetTechniqueMapIndex_private(IntPtr self, string name);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TechniqueMapManagerComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // Unsubscribes the two component handlers so they stop calling UpdateModule after
            // destruction.
            this.ComponentAdded -= this.MaterialManagerComponent_ComponentAdded;
            this.ComponentRemoved -= this.MaterialManagerComponent_ComponentRemoved;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MaterialManagerComponent_ComponentAdded(Component component, ComponentGroup group)
        {
            this.UpdateModule();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MaterialManagerComponent_ModuleChanged(TechniqueMapComponent obj)
        {
            this.UpdateModule();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MaterialManagerComponent_ComponentRemoved(Component component, ComponentGroup group)
        {
            this.UpdateModule();
        }

        [ChoiceAttribute(@"CurrentChoices")]
        public string Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Makes two native calls: the name is turned into an index, which then becomes the
                // current map. The property is write-only; there is no getter.
                this.CurrentTechniqueMap_private = TechniqueMapManagerComponent.TechniqueMapManagerComponent_GetTechniqueMapIndex_private(this.self, value);
            }
        }

        public Dictionary<string, string> CurrentChoices
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Builds a fresh dictionary on every read, with each map name as both key and
                // display value. The names come from the managed Module, not the native side.
                // Module must be set, or the foreach throws NullReferenceException.
                System.Collections.Generic.Dictionary<string, string> __state = new Dictionary<string, string>();
                foreach (KeyValuePair<string, TechniqueMap> pair in this.__local_Module.TechniquesMaps)
                {
                    __state [pair.Key] = pair.Key;
                }
                return __state;
            }
        }

        public event Action ModuleChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Action tmp;
                Action tmp2 = this.__local_ModuleChanged;
                do
                {
                    tmp = tmp2;
                    // Lock-free subscribe, as for Disposing below: the swap succeeds only if the
                    // field is unchanged since it was read; otherwise the loop retries with the
                    // newer delegate.
                    tmp2 = System.Threading.Interlocked.CompareExchange(ref this.__local_ModuleChanged, (Action) System.Delegate.Combine(tmp, value), tmp2);
                }
                while ((tmp2 != tmp));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                Action tmp;
                Action tmp2 = this.__local_ModuleChanged;
                do
                {
                    tmp = tmp2;
                    tmp2 = System.Threading.Interlocked.CompareExchange(ref this.__local_ModuleChanged, (Action) System.Delegate.Remove(tmp, value), tmp2);
                }
                while ((tmp2 != tmp));
            }
        }

        public TechniqueMapModule Module
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.__local_Module;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.__local_Module = value;
                // The delegate is copied to a local before the null check, so a concurrent
                // unsubscribe cannot cause a null invocation.
                Action __state = this.__local_ModuleChanged;
                if (__state != null)
                {
                    __state();
                }
            }
        }

        [TemplateIgnore(true)]
        nint Ixtarex.Engine.INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.self;
            }
        }

        /// <summary>
        /// Raised once, from Dispose2, before the native object is destroyed.
        /// </summary>
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Action tmp;
                Action tmp2 = this.__local_Disposing;
                do
                {
                    tmp = tmp2;
                    tmp2 = System.Threading.Interlocked.CompareExchange(ref this.__local_Disposing, (Action) System.Delegate.Combine(tmp, value), tmp2);
                }
                while ((tmp2 != tmp));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                Action tmp;
                Action tmp2 = this.__local_Disposing;
                do
                {
                    tmp = tmp2;
                    tmp2 = System.Threading.Interlocked.CompareExchange(ref this.__local_Disposing, (Action) System.Delegate.Remove(tmp, value), tmp2);
                }
                while ((tmp2 != tmp));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // OnBeforeDestroy runs on every call, even when the object is already disposed; only
            // Dispose2 is guarded.
            this.OnBeforeDestroy();
            this.Dispose2(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            if (!this.disposed)
            {
                // Handlers run while the native handle is still valid, then the event is cleared
                // so they cannot run again.
                if (this.__local_Disposing != null)
                {
                    this.__local_Disposing();
                    this.__local_Disposing = null;
                }
                // Example: after ConstructNative, self is non-zero, so the native destructor runs
                // and, with autoDestroy true, finalization is suppressed. When no native object
                // was created, only the flags are updated.
                if (this.self != IntPtr.Zero)
                {
                    TechniqueMapManagerComponent.TechniqueMapManagerComponent_Destruct(this.self);
                    this.CloseHandle();
                    if (this.autoDestroy)
                    {
                        GC.SuppressFinalize(this);
                    }
                }
                this.self = IntPtr.Zero;
                this.disposed = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
            // autoDestroy is always true on this path.
            this.InitSelf(TechniqueMapManagerComponent.TechniqueMapManagerComponent_Construct(), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoadFromFile_private(string fileName)
        {
            TechniqueMapManagerComponent.TechniqueMapManagerComponent_LoadFromFile_private(this.self, fileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoadFromText_private(nint text, int len)
        {
            TechniqueMapManagerComponent.TechniqueMapManagerComponent_LoadFromText_private(this.self, text, len);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Unload_private()
        {
            TechniqueMapManagerComponent.TechniqueMapManagerComponent_Unload_private(this.self);
        }

        /// <summary>
        /// Each read is a native call; nothing is cached.
        /// </summary>
        protected int TechniqueMapCount_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return TechniqueMapManagerComponent.TechniqueMapManagerComponent_GetTechniqueMapCount_private(this.self);
            }
        }

        protected int CurrentTechniqueMap_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TechniqueMapManagerComponent.TechniqueMapManagerComponent_SetCurrentTechniqueMap_private(this.self, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Level 0, token 0 sets State and token 1 sets Current, which makes both native
            // lookups; the values must be a boxed int and a string respectively.
            switch (level)
            {
                case 0:
                {
                    switch (token)
                    {
                        case 0:
                        {
                            this.State = (int) (value);
                            break;
                        }
                        case 1:
                        {
                            this.Current = (string) (value);
                            break;
                        }
                    }
                    break;
                }
            }
        }
    }
}
