/*
 * Wraps a native syslog object. The constructor creates it at once and records its pointer in a
 * static map, and Syslog sends a priority and a message through it. As a logger, EntryAdded
 * numbers each entry with a per-instance counter and passes the integer value of the entry's level
 * as the priority. EngineElkLogger calls Syslog directly with its own JSON text, which gets no
 * number. Dispose destroys the native object when the wrapper owns it and unregisters the pointer.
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
        public class SyslogLogger : ILogger, IDisposable, INativeReference
        {
            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="SyslogLogger_Destruct")]
            private static extern void SyslogLogger_Destruct(global::System.IntPtr self);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="SyslogLogger_Construct")]
            private static extern global::System.IntPtr SyslogLogger_Construct();

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="SyslogLogger_Syslog")]
            private static extern void SyslogLogger_Syslog(global::System.IntPtr self, int priority, [MarshalAs(UnmanagedType.LPStr)] string log);

            /// <summary>
            /// This counter belongs to EntryAdded only and is separate from the ELK logger's own
            /// sequence.
            /// </summary>
            private int sequence;

            [TemplateIgnore(true)]
            private System.IntPtr self;

            private Action disposingHandler;
            private bool autoDestroy;
            private bool disposed;

            public SyslogLogger()
            {
                InitSelf(SyslogLogger_Construct());
            }

            public void EntryAdded(Ixtarex.Logs.LogEntry entry)
            {
                // A struct is never null: the reference check of the native binding never fires.
                if ((object)entry == null)
                    throw new ArgumentNullException("entry", "Cannot be null because it is a C++ reference (&).");
                {
                    // For example, the third entry since construction with the message disk full
                    // is sent as "2 disk full", because the counter starts at 0 and is read before
                    // it is incremented.
                    var __arg0 = (int) entry.Level;
                    var __arg1 = string.Format("{0} {1}", sequence++, entry.Message);
                    Syslog(__arg0, __arg1);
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
            /// The static map from native pointer to wrapper holds each wrapper strongly until
            /// Dispose removes it.
            /// </summary>
            static Dictionary<System.IntPtr, SyslogLogger> instanceMap = new Dictionary<System.IntPtr, SyslogLogger>();

            protected void InitSelf(System.IntPtr _self, bool autoDestroy = true)
            {
                self = _self;
                this.autoDestroy = autoDestroy;
                // This is an indexer assignment, so a pointer bound again replaces its previous
                // wrapper instead of throwing.
                instanceMap[_self] = this;
            }

            void CloseHandle()
            {
                if (self == System.IntPtr.Zero)
                    return;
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
                // A zero handle means the wrapper is already closed, so repeated Dispose calls do
                // nothing.
                if (self == System.IntPtr.Zero)
                    return;

                if (!disposed)
                {
                    // Disposing handlers run before the native object is destroyed, while it is
                    // still valid.
                    var handler = disposingHandler;
                    if (handler != null)
                        handler();

                    // With autoDestroy false, the native object is owned elsewhere and is only
                    // unregistered.
                    if (autoDestroy)
                        SyslogLogger_Destruct(self);
                    CloseHandle();
                    disposed = true;
                }
            }

            protected virtual void ConstructNative()
            {
                // Creates a fresh native object and rebinds this wrapper to it by the same path
                // the constructor uses.
                InitSelf(SyslogLogger_Construct());
            }

            public void Syslog(int priority, string log)
            {
                {
                    var __arg0 = priority;
                    var __arg1 = log;
                    // The log text is marshalled as a null-terminated LPStr copy for the duration
                    // of the call.
                    SyslogLogger_Syslog(self, __arg0, __arg1);
                }
            }
        }
    }
}
