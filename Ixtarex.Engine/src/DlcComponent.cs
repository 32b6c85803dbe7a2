/*
 * Wraps a native DLC (downloadable content) object and turns its callbacks into .NET events and
 * awaitable downloads. Every component gets an integer id at construction, and that id is what
 * native code uses when it calls back. GenericEventFunc looks the id up in a shared, locked
 * dictionary and forwards the event to OnGenericEvent, which parses the JSON payload and raises
 * the matching event. DownloadToc and DownloadFiles subscribe to those events, start the native
 * call and await a TaskCompletionSource. Teardown runs through Dispose2, which removes the id,
 * destroys the native object and raises Disposing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Application = Ixtarex.Engine.GameApplication;

namespace Ixtarex.Engine
{
    public class DlcComponent : Component, IDisposable, INativeReference, IFastAccess
    {
        #region native binding
        /// <summary>
        /// "__Internal" resolves these entry points from the host executable itself; each call uses
        /// cdecl and takes the native pointer held in self.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DlcComponent_Destruct(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr DlcComponent_Construct(int instance, GenericEvent genericEvent);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DlcComponent_SetFeatures_private(IntPtr self, string features);
        /// <summary>
        /// The native one-byte bool is read as U1; a true result makes DownloadToc return without
        /// waiting for any event.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool DlcComponent_DownloadToc_private(IntPtr self, string revision, string accessToken);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DlcComponent_DownloadFiles_private(IntPtr self, string tag, [MarshalAs(UnmanagedType.U1)] bool downloadIfNotWifi);
        /// <summary>
        /// Writes four counters through ret, which must point at a buffer laid out like
        /// RequestInfos.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DlcComponent_GetRequestInfos(IntPtr self, string tag, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr DlcComponent_GetCurrentRevision(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool DlcComponent_IsExistingSession(IntPtr self, string tag);

        /// <summary>
        /// Native code sends these values as ints through GenericEvent, so the order from 0
        /// (DlcNeedsEnterForeground) to 6 (TocError) must match the native side.
        /// </summary>
        public enum EventType_private
        {
            DlcNeedsEnterForeground = 0,
            DlcCanEnterBackground,
            DlcProgress,
            DlcReady,
            DlcError,
            TocReady,
            TocError
        }

        public delegate void GenericEvent(int instance, EventType_private type, string json);

        /// <summary>
        /// Static and marked as a P/Invoke callback because ahead-of-time compiled Mono targets can
        /// only call back into static methods; the instance id sent by native code selects the
        /// component.
        /// </summary>
        [MonoTouch.MonoPInvokeCallback(typeof(GenericEvent))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GenericEventFunc(int instanceId, EventType_private type, string json)
        {
            DlcComponent instance;
            bool found;
            // Only the lookup is locked; the event is handled after the lock is released, so
            // handlers don't run while holding it.
            lock (instances)
                found = instances.TryGetValue(instanceId, out instance);
            // Events for an id that was never assigned, or that Dispose2 has already removed, are
            // dropped.
            if (found)
                instance.OnGenericEvent(type, json);
        }

        /// <summary>
        /// Maps the ids given to native code back to components, so native code holds an int rather
        /// than a managed reference. All access locks the dictionary itself.
        /// </summary>
        private static readonly Dictionary<int, DlcComponent> instances = new Dictionary<int, DlcComponent>();
        private static int currentId;
        private int selfId;
        /// <summary>
        /// A static readonly field keeps this one delegate instance rooted, so a function pointer
        /// stored by native code is not collected.
        /// </summary>
        private static readonly GenericEvent GenericEventDelegate = GenericEventFunc;
        #endregion

        [Templates.TemplateIgnore(true)]
        private IntPtr self;
        [Templates.TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        protected event Action Disposing;
        private bool autoDestroy;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DlcComponent()
        {
            // The id is assigned at construction, before any native object exists.
            AssignId();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssignId()
        {
            lock (instances)
            {
                // Starting from 0, the first id is 1. At int.MaxValue the counter is reset to
                // int.MinValue before the increment, so the next id is int.MinValue + 1; ids still
                // in the dictionary are skipped.
                do
                {
                    if (currentId == int.MaxValue)
                        currentId = int.MinValue;

                    ++currentId;
                } while (instances.ContainsKey(currentId));

                instances.Add(currentId, this);
                selfId = currentId;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnassignId()
        {
            lock (instances)
                instances.Remove(selfId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            // Throws while self is non-zero, so a component binds at most one native object until
            // Dispose2 clears it.
            if (self != IntPtr.Zero) throw new System.Exception();

            self = _self;
            System.Diagnostics.Debug.Assert(self != IntPtr.Zero);

            this.autoDestroy = autoDestroy;
            // With autoDestroy, a callback is handed to the application's IoC that disposes the
            // component unless Dispose already ran; if there is no application instance, nothing
            // is registered.
            if (autoDestroy && Application.Instance != null)
                Application.Instance.IoC(() =>
                {
                    if (!disposed)
                        Dispose();
                });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose2(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // With autoDestroy, this only marks the component, and the callback registered in
            // InitSelf then finds disposed set and does nothing.
            disposed = true;

            if (!autoDestroy)
                Dispose2(disposing: true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // The flag makes this path run Dispose2 at most once.
            if (!disposed)
            {
                disposed = true;
                Dispose2(disposing: true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            System.Diagnostics.Debug.Assert(self != IntPtr.Zero);

            if (disposing)
            {
                UnassignId();

                // Finalization is suppressed only for components that are not auto-destroyed.
                if (!autoDestroy)
                    GC.SuppressFinalize(this);

                // The id is removed before the native object is destroyed, so callbacks fired
                // during destruction find no instance and are dropped.
                DlcComponent_Destruct(self);

                // Copying and clearing the event before raising it means each Disposing handler
                // runs once, even if Dispose2 is re-entered from a handler.
                var disposing2 = Disposing;
                if (disposing2 != null)
                {
                    Disposing = null;
                    disposing2();
                }
            }

            // Cleared in both modes, so a second call trips the assert at the top in debug builds.
            self = IntPtr.Zero;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(int instance, GenericEvent genericEvent)
        {
            // Overridable so subclasses can create their own native object; the pointer is stored
            // directly, without InitSelf's check or the auto-destroy registration.
            self = DlcComponent_Construct(instance, genericEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetFeatures_private(string features)
        {
            // Null strings are passed to native code as empty strings, as in the other wrappers.
            DlcComponent_SetFeatures_private(self, features ?? string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DownloadFiles_private(string tag, [MarshalAs(UnmanagedType.U1)] bool downloadIfNotWifi)
        {
            DlcComponent_DownloadFiles_private(self, tag ?? string.Empty, downloadIfNotWifi);
        }

        public struct ProgressEventData
        {
            public string Tag { [MethodImpl(MethodImplOptions.NoInlining)] get; }

            public long DownloadedSize { [MethodImpl(MethodImplOptions.NoInlining)] get; }

            public long InstalledSize { [MethodImpl(MethodImplOptions.NoInlining)] get; }

            public long DownloadTotalSize { [MethodImpl(MethodImplOptions.NoInlining)] get; }

            public long InstallTotalSize { [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ProgressEventData(string tag, long downloadedSize, long installedSize, long downloadTotalSize, long installTotalSize)
            {
                Tag = tag;
                DownloadedSize = downloadedSize;
                InstalledSize = installedSize;
                DownloadTotalSize = downloadTotalSize;
                InstallTotalSize = installTotalSize;
            }
        }

        /// <summary>
        /// Filled in place by native code, so the four UInt64 fields must keep this order and
        /// width.
        /// </summary>
        public struct RequestInfos
        {
            public UInt64 TotalFiles;
            public UInt64 TotalInstallSize;
            public UInt64 TotalDiskSizeNeeded;
            public UInt64 AvailableDiskSpace;
        }

        /// <summary>
        /// GetError casts numeric codes straight to this enum, so codes 0 to 3 map in declaration
        /// order.
        /// </summary>
        public enum Error
        {
            NoInternetError,
            NetworkError,
            StorageError,
            UnknownError
        }

        public class Exception : System.Exception
        {
            readonly Error error;
            public Error Error { [MethodImpl(MethodImplOptions.NoInlining)] get { return error; } }

            /// <summary>
            /// Protected, so only TocException and DownloadException can be created; OnGenericEvent
            /// builds both with an empty message.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected Exception(string message, Error error) : base(message)
            {
                this.error = error;
            }
        }
        public class TocException : Exception
        {
            readonly string revision;
            public string Revision { [MethodImpl(MethodImplOptions.NoInlining)] get { return revision; } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public TocException(string message, string revision, Error error) : base(message, error)
            {
                this.revision = revision;
            }
        }
        public class DownloadException : Exception
        {
            readonly string tag;
            public string Tag { [MethodImpl(MethodImplOptions.NoInlining)] get { return tag; } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public DownloadException(string message, string tag, Error error) : base(message, error)
            {
                this.tag = tag;
            }
        }

        public event EventHandler<ProgressEventData> DlcProgress;
        public event EventHandler<string> DlcNeedsEnterForeground;
        public event EventHandler<string> DlcAllFilesDownloaded;
        public event EventHandler<string> DlcDownloadStarted;
        public event EventHandler<string> DlcDownloadComplete;
        public event EventHandler<string> DlcCanEnterBackground;
        public event EventHandler<DownloadException> DlcDownloadError;
        public event EventHandler<string> TocDownloadStarted;
        public event EventHandler<string> TocDownloadComplete;
        public event EventHandler<TocException> TocDownloadError;
        
        public async Task DownloadToc([Templates.AssetParam] string revision, CancellationToken ct = default(CancellationToken))
        {
            // Resolved by the event handlers below; it is only awaited when the native call does
            // not report success at once.
            var toc = new TaskCompletionSource<bool>();
            EventHandler<string> onComplete = (sender, args) =>
            {
                // Completion and error events for other revisions are ignored.
                if (args == revision) toc.TrySetResult(true);
            };

            EventHandler<TocException> onError = (sender, args) =>
            {
                if (args.Revision == revision) toc.TrySetException(args);
            };

            // Subscribing before the native call ensures an event raised synchronously during that
            // call is still seen.
            TocDownloadComplete += onComplete;
            TocDownloadError += onError;
            // Cancelling ends the await with a TaskCanceledException; the registration itself
            // makes no native call.
            var registration = ct.Register(() => toc.TrySetCanceled());
            try
            {
                // Passes a null access token; a true result returns without waiting for TocReady.
                if (DlcComponent_DownloadToc_private(self, revision, null))
                    return;
                await toc.Task;
            }
            finally
            {
                // Runs on success, failure and cancellation alike, so no handler stays attached to
                // the component.
                registration.Dispose();
                TocDownloadError -= onError;
                TocDownloadComplete -= onComplete;
            }
        }
        public async Task DownloadFiles(string tag, bool downloadIfNotWifi = false, CancellationToken ct = default(CancellationToken))
        {
            var tcs = new TaskCompletionSource<bool>();

            EventHandler<string> onComplete = (_, args) => 
            {
                if (args == tag) tcs.TrySetResult(true);
            };
            EventHandler<DownloadException> onError = (_, args) =>
            {
                // An empty tag makes any download error fail this call, whatever tag the error
                // carries; completion still needs an exact tag match.
                if (tag == "" || args.Tag == tag) tcs.TrySetException(args);
            };

            DlcDownloadComplete += onComplete;
            DlcDownloadError += onError;
            var registration = ct.Register(() => tcs.TrySetCanceled());
            try
            {
                DlcComponent_DownloadFiles_private(self, tag ?? string.Empty, downloadIfNotWifi);
                await tcs.Task;
            }
            finally
            {
                registration.Dispose();
                DlcDownloadError -= onError;
                DlcDownloadComplete -= onComplete;
            }
        }

        public unsafe RequestInfos GetRequestInfos(string tag = null)
        {
            RequestInfos ret;
            // ret lives in this stack frame and native code writes it through its address; as a
            // local struct it needs no pinning.
            DlcComponent_GetRequestInfos(self, tag ?? string.Empty, new IntPtr(&ret));
            return ret;
        }

        /// <summary>
        /// Marshal.PtrToStringAnsi copies the native string into a new managed string and returns
        /// null for a zero pointer.
        /// </summary>
        public string CurrentRevision { [MethodImpl(MethodImplOptions.NoInlining)] get { return Marshal.PtrToStringAnsi(DlcComponent_GetCurrentRevision(self)); } }

        async Task<Error> GetError(EventType_private type, JObject json, CancellationToken ct)
        {
            // Both call sites pass a default token, so this check never throws there.
            await Tasks.MainThread; ct.ThrowIfCancellationRequested();
            var errorObject = json["error"] as JObject;
            var code = errorObject == null ? null : errorObject["code"];
            int error;
            // For example, {"error":{"code":2}} gives StorageError; a missing error object or
            // code, non-numeric text, or -1 gives UnknownError, and 7 is clamped to UnknownError.
            if (code == null || !int.TryParse(code.ToString(), out error) || error < 0)
                return Error.UnknownError;
            return error > (int)Error.UnknownError ? Error.UnknownError : (Error)error;
        }

        async Task OnGenericEvent(EventType_private type, string json)
        {
            try
            {
                // Dlc events carry the download tag under "tag", and Toc events carry the revision
                // under "info", which is the value DownloadToc's handlers compare against.
                switch (type)
                {
                    case EventType_private.DlcProgress:
                        DlcProgress(this, JObject.Parse(json).ToObject<ProgressEventData>());
                        break;
                    case EventType_private.DlcNeedsEnterForeground:
                        DlcNeedsEnterForeground(this, JObject.Parse(json).Value<string>("tag"));
                        break;
                    case EventType_private.DlcReady:
                        // DlcDownloadComplete, which DownloadFiles listens to, is raised first and
                        // with a null check; DlcAllFilesDownloaded is raised after it with the
                        // same tag.
                        DlcDownloadComplete?.Invoke(this, JObject.Parse(json).Value<string>("tag"));
                        DlcAllFilesDownloaded(this, JObject.Parse(json).Value<string>("tag"));
                        break;
                    case EventType_private.DlcCanEnterBackground:
                        DlcCanEnterBackground(this, JObject.Parse(json).Value<string>("tag"));
                        break;
                    case EventType_private.DlcError:
                    {
						var obj = JObject.Parse(json);
                        // The error code is worked out by GetError, which is awaited before the
                        // handler is raised.
                        DlcDownloadError(this, new DownloadException("", obj.Value<string>("tag"), await GetError(type, obj, default(CancellationToken))));
                    }
                        break;
                    case EventType_private.TocReady:
                        TocDownloadComplete(this, JObject.Parse(json).Value<string>("info"));
                        break;
                    case EventType_private.TocError:
                    {
                        var obj = JObject.Parse(json);
                        TocDownloadError(this, new TocException("",obj.Value<string>("info"),await GetError(type, obj, default(CancellationToken))));
                    }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from parsing the JSON or from a handler is logged here and not
                // passed back to the native caller.
                Log.Error(ex.Message, exception: ex);
            }
        }

        static void InitFastAccess()
        {
            Dictionary<FastTokenKey, System.Reflection.MethodInfo> dict;
            __FastAccessMap = IFastAccessUtils.InitTokenMap(typeof(DlcComponent), out dict);
        }
        static Dictionary<FastTokenKey, int> __FastAccessMap;
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (__FastAccessMap == null) InitFastAccess();

            // No entries map to a case here, so mapped tokens are ignored and unmapped tokens
            // throw from the indexer.
            switch (__FastAccessMap[new FastTokenKey(token, level)])
            {
            }
        }
    }
}
