/*
 * Holds the file name of a technique map and a TechniqueMapModule, and tells listeners when that
 * module is replaced. Assigning FileName, directly or through SetFastValue, stores the name and
 * then calls UpdateModule. Replacing Module raises ModuleChanged with this component as the
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [ComponentAttribute("Graphics/Technique Map", true)]
    public partial class TechniqueMapComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        private Action<TechniqueMapComponent> __local_ModuleChanged;
        private TechniqueMapModule __local_Module;
        private string fileName;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TechniqueMapComponent()
        {
        }

        [FileName("Glitch Technique Map", "*.xml")]
        public string FileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.fileName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.fileName = value;
                // Runs on every assignment, including one that repeats the current name.
                this.UpdateModule();
            }
        }

        public event Action<TechniqueMapComponent> ModuleChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Action<Ixtarex.Engine.TechniqueMapComponent> tmp;
                Action<Ixtarex.Engine.TechniqueMapComponent> tmp2 = this.__local_ModuleChanged;
                // Lock-free subscribe: the combined delegate is swapped in only if the field still
                // holds the value that was read. If another thread changed it in the meantime,
                // CompareExchange returns that newer value and the loop retries with it.
                do
                {
                    tmp = tmp2;
                    tmp2 = System.Threading.Interlocked.CompareExchange(ref this.__local_ModuleChanged, (Action<Ixtarex.Engine.TechniqueMapComponent>) System.Delegate.Combine(tmp, value), tmp2);
                }
                while ((tmp2 != tmp));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                Action<Ixtarex.Engine.TechniqueMapComponent> tmp;
                Action<Ixtarex.Engine.TechniqueMapComponent> tmp2 = this.__local_ModuleChanged;
                do
                {
                    tmp = tmp2;
                    // Same retry loop as add, using Delegate.Remove; removing a handler that is
                    // not subscribed leaves the list unchanged.
                    tmp2 = System.Threading.Interlocked.CompareExchange(ref this.__local_ModuleChanged, (Action<Ixtarex.Engine.TechniqueMapComponent>) System.Delegate.Remove(tmp, value), tmp2);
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
                // The delegate is copied into a local first, so a concurrent unsubscribe between
                // the null check and the call cannot leave a null delegate to invoke.
                Action<Ixtarex.Engine.TechniqueMapComponent> __state = this.__local_ModuleChanged;
                if (__state != null)
                {
                    __state(this);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Only level 1, token 0 is handled; the value must be a string or null, otherwise the
            // cast throws.
            switch (level)
            {
                case 1:
                {
                    switch (token)
                    {
                        case 0:
                        {
                            this.FileName = (string) (value);
                            break;
                        }
                    }
                    break;
                }
            }
        }
    }
}
