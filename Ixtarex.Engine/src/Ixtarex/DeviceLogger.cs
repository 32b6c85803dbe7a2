/*
 * Passes log entries to native code. EntryAdded keeps only the message and drops the level, then
 * hands it to the static Log, which calls the native DeviceLogger_Log with no instance pointer.
 * The rest is handle bookkeeping: InitSelf binds a native pointer and records it in a static map.
 * Dispose raises Disposing, destroys the native object when the wrapper owns it, and unregisters
 * the pointer. The public constructor binds no pointer, so on such an instance Dispose returns at
 * once and only Log does any work.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Logs;
using Ixtarex.Templates;
using System.Runtime.InteropServices;

#pragma warning disable CS0109 // Member does not hide an inherited member; new keyword is not required
#pragma warning disable CA1707 // Identifiers should not contain underscores
#pragma warning disable CA1069 // Allow enum value duplicates for magic numbers
#pragma warning disable CA1031 // Disable catching general exceptions
#pragma warning disable CA1401 // Disable check for accesible of fields in interop types

namespace Ixtarex
{
    namespace Engine
    {
        public class DeviceLogger : ILogger, IDisposable, INativeReference
        {
            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="DeviceLogger_Destruct")]
            private static extern void DeviceLogger_Destruct(global::System.IntPtr self);

            /// <summary>
            /// This is a static entry point, so no native logger object is needed. The string is
            /// marshalled as a null-terminated LPStr copy that lasts for the call.
            /// </summary>
            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="DeviceLogger_Log")]
            private static extern void DeviceLogger_Log([MarshalAs(UnmanagedType.LPStr)] string log);

            [TemplateIgnore(true)]
            private System.IntPtr self;

            private Action disposingHandler;
            private bool autoDestroy;
            private bool disposed;

            public void EntryAdded(Ixtarex.Logs.LogEntry entry)
            {
                // A struct is never null: the reference check of the native binding never fires.
                if ((object)entry == null)
                    throw new ArgumentNullException("entry", "Cannot be null because it is a C++ reference (&).");
                {
                    var __arg0 = entry.Message;
                    Log(__arg0);
                }
            }

            [TemplateIgnore(true)]
            System.IntPtr INativeReference.Self
            {
                get { return self; }
            }

            protected event Action Disposing
            {
                add => disposingHandler += value;
                remove => disposingHandler -= value;
            }

            /// <summary>
            /// The map is static and shared by every DeviceLogger. Each entry holds its wrapper
            /// strongly, so a bound instance stays alive until Dispose removes it.
            /// </summary>
            static Dictionary<System.IntPtr, DeviceLogger> instanceMap = new Dictionary<System.IntPtr, DeviceLogger>();

            protected void InitSelf(System.IntPtr _self, bool autoDestroy = true)
            {
                self = _self;
                this.autoDestroy = autoDestroy;
                // This is an indexer assignment, so binding a second wrapper to the same pointer
                // replaces the first in the map instead of throwing.
                instanceMap[_self] = this;
            }

            void CloseHandle()
            {
                if (self == System.IntPtr.Zero)
                    return;
                // The entry is removed before the pointer is zeroed, because the map is keyed by
                // the old value.
                instanceMap.Remove(self);
                self = System.IntPtr.Zero;
            }

            void IDisposable.Dispose()
            {
                Dispose();
            }

            public void Dispose()
            {
                Dispose2(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose2(bool disposing)
            {
                // A zero handle means the wrapper was never bound or is already closed, so
                // repeated Dispose calls do nothing.
                if (self == System.IntPtr.Zero)
                    return;

                if (!disposed)
                {
                    // The delegate is copied to a local so the null check and the call see the
                    // same handler list. Handlers run while the native object is still alive.
                    var handler = disposingHandler;
                    if (handler != null)
                        handler();

                    // When InitSelf got autoDestroy false, the native object is owned elsewhere
                    // and is only unregistered here, not destroyed.
                    if (autoDestroy)
                        DeviceLogger_Destruct(self);
                    CloseHandle();
                    disposed = true;
                }
            }

            public static void Log(string log)
            {
                {
                    var __arg0 = log;
                    DeviceLogger_Log(__arg0);
                }
            }

            public DeviceLogger()
            {
            }
        }
    }
}
