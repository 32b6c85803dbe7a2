/*
 * Wraps a native pop-up implementation reached through P/Invoke and drives it from the component
 * lifecycle. Each instance takes a process-wide integer id, registers itself in a static map, and
 * constructs its native object with that id and four static callbacks. When native code calls back
 * with the id, the static handler looks up the live instance and forwards to an instance method.
 * That method moves the pending or current pop-up id and raises the matching event. Init passes
 * the language and subscribes to CRM pointcut actions, whose first action shows a pop-up, and
 * OnUpdate pumps the native side. OnDestroy unsubscribes, unregisters the id and releases the
 * native handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using MonoTouch;

namespace Ixtarex.Engine
{
  [Component("Online Platform/Business/PopUps", false)]
  public class PopUpsComponent : CrmBaseComponent, IDisposable, INativeReference, IFastAccess
  {
    /// <summary>
    /// MarshalAs U1 makes each bool a single byte across the native boundary instead of the default
    /// four-byte BOOL.
    /// </summary>
    public delegate void OnPopupClosedCallback(int instance, [MarshalAs(UnmanagedType.U1)] bool animated);

    public delegate void OnPopupRedirectionCallback(int instance, string redirection);

    public delegate void OnPopupShownCallback(int instance, [MarshalAs(UnmanagedType.U1)] bool animated);

    public delegate void OnPopupWillNotShowCallback(int instance);

    private AdsComponent adsComponent;

    /// <summary>
    /// Lets the static callbacks, which receive only an id from native code, find the component it
    /// belongs to; shared by all instances.
    /// </summary>
    private static Dictionary<int, PopUpsComponent> instances;

    /// <summary>
    /// Last id handed out; it is pre-incremented, so the first component gets 1 and ids are not
    /// reused after removal.
    /// </summary>
    private static int currentId;

    private int selfId;

    private bool canShowFullscreen;

    /// <summary>
    /// Id passed to the most recent show request, kept until native code reports the pop-up shown
    /// or not shown.
    /// </summary>
    private string pendingPopupId;

    /// <summary>
    /// Id of the pop-up native code last reported shown; cleared when it closes.
    /// </summary>
    private string currentPopupId;

    /// <summary>
    /// Kept in static fields so the delegates handed to native code stay reachable and are not
    /// garbage-collected while native code may still call them.
    /// </summary>
    private static OnPopupRedirectionCallback OnPopupRedirectionDelegate;

    private static OnPopupClosedCallback OnPopupClosedDelegate;

    private static OnPopupShownCallback OnPopupShownDelegate;

    private static OnPopupWillNotShowCallback OnPopupWillNotShowDelegate;

    [TemplateIgnore(true)]
    private IntPtr self;

    /// <summary>
    /// Whether disposal destroys the native object or only forgets the handle.
    /// </summary>
    private bool autoDestroy;

    /// <summary>
    /// Set once by Dispose2; the static callbacks ignore instances with this set.
    /// </summary>
    private bool disposed;

    private static Dictionary<FastTokenKey, int> __FastAccessMap;

    /// <summary>
    /// Entry points are bound from "__Internal", the native code linked into the app itself, with
    /// the cdecl convention.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void PopUpsComponent_Destruct(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern IntPtr PopUpsComponent_Construct(int instanceId, OnPopupRedirectionCallback redirectionCallback, OnPopupShownCallback shownCallback, OnPopupClosedCallback closedCallback, OnPopupWillNotShowCallback willNotShowCallback);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void PopUpsComponent_Init_private(IntPtr self, string language);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void PopUpsComponent_Update_private(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void PopUpsComponent_ShowPopup_private(IntPtr self, string popupId, string json, string accessToken);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void PopUpsComponent_SetLanguage_private(IntPtr self, string language);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void PopUpsComponent_HidePopup(IntPtr self);

    /// <summary>
    /// Raised from the native callbacks after the pop-up ids have been updated.
    /// </summary>
    public event EventHandler PopupWillNotShow;

    public event EventHandler<bool> PopupShown;

    public event EventHandler<bool> PopupClosed;

    public event EventHandler<string> PopupRedirection;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AssignId()
    {
      selfId = ++currentId;
      // Indexer assignment, so a repeated id would overwrite rather than throw.
      instances[selfId] = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UnassignId()
    {
      // Once removed, a native callback carrying this id finds no instance and is dropped.
      instances.Remove(selfId);
    }

    [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetCanShowFullscreen(bool value)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PopUpsComponent()
    {
      // Must come first, because the id it assigns is passed to the native constructor.
      AssignId();
      ConstructNative(selfId, OnPopupRedirectionDelegate, OnPopupShownDelegate, OnPopupClosedDelegate, OnPopupWillNotShowDelegate);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Init()
    {
      base.Init();
      // If World, Localization or Language is null, the native side is initialised with a null
      // language code.
      Init_private(World?.Localization?.Language?.LanguageCode);
      // Subscribes only when a CRM instance exists; OnDestroy unsubscribes under the same check.
      if (CrmInstance != null)
        CrmInstance.PointcutActionTriggered += CRMComponent_PointcutActionTriggered;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Ads_AdRedirect(object sender, AdsComponent.AdRedirectionEventData e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Localization_LanguageChanged(Culture? from, Culture to)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PopUpsComponent_PopupWillNotShow(object sender, EventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PopUpsComponent_PopupClosed(object sender, bool e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStop()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnDestroy()
    {
      if (CrmInstance != null)
        CrmInstance.PointcutActionTriggered -= CRMComponent_PointcutActionTriggered;
      // Unregistering before the handle is released means a callback arriving afterwards finds no
      // instance.
      UnassignId();
      // Dispose2 sets disposed, so a later Dispose call returns early.
      Dispose2(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
      // Forwards each component update to the native object through the stored handle.
      Update_private();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
    private void HandleActionOnClient(string location, CRMComponent.TriggeredAction triggeredAction)
    {
      // The action's pop-up (its own id when it names none) with the action as its data.
      Ixtarex.OnlinePlatform.PointCutAction action = triggeredAction.Action;
      // When GetProvider() returns null the native call gets a null access token;
      // ShowPopup_private records the id as pending before calling native code.
      ShowPopup_private(action.PopupId ?? action.ID, Newtonsoft.Json.JsonConvert.SerializeObject(action), GetProvider()?.AccessToken);
    }

    /// <summary>
    /// The first action the CRM triggers on a pointcut shows its pop-up.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CRMComponent_PointcutActionTriggered(object sender, CRMComponent.PointcutActionTriggeredArgs args)
    {
      // An empty Actions list shows nothing, and any actions after the first are ignored here.
      if (args.Actions.Count > 0)
        HandleActionOnClient(args.location, args.Actions[0]);
    }

    [MonoPInvokeCallback(typeof(OnPopupRedirectionCallback))]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OnPopupRedirection(int instanceId, string redirection)
    {
      // The instance id given at construction; a component destroyed since has none.
      PopUpsComponent impl;
      // The disposed check also drops callbacks for an instance released through Dispose, which
      // leaves it registered in the map.
      if (instances.TryGetValue(instanceId, out impl) && !impl.disposed)
        impl.OnPopupRedirection(redirection);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnPopupRedirection(string redirection)
    {
      PopupRedirection?.Invoke(this, redirection);
    }

    [MonoPInvokeCallback(typeof(OnPopupClosedCallback))]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OnPopupClosed(int instanceId, bool animated)
    {
      // The instance id given at construction; a component destroyed since has none.
      PopUpsComponent impl;
      if (instances.TryGetValue(instanceId, out impl) && !impl.disposed)
        impl.OnPopupClosed(animated);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnPopupClosed(bool animated)
    {
      // The closed pop-up is no longer current, whatever id it had.
      currentPopupId = null;
      PopupClosed?.Invoke(this, animated);
    }

    [MonoPInvokeCallback(typeof(OnPopupShownCallback))]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OnPopupShown(int instanceId, bool animated)
    {
      // The instance id given at construction; a component destroyed since has none.
      PopUpsComponent impl;
      if (instances.TryGetValue(instanceId, out impl) && !impl.disposed)
        impl.OnPopupShown(animated);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnPopupShown(bool animated)
    {
      // Example: ShowPopup_private("a") made "a" pending; here "a" becomes current and pending is
      // cleared.
      currentPopupId = pendingPopupId;
      pendingPopupId = null;
      PopupShown?.Invoke(this, animated);
    }

    [MonoPInvokeCallback(typeof(OnPopupWillNotShowCallback))]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void OnPopupWillNotShow(int instanceId)
    {
      // The instance id given at construction; a component destroyed since has none.
      PopUpsComponent impl;
      if (instances.TryGetValue(instanceId, out impl) && !impl.disposed)
        impl.OnPopupWillNotShow();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnPopupWillNotShow()
    {
      // Only the pending id is cleared; a pop-up already current stays current.
      pendingPopupId = null;
      PopupWillNotShow?.Invoke(this, EventArgs.Empty);
    }

    [TemplateIgnore(true)]
    IntPtr INativeReference.Self
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return self;
      }
    }

    /// <summary>
    /// Raised only when Dispose2 runs with disposing true, before the native handle is released.
    /// </summary>
    protected event Action Disposing;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void InitSelf(IntPtr _self, bool autoDestroy = true)
    {
      // An existing handle is destroyed only when this call's autoDestroy is true; otherwise it is
      // simply replaced.
      if (self != IntPtr.Zero && autoDestroy)
        CloseHandle();
      self = _self;
      this.autoDestroy = autoDestroy;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CloseHandle()
    {
      // The zero check makes this a no-op once the handle has been cleared.
      if (self != IntPtr.Zero)
        PopUpsComponent_Destruct(self);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IDisposable.Dispose()
    {
      // Explicit interface call routes to the public Dispose, so both paths share one
      // implementation.
      Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      Dispose2(true);
      GC.SuppressFinalize(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose2(bool disposing)
    {
      // Makes disposal run at most once, e.g. OnDestroy followed by Dispose.
      if (disposed)
        return;
      disposed = true;
      if (disposing)
        Disposing?.Invoke();
      // With autoDestroy false the native object is left alive, but the handle is still forgotten
      // below.
      if (autoDestroy)
        CloseHandle();
      // From here INativeReference.Self reports IntPtr.Zero.
      self = IntPtr.Zero;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void ConstructNative(int instanceId, OnPopupRedirectionCallback redirectionCallback, OnPopupShownCallback shownCallback, OnPopupClosedCallback closedCallback, OnPopupWillNotShowCallback willNotShowCallback)
    {
      // Uses the default autoDestroy of true, so disposal destroys the native object.
      InitSelf(PopUpsComponent_Construct(instanceId, redirectionCallback, shownCallback, closedCallback, willNotShowCallback));
    }

    /// <summary>
    /// This and the wrappers below pass the stored handle as the first argument of the native call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void Init_private(string language)
    {
      PopUpsComponent_Init_private(self, language);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void Update_private()
    {
      PopUpsComponent_Update_private(self);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void ShowPopup_private(string popupId, string json, string accessToken)
    {
      // Set before the native call, so a shown or will-not-show callback delivered during that
      // call already sees this id.
      pendingPopupId = popupId;
      PopUpsComponent_ShowPopup_private(self, popupId, json, accessToken);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void SetLanguage_private(string language)
    {
      PopUpsComponent_SetLanguage_private(self, language);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HidePopup()
    {
      // Hiding is left to the native side; currentPopupId changes only when the closed callback
      // arrives.
      PopUpsComponent_HidePopup(self);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static PopUpsComponent()
    {
      // Runs once, before the first instance is constructed, so the map and delegates exist when
      // AssignId and ConstructNative use them.
      instances = new Dictionary<int, PopUpsComponent>();
      // Each method group binds to the static overload taking the instance id, since that is the
      // one matching the delegate signature.
      OnPopupRedirectionDelegate = OnPopupRedirection;
      OnPopupClosedDelegate = OnPopupClosed;
      OnPopupShownDelegate = OnPopupShown;
      OnPopupWillNotShowDelegate = OnPopupWillNotShow;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
    }
  }
}
