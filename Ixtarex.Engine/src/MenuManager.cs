/*
 * Connects managed game code to a native menu engine that is linked into the same executable. Most
 * public static wrappers pass their arguments unchanged to a Cdecl entry point of the same name.
 * Before any member is first used, the static constructor registers managed handlers for render,
 * loading and screen events. When the engine calls those handlers, they relay to the public
 * BeforeRender and AfterRender fields and to the ScreenConnected and ScreenDisconnected events.
 * The static constructor and the font, texture, file and zip setters keep the delegates they pass
 * to native code in static fields, so the garbage collector cannot reclaim them while the engine
 * still holds their function pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MonoTouch;

namespace Ixtarex.Engine
{
    /// <summary>
    /// All state and behaviour are static, so every caller in the process shares one set of engine
    /// callbacks and settings.
    /// </summary>
    public class MenuManager
    {
        /// <summary>
        /// Handlers are combined into screenConnectedAction in the order they subscribe, and all of
        /// them run each time the engine reports a connection through OnScreenConnected.
        /// </summary>
        public static event Action ScreenConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                screenConnectedAction += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Removing a handler that was never added leaves the list unchanged. Removing the
                // last one sets the field back to null, and the invoke site handles that with ?. .
                screenConnectedAction -= value;
            }
        }

        /// <summary>
        /// Mirrors ScreenConnected: handlers are kept in screenDisconnectedAction and run from
        /// OnScreenDisconnected.
        /// </summary>
        public static event Action ScreenDisconnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                screenDisconnectedAction += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                screenDisconnectedAction -= value;
            }
        }

        /// <summary>
        /// Backing list for ScreenConnected. It is null until the first handler subscribes.
        /// </summary>
        private static Action screenConnectedAction;

        private static Action screenDisconnectedAction;

        /// <summary>
        /// Keeps the delegate passed through SetPushZip reachable, because the engine holds only a
        /// function pointer to it and a collected delegate would leave that pointer invalid.
        /// </summary>
        private static PushZip pushZipDelegate;

        private static PopZip popZipDelegate;

        /// <summary>
        /// Protected and static, so derived classes can read the font-parameter callback installed
        /// by SetGetFontParamsProc; the field also keeps that delegate alive while native code uses
        /// it.
        /// </summary>
        protected static GetFontParamProc GetFontParamsDelegate;

        /// <summary>
        /// Filled by the static constructor with OnGameSwfBeforeRender, so the engine's
        /// before-render pointer stays valid for the life of the process.
        /// </summary>
        protected static OnGameSwfRenderProc GameSwfBeforeRenderDelegate;

        /// <summary>
        /// Public field rather than event: any code may assign or combine handlers directly.
        /// OnGameSwfBeforeRender calls it on each before-render notification from the engine, and a
        /// null value means nothing runs.
        /// </summary>
        public static OnGameSwfRenderProc BeforeRender;

        protected static OnGameSwfRenderProc GameSwfAfterRenderDelegate;

        /// <summary>
        /// Counterpart of BeforeRender, called from OnGameSwfAfterRender. Null is skipped the same
        /// way.
        /// </summary>
        public static OnGameSwfRenderProc AfterRender;

        protected static GetTextureProc GetTextureDelegate;

        private static int pushedZipCount;

        /// <summary>
        /// needsBuildOnWin crosses the boundary as a single byte, so the native side must declare
        /// it as a one-byte bool.
        /// </summary>
        public delegate bool PushZip(string relativePath, [MarshalAs(UnmanagedType.U1)] bool needsBuildOnWin);

        public delegate void PopZip();

        /// <summary>
        /// The native structure arrives as a raw IntPtr. No managed layout is declared for it here,
        /// so the callback has to access it through that pointer.
        /// </summary>
        public delegate int GetFontParamProc(string name, int size, IntPtr nativeStruct);

        /// <summary>
        /// The engine asks for a file by path, and the callback answers with a native pointer; the
        /// managed side keeps no track of what that pointer refers to.
        /// </summary>
        public delegate IntPtr OnGetFile(string path);

        protected static OnGetFile OnGetFileDelegate;

        public delegate void OnLoading();

        protected static OnLoading OnBeginLoadingDelegate;

        protected static OnLoading OnEndLoadingDelegate;

        public delegate void OnGameSwfRenderProc();

        public delegate void OnHyperlink(string url);

        protected static OnHyperlink OnHyperlinkDelegate;

        public delegate void OnScreenConnectedFunction();

        protected static OnScreenConnectedFunction OnScreenConnectedDelegate;

        public delegate void OnScreenDisconnectedFunction();

        protected static OnScreenDisconnectedFunction OnScreenDisconnectedDelegate;

        /// <summary>
        /// Maps an export name to a native texture handle returned as an IntPtr. SetGetTextureProc
        /// installs it.
        /// </summary>
        public delegate IntPtr GetTextureProc(string exportName);

        /// <summary>
        /// "__Internal" resolves the symbol in the executable itself rather than in a separate
        /// library, so every native entry point here must be linked into the app binary. The Cdecl
        /// calling convention must match the native declarations.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_InitTargets(IntPtr rt1, IntPtr rt2);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_OverrideText(string id, string text);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_ClearFonts();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetHyperlinkCallback(OnHyperlink onHyperlink);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetGetFontParamsProc(GetFontParamProc getFontParamProc);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetOnGameSwfRenderEventProc(OnGameSwfRenderProc onGameSwfBeforeRenderProc, OnGameSwfRenderProc onGameSwfAfterRenderProc);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetOnGetFile_private(OnGetFile onGetFile);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetOnLoading(OnLoading onBeginLoading, OnLoading onEndLoading);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetGetTextureProc(GetTextureProc getTextureProc);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MenuManager_GetFont(int idx);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MenuManager_GetFontCount();

        /// <summary>
        /// There are two native reset entry points because C-style symbols cannot be overloaded.
        /// The public ResetMenuTexts overloads choose between them by whether a table name is
        /// given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_ResetMenuTexts(string tableName);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_ResetMenuTexts0();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MenuManager_GetIAPTimeLimit_private();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetPushZip(PushZip pushZipProc);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetPopZip(PopZip popZipProc);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetScreenConnectionCallbacks(OnScreenConnectedFunction connected, OnScreenDisconnectedFunction disconnected);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_RiseASElementEvent(string swfName, string elementName, string eventName);

        /// <summary>
        /// The return value is read as one byte, so the native function must return a one-byte
        /// bool. The default four-byte marshaling would misread it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuManager_IsElementActive(string swfName, string elementName);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_ExitAppAndroid();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_ShowCannotGoBack();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_RecordFpsStart(string fpsLabel);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_RecordFpsStop(string fpsLabel);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_RecordFpsPause();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_RecordFpsResume();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_IGBShowNews();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_IGBShowForum();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_IGBShowCustomerCare(int banType);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_IGBShowMoreGames();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_IGBOpenURL();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_IGBShowRating();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_IGBShowPrivacyPolicy();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_IGBShowGameUpdate();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_IGBShowEula();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuManager_GetUseLowResMenu();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetUseLowResMenu([MarshalAs(UnmanagedType.U1)] bool useLowResMenu);

        /// <summary>
        /// The glyph size is exchanged through a raw pointer rather than a marshaled struct, so the
        /// native side reads the bytes at that address directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_GetGlyphTextureSize(IntPtr ret);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetGlyphTextureSize(IntPtr size);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float MenuManager_GetFontScale();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetFontScale(float fontScale);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuManager_GetInvertAlignmentRTL();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetInvertAlignmentRTL([MarshalAs(UnmanagedType.U1)] bool invertAlignmentRTL);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuManager_showPlusOneButton(int size, int annotation, int left, int top);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_hidePlusOneButton();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MenuManager_getPlusOneButtonStatus();

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MenuManager()
        {
            // The engine calls back around its drawing of the menus, as it loads and as a screen
            // comes and goes.
            GameSwfBeforeRenderDelegate = OnGameSwfBeforeRender;
            GameSwfAfterRenderDelegate = OnGameSwfAfterRender;
            // Each handler is stored in a static field before its pointer is handed over, because
            // the public Set* wrapper called here does not keep the delegate, and the static field
            // is what keeps it alive.
            SetOnGameSwfRenderEventProc(GameSwfBeforeRenderDelegate, GameSwfAfterRenderDelegate);
            OnBeginLoadingDelegate = BeginLoading;
            OnEndLoadingDelegate = EndLoading;
            // The engine calls the loading pair when it starts and finishes loading.
            SetOnLoading(OnBeginLoadingDelegate, OnEndLoadingDelegate);
            OnScreenConnectedDelegate = OnScreenConnected;
            OnScreenDisconnectedDelegate = OnScreenDisconnected;
            // After this call, engine screen notifications reach ScreenConnected and
            // ScreenDisconnected subscribers through OnScreenConnected and OnScreenDisconnected.
            SetScreenConnectionCallbacks(OnScreenConnectedDelegate, OnScreenDisconnectedDelegate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(PopZip))]
        private static void popZip()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WakeUp()
        {
        }

        /// <summary>
        /// The engine reaches this static method through a function pointer; MonoPInvokeCallback
        /// lets ahead-of-time compilation generate the wrapper that makes that native-to-managed
        /// call possible.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(OnGameSwfRenderProc))]
        private static void OnGameSwfBeforeRender()
        {
            // The field is read once per call, so handlers that change BeforeRender while it runs
            // affect only the next render.
            BeforeRender?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(OnGameSwfRenderProc))]
        private static void OnGameSwfAfterRender()
        {
            AfterRender?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(OnLoading))]
        internal static void BeginLoading()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(OnLoading))]
        internal static void EndLoading()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(OnHyperlink))]
        internal static void Hyperlink(string url)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(OnScreenConnectedFunction))]
        internal static void OnScreenConnected()
        {
            // The ?. call skips the invoke when no handler has subscribed, since the field stays
            // null until then.
            screenConnectedAction?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(OnScreenDisconnectedFunction))]
        internal static void OnScreenDisconnected()
        {
            // Runs every ScreenDisconnected handler in subscription order; an exception from one
            // stops the rest and propagates back toward the native caller.
            screenDisconnectedAction?.Invoke();
        }

        /// <summary>
        /// rt1 and rt2 are passed as opaque native pointers; nothing here checks them, so their
        /// validity is up to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitTargets(IntPtr rt1, IntPtr rt2)
        {
            MenuManager_InitTargets(rt1, rt2);
        }

        /// <summary>
        /// Passes id and text to the engine as marshaled strings; the managed side keeps no copy of
        /// the override.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OverrideText(string id, string text)
        {
            MenuManager_OverrideText(id, text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearFonts()
        {
            MenuManager_ClearFonts();
        }

        /// <summary>
        /// Nothing here stores onHyperlink, so the caller must keep the delegate reachable for as
        /// long as the engine may call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetHyperlinkCallback(OnHyperlink onHyperlink)
        {
            MenuManager_SetHyperlinkCallback(onHyperlink);
        }

        /// <summary>
        /// Stored before registration so the delegate is already rooted when native code first
        /// receives its pointer. A later call replaces both the stored delegate and the engine's
        /// pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGetFontParamsProc(GetFontParamProc getFontParamProc)
        {
            GetFontParamsDelegate = getFontParamProc;
            MenuManager_SetGetFontParamsProc(getFontParamProc);
        }

        /// <summary>
        /// This wrapper does not store the two delegates. The static constructor roots its own
        /// pair, and any other caller must keep theirs alive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetOnGameSwfRenderEventProc(OnGameSwfRenderProc onGameSwfBeforeRenderProc, OnGameSwfRenderProc onGameSwfAfterRenderProc)
        {
            MenuManager_SetOnGameSwfRenderEventProc(onGameSwfBeforeRenderProc, onGameSwfAfterRenderProc);
        }

        /// <summary>
        /// Protected, so only derived classes can install the file hook. Like the other storing
        /// setters, it keeps the delegate in a field for the engine's use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetOnGetFile_private(OnGetFile onGetFile)
        {
            OnGetFileDelegate = onGetFile;
            MenuManager_SetOnGetFile_private(onGetFile);
        }

        /// <summary>
        /// Same lifetime rule as SetOnGameSwfRenderEventProc: the delegates are passed through but
        /// not stored here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetOnLoading(OnLoading onBeginLoading, OnLoading onEndLoading)
        {
            MenuManager_SetOnLoading(onBeginLoading, onEndLoading);
        }

        /// <summary>
        /// Storing the delegate in GetTextureDelegate keeps it alive, and derived classes can read
        /// the current texture callback from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGetTextureProc(GetTextureProc getTextureProc)
        {
            GetTextureDelegate = getTextureProc;
            MenuManager_SetGetTextureProc(getTextureProc);
        }

        /// <summary>
        /// Resets the texts of the named table; the overload without arguments resets through a
        /// separate native entry point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResetMenuTexts(string tableName)
        {
            MenuManager_ResetMenuTexts(tableName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResetMenuTexts()
        {
            MenuManager_ResetMenuTexts0();
        }

        /// <summary>
        /// The zip callback pair is kept in private fields, so only these setters can replace the
        /// delegates the engine calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPushZip(PushZip pushZipProc)
        {
            pushZipDelegate = pushZipProc;
            MenuManager_SetPushZip(pushZipProc);
        }

        /// <summary>
        /// Replacing the pop handler also replaces the delegate kept alive, so the earlier one
        /// becomes collectable once nothing else refers to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPopZip(PopZip popZipProc)
        {
            popZipDelegate = popZipProc;
            MenuManager_SetPopZip(popZipProc);
        }

        /// <summary>
        /// Unlike the static constructor, this public entry point does not store connected or
        /// disconnected; callers passing their own delegates must keep them alive themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetScreenConnectionCallbacks(OnScreenConnectedFunction connected, OnScreenDisconnectedFunction disconnected)
        {
            MenuManager_SetScreenConnectionCallbacks(connected, disconnected);
        }

        /// <summary>
        /// Passes the three names straight through; no check on the managed side that swfName or
        /// elementName exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RiseASElementEvent(string swfName, string elementName, string eventName)
        {
            MenuManager_RiseASElementEvent(swfName, elementName, eventName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExitAppAndroid()
        {
            MenuManager_ExitAppAndroid();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowCannotGoBack()
        {
            MenuManager_ShowCannotGoBack();
        }

        /// <summary>
        /// Start and Stop take a label to name the recording, while Pause and Resume take none and
        /// act on the engine's current recording state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RecordFpsStart(string fpsLabel)
        {
            MenuManager_RecordFpsStart(fpsLabel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RecordFpsStop(string fpsLabel)
        {
            MenuManager_RecordFpsStop(fpsLabel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RecordFpsPause()
        {
            MenuManager_RecordFpsPause();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RecordFpsResume()
        {
            MenuManager_RecordFpsResume();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IGBShowNews()
        {
            MenuManager_IGBShowNews();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IGBShowForum()
        {
            MenuManager_IGBShowForum();
        }

        /// <summary>
        /// banType is forwarded as a plain int with no range check here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IGBShowCustomerCare(int banType)
        {
            MenuManager_IGBShowCustomerCare(banType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IGBShowMoreGames()
        {
            MenuManager_IGBShowMoreGames();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IGBOpenURL()
        {
            MenuManager_IGBOpenURL();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IGBShowRating()
        {
            MenuManager_IGBShowRating();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IGBShowPrivacyPolicy()
        {
            MenuManager_IGBShowPrivacyPolicy();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IGBShowGameUpdate()
        {
            MenuManager_IGBShowGameUpdate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IGBShowEula()
        {
            MenuManager_IGBShowEula();
        }

        /// <summary>
        /// size is a by-value parameter, so the pointer taken below refers to this method's own
        /// copy and stays valid only until the method returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGlyphTextureSize(Vector2 size)
        {
            // The unsafe block lets the code take the parameter's address without pinning, because
            // the copy lives on the stack and cannot be moved by the collector.
            unsafe { MenuManager_SetGlyphTextureSize((IntPtr)(&size)); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void hidePlusOneButton()
        {
            MenuManager_hidePlusOneButton();
        }

        /// <summary>
        /// Write-only: the value goes straight to the engine and nothing is cached here, so managed
        /// code cannot read back the current setting through this property.
        /// </summary>
        public static bool UseLowResMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                MenuManager_SetUseLowResMenu(value);
            }
        }

        /// <summary>
        /// Write-only like UseLowResMenu; each assignment is sent to the engine immediately, and
        /// the value is passed as given.
        /// </summary>
        public static float FontScale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                MenuManager_SetFontScale(value);
            }
        }

        /// <summary>
        /// Write-only; the flag crosses as a single byte, matching the one-byte marshaling of the
        /// native setter.
        /// </summary>
        public static bool InvertAlignmentRTL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                MenuManager_SetInvertAlignmentRTL(value);
            }
        }

        /// <summary>
        /// Instances carry no state of their own; every member they could reach is static and
        /// shared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MenuManager()
        {
        }
    }
}
