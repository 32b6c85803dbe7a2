/*
 * Binds a scene component to one native menu object that loads a movie file. The constructor
 * creates the native object and keeps its handle, and each instance call passes that handle to an
 * imported native function. The component lifecycle drives the movie. Starting loads the file and
 * watches data changes for reloads. Each update advances the movie and then sends events that
 * managed code queued. Rendering after the 3D pass draws it, and stopping or destroying unloads or
 * releases it. Managed values reach the movie as ActionScript values. Property queries are
 * answered from a class named by a string, with values kept in a local dictionary.
 */
namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using Ixtarex.Sequences;
    using Ixtarex.Templates;
    using Ixtarex.Util;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;

    /// <summary>
    /// One instance owns one native menu handle from construction until disposal; the padding,
    /// viewport-ratio and invoke-delegate members are static and touch no handle.
    /// </summary>
    [Component("UI/Menu", false)]
    [Scriptable]
    [KeepInHeadlessMode(false)]
    public class MenuComponent : Component, IPropertyProvider, ILoadingScreenProvider, IDisposable, INativeReference, IFastAccess
    {
        /// <summary>
        /// Type name resolved by Type.GetType on every property query; null means the menu reports
        /// no properties.
        /// </summary>
        private string reflectedClass;
        private string reflectedPropertySetEvent;
        private EventHandler propertyProviderChanged;
        private string nativeClass;
        private bool dispatchEventOnNativeClass;
        private bool reloadOnStop;
        private bool visibleInAllViews;
        private string file;
        /// <summary>
        /// Events sent through DispatchEvent with queue set wait here, first in first out, until
        /// the next OnUpdate passes them on.
        /// </summary>
        private Queue<Tuple<string, object>> eventsToDispatch = new Queue<Tuple<string, object>>();
        private ASValue DelegateReturn;
        private static OnInvokeDelegateFunction OnInvokeDelegateDelegate;
        private static int nextFuncID = 0;
        private static Dictionary<int, NativeEventOrFunction> allNativeEventOrFunctions = new Dictionary<int, NativeEventOrFunction>();
        private Dictionary<string, NativeEventOrFunction> nativeEventOrFunctions = new Dictionary<string, NativeEventOrFunction>();
        /// <summary>
        /// Per localisation id, the string-format holders tied to movie characters; RemoveCharacter
        /// strips a closing character's holders from every list.
        /// </summary>
        private Dictionary<LocId, List<StringFormatHolder>> mRegisteredStrings = new Dictionary<LocId, List<StringFormatHolder>>();
        private static readonly string[] emptyArray;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Shape of the callback native code invokes: a delegate handle and an argument pointer in,
        /// a pointer out.
        /// </summary>
        public delegate IntPtr OnInvokeDelegateFunction(int delegateHandle, IntPtr argument);

        /// <summary>
        /// Pairs a name with the delegates bound to it, tagged as a function or an event, together
        /// with its numeric id and owning menu.
        /// </summary>
        private class NativeEventOrFunction
        {
            public NativeType Type;
            public int FuncID;
            public string Name;
            public List<Delegate> Delegates;
            public MenuComponent Owner;

            public enum NativeType
            {
                Function = 0,
                Event = 1,
            }
        }

        /// <summary>
        /// Every import below takes the menu handle as self, except Construct and the padding,
        /// viewport-ratio and invoke-delegate ones, which act on state shared by all menus.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MenuComponent_Construct();

        /// <summary>
        /// Bools cross as one byte (U1) both as results and as parameters, since the default
        /// marshalling of bool uses four bytes.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuComponent_GetLoaded(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_LoadFromFile_private(IntPtr self, string fileName);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_Unload_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuComponent_GetToggleOverrideViewportScreenRatio();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_SetToggleOverrideViewportScreenRatio([MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float MenuComponent_GetTargetViewportScreenRatio();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_SetTargetViewportScreenRatio(float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_SetPadding(int paddingLeft, int paddingRight, int paddingTop, int paddingBottom);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MenuComponent_GetPaddingLeft();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MenuComponent_GetPaddingRight();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MenuComponent_GetPaddingTop();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MenuComponent_GetPaddingBottom();

        /// <summary>
        /// Native code keeps the function pointer made from this delegate, so the delegate must
        /// stay referenced on the managed side for as long as native code may call it.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_SetOnInvokeDelegate(OnInvokeDelegateFunction onInvokeDelegate);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_Update_private(IntPtr self, float dt);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_Render_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_ShowPopup_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool isShown);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_Activate_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_Deactivate_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_DispatchEventFromJson_private(IntPtr self, string eventID, string dataJson);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_DispatchEventFromASValue_private(IntPtr self, string eventID, IntPtr data);

        /// <summary>
        /// Same dispatch with a package and a class name added; DispatchEvent uses it when
        /// dispatching on the native class.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_DispatchEventFromASValue_private0(IntPtr self, string eventID, IntPtr data, string packageName, string className);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuComponent_OverrideNativeFunction_private(IntPtr self, string packageName, string className, string funcName, int delegateHandle);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuComponent_AddEventListener_private(IntPtr self, string eventName, int delegateHandle);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuComponent_RemoveEventListener_private(IntPtr self, string eventName);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MenuComponent_FindClass_private(IntPtr self, string packageName, string className);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MenuComponent_GetRenderPriority(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_SetRenderPriority(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuComponent_GetTextBufferingEnabled(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_SetTextBufferingEnabled(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_GetViewport(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_RaiseActionScriptException(IntPtr self, string message);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuComponent_ResetInputs_private(IntPtr self);

        /// <summary>
        /// Setting the class raises PropertyProviderChanged so that listeners read the property
        /// names again; the name itself is only resolved when a query below runs.
        /// </summary>
        public string ReflectedClass { set { reflectedClass = value; propertyProviderChanged?.Invoke(this, EventArgs.Empty); } }

        public string ReflectedPropertySetEvent { set { reflectedPropertySetEvent = value; } }

        /// <summary>
        /// Values are stored by name without checking them against the reflected class, so any name
        /// is accepted and overwrites an earlier value.
        /// </summary>
        public void SetPropertyValue(string name, object value)
        {
            this.propertyValues[name] = value;
        }

        private Dictionary<string, object> propertyValues = new Dictionary<string, object>();

        /// <summary>
        /// The menu provides the properties of its reflected class.
        /// </summary>
        private System.Reflection.PropertyInfo ReflectedProperty(string name)
        {
            // Type.GetType returns null for a name it cannot resolve, so an unknown class makes
            // every lookup come back empty rather than throw; a name without an assembly qualifier
            // is only found in the calling assembly or the core library.
            Type type = this.reflectedClass == null ? null : Type.GetType(this.reflectedClass);
            return type == null ? null : type.GetProperty(name);
        }

        public IEnumerable<string> GetPropertyNames()
        {
            Type type = this.reflectedClass == null ? null : Type.GetType(this.reflectedClass);
            // GetProperties with no flags lists public instance and static properties; with no
            // resolvable class the sequence is empty.
            return type == null ? Enumerable.Empty<string>() : type.GetProperties().Select(p => p.Name);
        }

        public bool ProvidesAllUnknownProperties()
        {
            // Names outside the reflected class are never claimed, so HasProperty alone decides
            // what the menu provides.
            return false;
        }

        public bool HasProperty(string name)
        {
            // True only when the reflected class has a public property of this exact name; values
            // set under other names still read back through GetPropertyValue.
            return ReflectedProperty(name) != null;
        }

        public Type GetPropertyType(string name)
        {
            return ReflectedProperty(name)?.PropertyType;
        }

        public object GetPropertyValue(string name)
        {
            // Reads the local store, not the reflected class: a name never set yields null even
            // when the class declares it.
            object value;
            this.propertyValues.TryGetValue(name, out value);
            return value;
        }

        public IEnumerable<Attribute> GetPropertyAttributes(string name)
        {
            System.Reflection.PropertyInfo property = ReflectedProperty(name);
            // Inherited attributes are included by GetCustomAttributes(true); an unknown name
            // gives an empty sequence rather than null.
            return property == null ? Enumerable.Empty<Attribute>() : property.GetCustomAttributes(true).Cast<Attribute>();
        }

        public event EventHandler PropertyProviderChanged
        {
            add
            {
                propertyProviderChanged += value;
            }
            remove
            {
                propertyProviderChanged -= value;
            }
        }

        public string NativeClass { set { nativeClass = value; } }

        public bool DispatchEventOnNativeClass { set { dispatchEventOnNativeClass = value; } }

        public bool ReloadOnStop { get { return reloadOnStop; } set { reloadOnStop = value; } }

        /// <summary>
        /// The native object is created at once, so even a menu that never starts holds a handle
        /// until it is disposed.
        /// </summary>
        public MenuComponent()
        {
            ConstructNative();
        }

        private void World_AppFocusLost()
        {
        }

        private void World_AppFocusGained()
        {
        }

        private void MenuComponent_Disposing()
        {
        }

        private void NativeSimulateKeyboardWillShow()
        {
        }

        private void NativeSimulateKeyboardWillHide()
        {
        }

        private void InputManager_KeyboardWillShow(object sender, KeyboardEventArgs e)
        {
        }

        private void InputManager_KeyboardWillHide(object sender, KeyboardEventArgs e)
        {
        }

        private void Ads_AdExpandMRAIDBanner(object sender, AdsComponent.AdMRAIDEventData e)
        {
        }

        private void Ads_AdCloseMRAIDBanner(object sender, AdsComponent.AdMRAIDEventData e)
        {
        }

        private void Popups_PopupShown(object sender, bool e)
        {
        }

        private void Popups_PopupClosed(object sender, bool e)
        {
        }

        private void Ads_AdView(object sender, AdsComponent.AdEventData e)
        {
        }

        private void Ads_AdFinished(object sender, AdsComponent.AdEventData e)
        {
        }

        /// <summary>
        /// The movie is loaded when the menu starts, and again when its file changes in the data.
        /// </summary>
        public override void OnStart()
        {
            // The handler is removed again in OnStop, so a stopped menu ignores data changes.
            GameApplication.Instance.DataChanged += GameApplication_DataChanged;
            Reload();
        }

        private void UninitPopup()
        {
        }

        private void UninitAds()
        {
        }

        /// <summary>
        /// A menu that reloads on stop lets its movie go, to load it afresh when it starts again.
        /// </summary>
        public override void OnStop()
        {
            GameApplication.Instance.DataChanged -= GameApplication_DataChanged;
            // Without ReloadOnStop the movie stays loaded across a stop, and the next OnStart
            // unloads and loads it again through Reload anyway.
            if (reloadOnStop && Loaded)
            {
                OnMenuUnloading();
                Unload_private();
                OnMenuUnloaded();
            }
        }

        protected override void OnDestroy()
        {
            // Destruction releases the native object through the same path as Dispose; a later
            // second Dispose does nothing.
            Dispose();
        }

        private void World_PlayModeChanged(object sender, PlayModeChangedEventArgs e)
        {
        }

        private void GameApplication_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
        {
            // The match is a case-insensitive suffix test on the changed path. With file
            // "menus/main.swf", a change to "Data/Menus/MAIN.SWF" reloads, and so does any path
            // ending in the same text. A null file or a null path never reloads.
            if (file != null && e.FilePath != null && e.FilePath.EndsWith(file, StringComparison.OrdinalIgnoreCase))
                Reload();
        }

        /// <summary>
        /// The movie loaded is let go, then the menu's file is loaded (when it has one).
        /// </summary>
        private void Reload()
        {
            // Unloading first keeps one movie per handle; each hook pair wraps its native call, so
            // subclasses see Unloading before it and Unloaded after it.
            if (Loaded)
            {
                OnMenuUnloading();
                Unload_private();
                OnMenuUnloaded();
            }
            // A null or empty file leaves the menu unloaded once any previous movie is released.
            if (!string.IsNullOrEmpty(file))
            {
                OnMenuLoading();
                LoadFromFile_private(file);
                OnMenuLoaded();
            }
        }

        protected virtual void OnMenuLoading()
        {
        }

        protected virtual void OnMenuLoaded()
        {
        }

        /// <summary>
        /// The movie advances by the world's frame time, then the events queued since the last
        /// frame are dispatched in their order.
        /// </summary>
        public override void OnUpdate()
        {
            // The movie advances before queued events go out, so the events reach the state it has
            // after this frame's step.
            Update_private(World.DeltaTime);
            // The count is checked on every pass, so an event queued while draining is still
            // dispatched in this same frame.
            while (eventsToDispatch.Count > 0)
            {
                Tuple<string, object> e = eventsToDispatch.Dequeue();
                DispatchEvent(e.Item1, e.Item2);
            }
        }

        [Browsable(false)]
        [TemplateIgnore(false)]
        public bool VisibleInAllViews
        {
            set
            {
                visibleInAllViews = value;
            }
        }

        /// <summary>
        /// Menus are drawn over the 3D scene: in the main view, or in every view when visible in
        /// all of them.
        /// </summary>
        public override void OnAfter3DRender(RenderInfo renderInfo)
        {
            if (visibleInAllViews || renderInfo.IsMainView)
                Render_private();
        }

        protected virtual void OnMenuUnloading()
        {
        }

        protected virtual void OnMenuUnloaded()
        {
        }
        /// <summary>
        /// A new file is loaded at once when the menu runs, else when it starts.
        /// </summary>
        [FileName("GameSWF", "*.swf")]
        public string File
        {
            get { return file; }
            set
            {
                // Assigning the same name again still reloads while the menu is active.
                file = value;
                // An inactive menu only stores the name, and the Reload in OnStart loads it.
                if (Active)
                    Reload();
            }
        }

        public override void OnActivate()
        {
            Activate_private();
        }

        public override void OnDeactivate()
        {
            Deactivate_private();
        }

        /// <summary>
        /// A queued event is dispatched with the next frame's update.
        /// </summary>
        public void DispatchEvent(string eventID, object data, bool queue)
        {
            // Dispatch without the queue calls the virtual overload at once. Queued events reach
            // that same overload a frame later, so an override sees both paths.
            if (queue)
                eventsToDispatch.Enqueue(Tuple.Create(eventID, data));
            else
                DispatchEvent(eventID, data);
        }

        /// <summary>
        /// The data goes to the movie as an ActionScript value; on the native class (package and
        /// class of its full name) when the menu dispatches there.
        /// </summary>
        [Scriptable]
        public virtual void DispatchEvent(string eventID, object data)
        {
            IntPtr value = getNativeValueFromCLRValue(data);
            // The split is at the last dot. "A.B.Menu" gives package "A.B" and class "Menu". With
            // no dot, dot is -1, so the package is empty and the whole name is the class.
            int dot = nativeClass == null ? -1 : nativeClass.LastIndexOf('.');
            // Both conditions are needed. ConstructNative always sets a native class, so in
            // practice the flag alone chooses between the two native calls.
            if (dispatchEventOnNativeClass && nativeClass != null)
                DispatchEventFromASValue_private(eventID, value, dot < 0 ? "" : nativeClass.Substring(0, dot), nativeClass.Substring(dot + 1));
            else
                DispatchEventFromASValue_private(eventID, value);
        }

        public void RemoveNativeFunctionOverride(string funcName)
        {
        }

        public void RemoveNativeFunctionOverride(object key)
        {
        }

        public void RemoveEventListener(object key)
        {
        }

        public void RemoveEventListener(Delegate del)
        {
        }

        private void RegisterNativeEventOrFunction(NativeEventOrFunction.NativeType type, string funcName, Delegate del, bool removePreviousOverrides, bool replaceOnlyMatchingDelegate)
        {
        }

        private void ApplyNativeEventOrFunction(NativeEventOrFunction nativeEventOrFunction)
        {
        }

        private void RemoveNativeEventOrFunction(Delegate del)
        {
        }

        private void RemoveNativeEventOrFunction(string name)
        {
        }

        private void RemoveNativeEventOrFunction(NativeEventOrFunction nativeEventOrFunction)
        {
        }

        private void NativePointcut(string location, object data)
        {
        }

        private void NativePurchaseIapItem(string itemId)
        {
        }

        private void NativePurchaseOfflineItem(string itemId, int quantity)
        {
        }

        private void NativeOpenUrl(string url, bool isInGame)
        {
        }

        private void NativeOpenFacebook()
        {
        }

        public void ReloadAllStringTable(Culture? from = default(Culture?), Culture? to = default(Culture?))
        {
        }

        /// <summary>
        /// Holders are matched to a closing character by CharacterHandle in RemoveCharacter.
        /// </summary>
        public class StringFormatHolder
        {
            private ASCharacter characterHandle;
            private List<object> @params = new List<object>();

            public ASCharacter CharacterHandle { set { characterHandle = value; } get { return characterHandle; } }

            public List<object> Params { get; private set; }
        }

        /// <summary>
        /// A character that closes takes the string formats registered on it along.
        /// </summary>
        internal void RemoveCharacter(long characterRef, ASCharacter character)
        {
            // Lists stay in the dictionary even when emptied; only their entries for this
            // character are removed.
            foreach (List<StringFormatHolder> holders in mRegisteredStrings.Values)
            {
                holders.RemoveAll(holder => holder.CharacterHandle == character);
            }
        }

        /// <summary>
        /// A screen point as the movie sees it: relative to the menu's viewport.
        /// </summary>
        internal Vector2 position2WorldPosition(Vector2 screenPosition)
        {
            // With a viewport whose Min is (100, 50), screen point (300, 200) becomes (200, 150).
            return screenPosition - Viewport.Min;
        }

        /// <summary>
        /// A CLR value as a native ActionScript value of this menu.
        /// </summary>
        internal IntPtr getNativeValueFromCLRValue(object value)
        {
            // The ASValue is bound to this menu, and only its native pointer is returned to the
            // caller.
            return ((INativeReference)new ASValue(this, value)).Self;
        }

        private void CleanDeadCharacterHandles(List<StringFormatHolder> holders)
        {
        }

        private void Localization_LanguageChanged(Culture? from, Culture to)
        {
        }

        private void NativeSetLanguage(string lang)
        {
        }

        private void NativeSetLanguageWithCallback(string lang, string callback)
        {
        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            // Zero after disposal, which Loaded checks before calling into native code.
            get { return self; }
        }

        protected event Action Disposing;

        [TemplateIgnore(true)]
        private IntPtr self;
        private Action disposingHandler;
        private bool autoDestroy;
        private bool disposed;
        /// <summary>
        /// Installs a native handle. When one is already held and the new one is marked
        /// auto-destroy, the old native object is destructed first. The flag then decides whether
        /// disposal destructs the new one.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            if (this.self != IntPtr.Zero && autoDestroy)
                this.CloseHandle();
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Destructs without clearing self; InitSelf overwrites the field and Dispose2 zeroes it
        /// right after.
        /// </summary>
        private void CloseHandle()
        {
            if (this.self != IntPtr.Zero)
                MenuComponent_Destruct(this.self);
        }

        void IDisposable.Dispose()
        {
            // Both Dispose entry points dispose with disposing set, then skip finalisation.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the menu (see Dispose2).
        /// </summary>
        protected void Dispose(bool disposing)
        {
            this.Dispose2(disposing);
        }

        protected virtual void Dispose2(bool disposing)
        {
            // The disposed flag turns each later call into a no-op, so OnDestroy followed by an
            // explicit Dispose does nothing the second time.
            if (!this.disposed)
            {
                // The Disposing event fires only when disposing is true.
                if (disposing)
                {
                    this.Disposing?.Invoke();
                }

                // A handle installed without autoDestroy is not destructed here; either way the
                // field is cleared, so Loaded reads false afterward.
                if (this.autoDestroy && this.self != IntPtr.Zero)
                {
                    this.CloseHandle();
                }
                this.self = IntPtr.Zero;
                this.disposed = true;
            }
        }

        protected virtual void ConstructNative()
        {
            // Runs from the constructor, so an override runs before the derived constructor's
            // body. The native class defaults to the full name of the type GetRootClass returns
            // for this runtime type.
            this.InitSelf(MenuComponent_Construct());
            this.NativeClass = this.GetType().GetRootClass().FullName;
        }

        protected void LoadFromFile_private(string fileName)
        {
            MenuComponent_LoadFromFile_private(this.self, fileName);
        }

        protected void Unload_private()
        {
            MenuComponent_Unload_private(this.self);
        }

        /// <summary>
        /// Padding members are static and pass no handle, so their values are shared by every menu.
        /// </summary>
        public static int PaddingRight { get { return MenuComponent_GetPaddingRight(); } }

        public static bool ToggleOverrideViewportScreenRatio
        {
            set
            {
                MenuComponent_SetToggleOverrideViewportScreenRatio(value);
            }
        }

        public static int PaddingLeft { get { return MenuComponent_GetPaddingLeft(); } }

        public bool TextBufferingEnabled
        {
            set
            {
                // The setter writes through to the native object, and no value is cached on the
                // managed side.
                MenuComponent_SetTextBufferingEnabled(this.self, value);
            }
        }

        public static int PaddingTop { get { return MenuComponent_GetPaddingTop(); } }

        public static int PaddingBottom { get { return MenuComponent_GetPaddingBottom(); } }

        public static void SetPadding(int paddingLeft, int paddingRight, int paddingTop, int paddingBottom)
        {
            MenuComponent_SetPadding(paddingLeft, paddingRight, paddingTop, paddingBottom);
        }

        public static void SetOnInvokeDelegate(OnInvokeDelegateFunction onInvokeDelegate)
        {
            MenuComponent_SetOnInvokeDelegate(onInvokeDelegate);
        }

        protected void Update_private(float dt)
        {
            MenuComponent_Update_private(this.self, dt);
        }

        protected void Render_private()
        {
            MenuComponent_Render_private(this.self);
        }

        protected void ShowPopup_private(bool isShown)
        {
            MenuComponent_ShowPopup_private(this.self, isShown);
        }

        protected void Activate_private()
        {
            MenuComponent_Activate_private(this.self);
        }

        protected void Deactivate_private()
        {
            MenuComponent_Deactivate_private(this.self);
        }

        protected void DispatchEventFromJson_private(string eventID, string dataJson)
        {
            MenuComponent_DispatchEventFromJson_private(this.self, eventID, dataJson);
        }

        protected void DispatchEventFromASValue_private(string eventID, IntPtr data)
        {
            MenuComponent_DispatchEventFromASValue_private(this.self, eventID, data);
        }

        protected void DispatchEventFromASValue_private(string eventID, IntPtr data,
            string packageName, string className)
        {
            MenuComponent_DispatchEventFromASValue_private0(this.self, eventID, data, packageName, className);
        }

        public int RenderPriority { set { MenuComponent_SetRenderPriority(this.self, value); } }

        /// <summary>
        /// The zero check keeps a disposed menu from passing a null handle to native code.
        /// </summary>
        public bool Loaded { get { return this.self != IntPtr.Zero && MenuComponent_GetLoaded(this.self); } }

        public static float TargetViewportScreenRatio { set { MenuComponent_SetTargetViewportScreenRatio(value); } }

        public void RaiseActionScriptException(string message)
        {
            MenuComponent_RaiseActionScriptException(this.self, message);
        }

        protected void ResetInputs_private()
        {
            MenuComponent_ResetInputs_private(this.self);
        }

        public AxisBox2 Viewport
        {
            get
            {
                // An unmanaged buffer the size of AxisBox2 receives the native result and is
                // copied into a managed struct. It is freed in finally, even if the native call
                // throws.
                IntPtr ret = Marshal.AllocHGlobal(Marshal.SizeOf<AxisBox2>());
                try
                {
                    MenuComponent_GetViewport(this.self, ret);
                    return Marshal.PtrToStructure<AxisBox2>(ret);
                }
                finally
                {
                    Marshal.FreeHGlobal(ret);
                }
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
