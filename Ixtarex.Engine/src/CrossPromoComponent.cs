/*
 * Wraps a native cross-promotion object reached through DllImport and learns from a native
 * callback which apps match. Each component gets an id from a static counter and is registered in
 * a static map when its native object is first needed. Native code calls the static
 * MatchAppsListsStatic with that id and a JSON list, which is parsed into MatchedApps and raised
 * through OnMatchedList. Disposing raises Disposing, destroys the native object, removes the id
 * from the map and then runs Dispose2, which unregisters updates.
 */
namespace Ixtarex.Engine {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using Ixtarex.Aspects;
    using Ixtarex.Logs;
    using Ixtarex.Templates;
    using MonoTouch;
    using Newtonsoft.Json;

    [Component("Online Platform/Business/Cross Promo")]
	[KeepInHeadlessMode]
    public class CrossPromoComponent : Ixtarex.Engine.Component, IDisposable, INativeReference, IFastAccess {

        public delegate void MatchedListsEvent(List<int> matchedApps);
        public delegate void OnMatchAppsLists(int instance, string matchAppsLists);

        //List of registered instances
        private int instanceId;
        private static int nextInstanceId;
        private static Dictionary<int, CrossPromoComponent> instancesIdMap;
        /// <summary>
        /// Held in a static field so that the delegate handed to native code stays referenced while
        /// the class is loaded.
        /// </summary>
        private static OnMatchAppsLists OnMatchAppsListsDelegate;

        private MatchedListsEvent onMatchedList = null;
        public event MatchedListsEvent OnMatchedList {
            add {
                onMatchedList += value;
            }
            remove {
                onMatchedList -= value;
            }
        }

        /// <summary>
        /// Set by the native callback when any result for this instance arrives, even one whose
        /// JSON fails to parse.
        /// </summary>
        private bool isAppsVerified = false;
        private List<int> matchedApps = null;

        [PassCheckSum]
        [TemplateIgnore(true)]
        public bool IsAppsVerified {
            get { return isAppsVerified; }
            private set { isAppsVerified = value; }
        }

        [PassCheckSum]
        [TemplateIgnore(true)]
        public List<int> MatchedApps {
            get { return matchedApps; }
            private set { matchedApps = value; }
        }

        [TemplateIgnore(true)]
        private IntPtr self = IntPtr.Zero;

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { get { EnforceInitialized(); return self; } }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CrossPromoComponent_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CrossPromoComponent_Construct(int instance, OnMatchAppsLists onMatchAppsLists);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CrossPromoComponent_SetAppListEnhancedGame(IntPtr self, String enhancedGameAppList);


        #region Constructor
        public CrossPromoComponent() {
       }
        #endregion

        #region Destructor

        private void CrossPromoComponent_Disposing() {
        }

       #endregion

       #region GetParams

        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any)]
        public void SetAppListEnhancedGame(string json, RemoteSource context = null) {
            // Resolves to the one-argument overload further down, which passes the JSON straight
            // to the native object.
            SetAppListEnhancedGame(json);
        }
        #endregion

        #region NativeProc
        private static void UnassignInstanceId(int instanceId) {
            // After removal, callbacks carrying this id only write an info log line.
            instancesIdMap.Remove(instanceId);
        }

        #endregion

        #region NativeDelegate
        // *************************
        // Native Delegate
        // *************************

        [MonoPInvokeCallback(typeof(OnMatchAppsLists))]
        private static void MatchAppsListsStatic(int instance, string matchAppsList) {
            CrossPromoComponent self;
            // Unknown ids, such as ids already removed by CloseHandle, fall to the log branch.
            if (instancesIdMap.TryGetValue(instance, out self) && (self != null)) {
                self.isAppsVerified = true;
                List<int> parsedList;
                try {
                    // For "[3, 7]" the list becomes [3, 7]. A parse failure asserts in debug
                    // builds and, like the null result from "null", ends as an empty list, so
                    // MatchedApps is never null after a callback.
                    parsedList = JsonConvert.DeserializeObject<List<int>>(matchAppsList);
                }
                catch {
                    Debug.Assert(false, "CrossPromoComponent: JSON-formated string could not be deserialized!");
                    parsedList = null;
                }
                if (parsedList == null) // Fall back to empty list
                    parsedList = new List<int>();
                self.matchedApps = parsedList;

                // Subscribers receive the same list instance that MatchedApps holds.
                if (self.onMatchedList != null)
                    self.onMatchedList(self.matchedApps);
            } else {
                Ixtarex.Log.Info("CrossPromoComponent MatchAppsList but instance has no self (instanceId=" + instance + ")");
            }
        }

        #endregion

        #region IDisposable
        protected event Action Disposing;

        private bool autoDestroy;
        private bool disposed;

        protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
            Trace();
            if (_self == null) {
                throw new ArgumentNullException("_self");
            }

            self = _self;
            this.autoDestroy = autoDestroy;
        }

        private void CloseHandle() {
            Trace();
            // Only a live native object is torn down; once self is zero, a repeated call skips
            // this block.
            if (self != IntPtr.Zero) {
                // Handlers run while the native object still exists.
                if (Disposing != null)
                    Disposing();

                CrossPromoComponent_Destruct(self);
        
                self = IntPtr.Zero;

                // The id is removed after destruction, so late callbacks log instead of reaching
                // this component.
                UnassignInstanceId(instanceId);
           }
        }

        void IDisposable.Dispose() {
            Trace();
            SuppressFinalize();

            Dispose(true);
        }

        /// <summary>
        ///  Explicit dispose call for the instance.
        /// </summary>
        public void Dispose() {
            Trace();
            SuppressFinalize();

            Dispose(true);
        }

        /// <summary>
        /// Releases the native object, then the concrete class's own part.
        /// </summary>
        private void Dispose(bool disposing) {
            CloseHandle();
            Dispose2(disposing);
        }

        private void SuppressFinalize() {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Logs the member of this native wrapper that runs (debug builds of the logger only).
        /// </summary>
        private void Trace([System.Runtime.CompilerServices.CallerMemberName] string member = "") {
            Ixtarex.Log.Debug("CrossPromoComponent." + member);
        }

        /// <summary>
        /// Dispose specific implementation for concrete classes of this interface.
        /// </summary>
        protected virtual void Dispose2(bool disposing) {
            // Updates are unregistered only when disposing is true, which both Dispose methods
            // here pass.
            if (disposing) {
                UnregisterUpdate();
            }
        }

        #endregion

        /// <summary>
        /// Constructs the native object on first use, registered under this component's id.
        /// </summary>
        private void EnforceInitialized() {
            if (self == IntPtr.Zero) {
                // Ids start at 1 from the static constructor and grow by one per construction, so
                // the first component gets 1 and the next gets 2. The id is registered before the
                // native object is built, so a callback made during construction already finds
                // this component.
                instanceId = nextInstanceId++;
                instancesIdMap[instanceId] = this;
                ConstructNative(instanceId, OnMatchAppsListsDelegate);
            }
        }

        /// <summary>
        /// Subclasses can replace how the native object is created; the result must end up in self,
        /// or EnforceInitialized builds again on its next call.
        /// </summary>
        protected virtual void ConstructNative(int instance, OnMatchAppsLists onMatchAppsLists) {
            self = CrossPromoComponent_Construct(instance, onMatchAppsLists);
        }

        public void SetAppListEnhancedGame(string enhancedGameAppList) {
            CrossPromoComponent_SetAppListEnhancedGame(self, enhancedGameAppList);
        }

        /// <summary>
        /// Runs before any instance or static member is used, so the map, the counter and the
        /// callback delegate are ready before EnforceInitialized first runs.
        /// </summary>
        static CrossPromoComponent() {
            instancesIdMap = new Dictionary<int, CrossPromoComponent>();
            nextInstanceId = 1;
            OnMatchAppsListsDelegate = MatchAppsListsStatic;
        }
    }
}
