/*
 * Wraps a native in-game browser as an engine component and turns its native callbacks into
 * managed events. OnStart looks at the ads component: if its network is already Running, it calls
 * GameManager.deInitCustomNetwork and initialises the browser in that call's callback. Otherwise
 * it subscribes to PropertyChanged and initialises once NetworkState becomes Running.
 * initInGameBrowser builds the native object once and registers the component in a static table
 * under a fresh instance id. Static callback methods receive that id from native code, look up the
 * component and raise the matching event unless it has been disposed. The remaining methods
 * forward to native entry points through the handle held in self, and OnDestroy unregisters the
 * id, drops the language subscription and destroys the native object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using System.ComponentModel;
using Ixtarex.Native;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Synchronization;

namespace Ixtarex.Engine
{
	[Component("Online Platform/Browser", false)]
	[KeepInHeadlessMode(false)]
	public partial class BrowserComponent : Component, IDisposable, INativeReference
	{
		static BrowserComponent dup;

		/// <summary>
		/// The components by the instance id native code hands back to the callbacks.
		/// </summary>
		static readonly System.Collections.Generic.Dictionary<int, BrowserComponent> instances = new System.Collections.Generic.Dictionary<int, BrowserComponent>();
		/// <summary>
		/// Ids come from a pre-increment, so the first browser gets 1 and 0 is never registered; a
		/// component that never initialised keeps instanceId 0, and its OnDestroy removes nothing
		/// from the table.
		/// </summary>
		static int nextInstanceId;
		int instanceId;
		
		public string MarketingUrl { get; private set; }

		#region NEWS
		/// <summary>
		/// Set once the native browser has been built and initialised. It makes initInGameBrowser
		/// run only once even if both the PropertyChanged path and the DeinitAdsCallback path reach
		/// it. It also gates language forwarding and the unsubscribe in OnDestroy.
		/// </summary>
		bool inGameBrowserInitialized;
		string lastOnRefreshChannel;
		/// <summary>
		/// Only read by the debug log in OnRefreshNews within this class.
		/// </summary>
		string lastOnRefreshNewsUrl;
		/// <summary>
		/// Receives the unread news count exactly as native code reports it through OnRefreshNews.
		/// </summary>
		public delegate void NewsRefreshedHandler(int unreadNews);
		NewsRefreshedHandler	_NewsRefreshed;

		/// <summary>
		/// Explicit add and remove over a private backing field, so the static callback
		/// OnRefreshNews can invoke the field on the instance it finds by id; the other events
		/// below follow the same pattern.
		/// </summary>
		public event NewsRefreshedHandler NewsRefreshed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				_NewsRefreshed+=value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_NewsRefreshed-=value;
			}
		}

		public delegate void FacebookShareLinkHandler(string p1);
		FacebookShareLinkHandler	_FacebookShareLink;

		public event FacebookShareLinkHandler FacebookShareLink
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				_FacebookShareLink+=value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_FacebookShareLink-=value;
			}
		}

		public delegate void ModalWebViewHandler(string p1, string p2);
		ModalWebViewHandler	_ModalWebView;

		public event ModalWebViewHandler ModalWebView
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				_ModalWebView+=value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_ModalWebView-=value;
			}
		}

		/// <summary>
		/// rewardType and delivered are passed through unchanged from the native OnReward callback.
		/// </summary>
		public delegate void RewardReceivedHandler(string rewardType, bool delivered);
		RewardReceivedHandler	_RewardReceived;

		public event RewardReceivedHandler RewardReceived
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				_RewardReceived+=value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_RewardReceived-=value;
			}
		}

		/// <summary>
		/// Raised from OnIgbStart with no payload; IgbExited is its counterpart from OnIgbExit.
		/// </summary>
		public delegate void IgbStartedHandler();
		IgbStartedHandler	_IgbStarted;

		public event IgbStartedHandler IgbStarted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				_IgbStarted+=value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_IgbStarted-=value;
			}
		}

		public delegate void IgbExitedHandler();
		IgbExitedHandler	_IgbExited;

		public event IgbExitedHandler IgbExited
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				_IgbExited+=value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_IgbExited-=value;
			}
		}

		/// <summary>
		/// onScreen is the one-byte native bool delivered to OnFreemiumIgpStateChanged.
		/// </summary>
		public delegate void FreemiumIgpStateChangedHandler(bool onScreen);
		FreemiumIgpStateChangedHandler	_FreemiumIgpStateChanged;

		public event FreemiumIgpStateChangedHandler FreemiumIgpStateChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				_FreemiumIgpStateChanged+=value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_FreemiumIgpStateChanged-=value;
			}
		}
		#endregion
		#region URL_OPENED
		/// <summary>
		/// Unlike the events above, this one is raised in managed code by OpenUrl, with the
		/// component as sender and the URL as argument, not by a native callback.
		/// </summary>
		EventHandler<string> _URLOpened;
		public event EventHandler<string> URLOpened
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				_URLOpened+=value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_URLOpened-=value;
			}
		}
		#endregion

		/// <summary>
		/// Delegates handed to native code are held in static fields so they stay reachable for the
		/// process lifetime. Without these references the garbage collector could reclaim them
		/// while native code still holds their function pointers.
		/// </summary>
		static OnRefreshNewsCallback OnRefreshNewsDelegate;
		static OnFacebookShareLinkCallback OnFacebookShareLinkDelegate;
		static OnModalWebViewCallback OnModalWebViewDelegate;
		static OnRewardCallback OnRewardDelegate;
		static OnIgbStartCallback OnIgbStartDelegate;
		static OnIgbExitCallback OnIgbExitDelegate;
		static OnFreemiumIgpStateChangedCallback OnFreemiumIgpStateChangedDelegate;

		#region ctor-dtor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BrowserComponent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static BrowserComponent()
		{
			OnRefreshNewsDelegate=OnRefreshNews;
			OnFacebookShareLinkDelegate=OnFacebookShareLink;
			OnModalWebViewDelegate=OnModalWebView;
			OnRewardDelegate=OnReward;
			OnIgbStartDelegate=OnIgbStart;
			OnIgbExitDelegate=OnIgbExit;
			OnFreemiumIgpStateChangedDelegate=OnFreemiumIgpStateChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			{
				var game=GameManager._Instance;
				if(game!=null)
				{
					var ads=game._Ads;
					if(ads!=null)
					{
						// With the network already Running, the browser is initialised only after
						// the custom network has been deinitialised and DeinitAdsCallback is
						// called back.
						if(ads.NetworkState==NetworkState.Running)
						{
							GameManager.deInitCustomNetwork(DeinitAdsCallback);
						} else
						{
							if(XDebug.logAll)
								ads.Log.Debug("BrowserComponent.Ads waiting for PropertyChanged...");
							// Otherwise the component waits; Ads_PropertyChanged unsubscribes
							// itself and initialises the browser when NetworkState reaches
							// Running.
							ads.PropertyChanged+=Ads_PropertyChanged;
						}
					}
				}
			}
		}

		/// <summary>
		/// Makes the device's browser, which calls back with this component's instance id, and
		/// initialises it with the game's definition and language.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void initInGameBrowser()
		{
			// A second call returns early, so the native object, instance id and language
			// subscription are created once per component.
			if(inGameBrowserInitialized)
				return;
			instanceId = ++nextInstanceId;
			// Registered before the native object exists, so a callback that arrives during or
			// right after construction already finds the component.
			instances[instanceId] = this;
			// ConstructNative stores the native handle in self; it must come before
			// InitInGameBrowser_private, which passes (nint)this and would otherwise send 0.
			ConstructNative(instanceId, OnRefreshNewsDelegate, OnFacebookShareLinkDelegate, OnModalWebViewDelegate, OnRewardDelegate, OnIgbStartDelegate, OnIgbExitDelegate, OnFreemiumIgpStateChangedDelegate);
			var defs = GameApplication.Instance.Defs;
			// Localization may be missing; then the language code goes out as an empty string and
			// the index as 0.
			var language = World.Localization?.Language;
			// Null values are replaced before marshalling; for example, a null MarketingUrl is
			// sent as an empty base URL and a null IgpVersion as an empty version.
			InitInGameBrowser_private("", GameApplication.IgpVersion ?? "", language?.LanguageCode ?? "", language?.LanguageIndex ?? 0, defs?.ClientID ?? "", MarketingUrl ?? "", "", 0, "", "", defs?.BundleId ?? "", "", "");
			inGameBrowserInitialized = true;
			// Subscribed only after initialisation, matching the inGameBrowserInitialized check in
			// OnDestroy that removes it.
			if(World.Localization != null)
				World.Localization.LanguageChanged += Localization_LanguageChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if(XDebug.logAll)
				Log.Debug("BrowserComponent.dtor");
			instances.Remove(instanceId);
			if(inGameBrowserInitialized && World?.Localization != null)
				World.Localization.LanguageChanged -= Localization_LanguageChanged;
			Dispose2(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Ads_PropertyChanged(Component sender, string propertyName)
		{
			if(XDebug.logAll)
				Log.Write("BrowserComponent.Ads_PropertyChanged sender {}, propertyName {}", sender, propertyName);
			if(propertyName=="NetworkState")
			{
				var ads=(sender as AdsComponent)??GameManager._Instance._Ads;
				if(ads!=null)
				{
					var nstate=ads.NetworkState;
					if(XDebug.logAll)
						Log.Write("BrowserComponent.Ads_PropertyChanged ads.NetworkState {}", nstate);
					if(nstate==NetworkState.Running)
					{
						// Unsubscribes before initialising, so further NetworkState changes do not
						// reach initInGameBrowser again.
						ads.PropertyChanged-=Ads_PropertyChanged;
						initInGameBrowser();
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DeinitAdsCallback()
		{
			if(XDebug.logAll)
				Log.Debug("BrowserComponent.DeinitAdsCallback");
			initInGameBrowser();
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Authentication_OpenSessionSucceeded(AuthenticationComponent sender, Session session)
		{
			if(XDebug.logAll)
				sender.Log.Write("BrowserComponent.Authentication.OpenSessionSucceded userId {}, session {}", session.userId, session);
			checkBanStateAndArchivedMarketingSite(session);
		}

		/// <summary>
		/// A session fully banned is reported as the user's ban; the marketing site stays the one
		/// the browser was initialised with.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void checkBanStateAndArchivedMarketingSite(Session session)
		{
			// Acts only when the whole session is fully banned, and passes the first BannedFrom
			// entry that is itself fully banned.
			if(session.IsFullyBanned)
				OnUserBanned(session, session.BannedFroms.Find(b => b.IsFullyBanned));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnUserBanned(object sender, BannedFrom e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnUpgradeRequired(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Localization_LanguageChanged(Culture? from, Culture to)
		{
			if(inGameBrowserInitialized)
			{
				Utils.parseIndexForNativeIGB(to.ToString(), (index) =>
				{
					SetGameLanguage_private(to.ToString(), index);
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OpenUrl(string url, bool ingame = true)
		{
			OpenURL_private(url, ingame);
			_URLOpened?.Invoke(this, url);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OpenFacebook()
		{
			ShowFacebookPage(false);
		}

		/// <summary>
		/// The localization of the component's world.
		/// </summary>
		LocalizationComponent Localization
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return World.Localization; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowMoreGames()
		{
			Utils.parseIndexForNativeIGB(Localization.Language.ToString(), (index) =>
			{
				ShowMoreGames_private(GameApplication.IgpVersion, index);
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowGameReview()
		{
			if(BrowserComponent_CanShowNativeReviewPrompt((nint)this))
				ShowNativeReviewPrompt();
			else
				ShowGameReview(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowGameUpdate()
		{
			ShowGameUpdate(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowPrivacyPolicy()
		{
			ShowPrivacyPolicy_private();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowTermsOfUse()
		{
			ShowTermsOfUse_private();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowEULA()
		{
			ShowEULA_private();
		}

		#region native callbacks
		/// <summary>
		/// MonoPInvokeCallback marks the method as callable from native code under ahead-of-time
		/// compilation. Such callbacks must be static, which is why the instance is recovered
		/// through the id.
		/// </summary>
		[MonoTouch.MonoPInvokeCallback(typeof(OnRefreshNewsCallback))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void OnRefreshNews(int instance, int unreadNews)
		{
			// Native code passes back the instance id given at construction; a component
			// destroyed since has none.
			BrowserComponent impl;
			if(!instances.TryGetValue(instance, out impl))
				return;
			if(XDebug.logAll)
				impl.Log.Write("BrowserComponent.OnRefreshNews unreadNews {}, url {}, instance {}, impl {}, impl._NewsRefreshed {}", unreadNews, impl.lastOnRefreshNewsUrl, instance, impl, (!impl.disposed?impl._NewsRefreshed+"":""));
			// Events are dropped once disposed, because native code can still call back after
			// OnDestroy.
			if(!impl.disposed)
				impl._NewsRefreshed?.Invoke(unreadNews);
		}

		/// <summary>
		/// Parameter order and types must match what native code calls; the first argument is
		/// always the instance id given to BrowserComponent_Construct.
		/// </summary>
		public delegate void OnRefreshNewsCallback(int instance, int unreadNews);

		[MonoTouch.MonoPInvokeCallback(typeof(OnFacebookShareLinkCallback))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void OnFacebookShareLink(int instance, string p1)
		{
			BrowserComponent impl;
			if(!instances.TryGetValue(instance, out impl))
				return;
			if(XDebug.logAll)
				impl.Log.Write("BrowserComponent.OnFacebookShareLink p1 {}, instance {}, impl {}, impl._FacebookShareLink {}", p1, instance, impl, (!impl.disposed?impl._FacebookShareLink+"":""));
			if(!impl.disposed)
				impl._FacebookShareLink?.Invoke(p1);
		}

		public delegate void OnFacebookShareLinkCallback(int instance, string p1);

		[MonoTouch.MonoPInvokeCallback(typeof(OnModalWebViewCallback))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void OnModalWebView(int instance, string p1, string p2)
		{
			BrowserComponent impl;
			if(!instances.TryGetValue(instance, out impl))
				return;
			if(XDebug.logAll)
				impl.Log.Write("BrowserComponent.OnModalWebView p1 {}, p2 {}, instance {}, impl {}, impl._ModalWebView {}", p1, p2, instance, impl, (!impl.disposed?impl._ModalWebView+"":""));
			if(!impl.disposed)
				impl._ModalWebView?.Invoke(p1, p2);
		}

		public delegate void OnModalWebViewCallback(int instance, string p1, string p2);

		[MonoTouch.MonoPInvokeCallback(typeof(OnRewardCallback))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void OnReward(int instance, string rewardType, bool delivered)
		{
			BrowserComponent impl;
			if(!instances.TryGetValue(instance, out impl))
				return;
			if(XDebug.logAll)
				impl.Log.Write("BrowserComponent.OnReward rewardType {}, delivered {}, instance {}, impl {}, impl._RewardReceived {}", rewardType, delivered, instance, impl, (!impl.disposed?impl._RewardReceived+"":""));
			if(!impl.disposed)
				impl._RewardReceived?.Invoke(rewardType, delivered);
		}

		/// <summary>
		/// MarshalAs U1 makes the bool a single byte, the C bool layout the native side uses,
		/// rather than the default four-byte Win32 BOOL.
		/// </summary>
		public delegate void OnRewardCallback(int instance, string rewardType, [MarshalAs(UnmanagedType.U1)] bool delivered);

		[MonoTouch.MonoPInvokeCallback(typeof(OnIgbStartCallback))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void OnIgbStart(int instance)
		{
			BrowserComponent impl;
			if(!instances.TryGetValue(instance, out impl))
				return;
			if(XDebug.logAll)
				impl.Log.Write("BrowserComponent.OnIgbStart instance {}, impl {}, impl._IgbStarted {}", instance, impl, (!impl.disposed?impl._IgbStarted+"":""));
			if(!impl.disposed)
				impl._IgbStarted?.Invoke();
		}

		public delegate void OnIgbStartCallback(int instance);

		[MonoTouch.MonoPInvokeCallback(typeof(OnIgbExitCallback))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void OnIgbExit(int instance)
		{
			BrowserComponent impl;
			if(!instances.TryGetValue(instance, out impl))
				return;
			if(XDebug.logAll)
				impl.Log.Write("BrowserComponent.OnIgbExit instance {}, impl {}, impl._IgbExited {}", instance, impl, (!impl.disposed?impl._IgbExited+"":""));
			if(!impl.disposed)
				impl._IgbExited?.Invoke();
		}

		public delegate void OnIgbExitCallback(int instance);

		[MonoTouch.MonoPInvokeCallback(typeof(OnFreemiumIgpStateChangedCallback))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void OnFreemiumIgpStateChanged(int instance, bool onScreen)
		{
			BrowserComponent impl;
			if(!instances.TryGetValue(instance, out impl))
				return;
			if(XDebug.logAll)
				impl.Log.Write("BrowserComponent.OnFreemiumIgpStateChanged onScreen {}, instance {}, impl {}, impl._FreemiumIgpStateChanged {}", onScreen, instance, impl, (!impl.disposed?impl._FreemiumIgpStateChanged+"":""));
			if(!impl.disposed)
				impl._FreemiumIgpStateChanged?.Invoke(onScreen);
		}

		public delegate void OnFreemiumIgpStateChangedCallback(int instance, [MarshalAs(UnmanagedType.U1)] bool onScreen);
		#endregion

		#region user age
		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetUserAgeThreadSafe(int userAge)
		{
			lock(this)
			{
				try { SetUserAge_private(userAge); }
				catch(Exception iexc)
				{ Ixtarex.Log.Error("Badly formatted user age " + userAge, exception: iexc); }
			}
		}
		#endregion

		#region user gender
		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetUserGenderThreadSafe(string gender)
		{
			lock(this)
			{
				try { SetUserGender_private(gender); }
				catch(Exception iexc)
				{ Ixtarex.Log.Error("Badly formatted user gender " + gender, exception: iexc); }
			}
		}
		#endregion

		[Ixtarex.Templates.TemplateIgnore(true)]
		nint self;

		[Ixtarex.Templates.TemplateIgnore(true)]
		nint INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return self; }
		}

		/// <summary>
		/// The native browser of the component, which the native calls take.
		/// </summary>
		public static explicit operator nint(BrowserComponent component)
		{
			// Every native wrapper below passes the component through this conversion. A null
			// component throws NullReferenceException, and a component not yet constructed or
			// already disposed yields 0.
			return component.self;
		}
		/// <summary>
		/// Raised by Dispose2 just before the native object is destroyed, and only when disposing
		/// is true and a handle exists.
		/// </summary>
		Action	disposing;
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{{
				disposing+=value;
			}}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{{
				disposing-=value;
			}}
		}
		bool autoDestroy;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(nint _self, bool autoDestroy = true)
		{
			self=_self;
			this.autoDestroy=autoDestroy;
		}

		/// <summary>
		/// Set on the first Dispose2 call; it makes later calls no-ops and makes native callbacks
		/// drop their events.
		/// </summary>
		bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CloseHandle()
		{
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			{{
				CloseHandle();
			}}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			CloseHandle();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			if(!disposed)
			{
				disposed=true;
				if(self!=0)
				{
					{
						if(disposing)
						{
							if(XDebug.logAll)
								Log.Debug("BrowserComponent.Dispose2");
							this.disposing?.Invoke();
						}
					}
					BrowserComponent_Destruct(self);					self=0;
				}
			}
		}

		/// <summary>
		/// "__Internal" resolves the entry point in the running executable itself, where the native
		/// library is statically linked, rather than in a separate dynamic library.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_Destruct(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(
			int instanceId, OnRefreshNewsCallback refreshNewsCallback, OnFacebookShareLinkCallback facebookShareLinkCallback, OnModalWebViewCallback modalWebViewCallback, OnRewardCallback rewardCallback, OnIgbStartCallback igbStartCallback, OnIgbExitCallback igbExitCallback, OnFreemiumIgpStateChangedCallback freemiumIgpStateChangedCallback
		)
		{
			var self = BrowserComponent_Construct(
			instanceId, refreshNewsCallback, facebookShareLinkCallback, modalWebViewCallback, rewardCallback, igbStartCallback, igbExitCallback, freemiumIgpStateChangedCallback);
			InitSelf(self, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitInGameBrowser_private(string gameCode, string gameVersion, string gameLanguage, int gameLanguageIndex, string clientId, string baseUrl, string anonymous, int userAge, string apiKey, string domainName, string appId, string hdidfv, string xboxID)
		{
			BrowserComponent_InitInGameBrowser_private((nint)this, gameCode, gameVersion, gameLanguage, gameLanguageIndex, clientId, baseUrl, anonymous, userAge, apiKey, domainName, appId, hdidfv, xboxID);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_Construct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern nint BrowserComponent_Construct(
			 int instanceId, OnRefreshNewsCallback refreshNewsCallback, OnFacebookShareLinkCallback facebookShareLinkCallback, OnModalWebViewCallback modalWebViewCallback, OnRewardCallback rewardCallback, OnIgbStartCallback igbStartCallback, OnIgbExitCallback igbExitCallback, OnFreemiumIgpStateChangedCallback freemiumIgpStateChangedCallback
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_InitInGameBrowser_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_InitInGameBrowser_private(nint self, string gameCode, string gameVersion, string gameLanguage, int gameLanguageIndex, string clientId, string baseUrl, string anonymous, int userAge, string apiKey, string domainName, string appId, string hdidfv, string xboxID);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OpenURL_private(string url, [MarshalAs(UnmanagedType.U1)] bool ingame)
		{
			BrowserComponent_OpenURL_private((nint)this, url, ingame);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_OpenURL_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_OpenURL_private(nint self, string url, [MarshalAs(UnmanagedType.U1)] bool ingame);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowCustomerCare()
		{
			BrowserComponent_ShowCustomerCare((nint)this);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowCustomerCare")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowCustomerCare(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowCustomerCareWithBanType(int type)
		{
			BrowserComponent_ShowCustomerCareWithBanType((nint)this, type);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowCustomerCareWithBanType")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowCustomerCareWithBanType(nint self, int type);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowNews()
		{
			BrowserComponent_ShowNews((nint)this);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowNews")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowNews(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowForum()
		{
			BrowserComponent_ShowForum((nint)this);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowForum")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowForum(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ShowTermsOfUse_private()
		{
			BrowserComponent_ShowTermsOfUse_private((nint)this);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowTermsOfUse_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowTermsOfUse_private(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ShowPrivacyPolicy_private()
		{
			BrowserComponent_ShowPrivacyPolicy_private((nint)this);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowPrivacyPolicy_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowPrivacyPolicy_private(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ShowEULA_private()
		{
			BrowserComponent_ShowEULA_private((nint)this);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowEULA_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowEULA_private(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowFacebookShare([MarshalAs(UnmanagedType.U1)] bool showInExternalBrowser)
		{
			BrowserComponent_ShowFacebookShare((nint)this, showInExternalBrowser);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowFacebookShare")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowFacebookShare(nint self, [MarshalAs(UnmanagedType.U1)] bool showInExternalBrowser);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowFacebookPage([MarshalAs(UnmanagedType.U1)] bool showInExternalBrowser)
		{
			BrowserComponent_ShowFacebookPage((nint)this, showInExternalBrowser);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowFacebookPage")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowFacebookPage(nint self, [MarshalAs(UnmanagedType.U1)] bool showInExternalBrowser);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowGameUpdate([MarshalAs(UnmanagedType.U1)] bool showInExternalBrowser)
		{
			BrowserComponent_ShowGameUpdate((nint)this, showInExternalBrowser);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowGameUpdate")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowGameUpdate(nint self, [MarshalAs(UnmanagedType.U1)] bool showInExternalBrowser);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowGameReview([MarshalAs(UnmanagedType.U1)] bool showInExternalBrowser)
		{
			BrowserComponent_ShowGameReview((nint)this, showInExternalBrowser);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowGameReview")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowGameReview(nint self, [MarshalAs(UnmanagedType.U1)] bool showInExternalBrowser);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowNativeReviewPrompt()
		{
			BrowserComponent_ShowNativeReviewPrompt((nint)this);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowNativeReviewPrompt")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowNativeReviewPrompt(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_CanShowNativeReviewPrompt")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool BrowserComponent_CanShowNativeReviewPrompt(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ShowMoreGames_private(string version, int langIndex)
		{
			BrowserComponent_ShowMoreGames_private((nint)this, version, langIndex);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowMoreGames_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowMoreGames_private(nint self, string version, int langIndex);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshNews()
		{
			BrowserComponent_RefreshNews((nint)this);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_RefreshNews")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_RefreshNews(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetFacebookShareLink([MarshalAs(UnmanagedType.U1)] bool showInExternalBrowser)
		{
			BrowserComponent_GetFacebookShareLink((nint)this, showInExternalBrowser);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_GetFacebookShareLink")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_GetFacebookShareLink(nint self, [MarshalAs(UnmanagedType.U1)] bool showInExternalBrowser);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void QuitIGB()
		{
			BrowserComponent_QuitIGB((nint)this);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_QuitIGB")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_QuitIGB(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowModalWebView(string jsonParams, nint webView)
		{
			BrowserComponent_ShowModalWebView((nint)this, jsonParams, webView);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_ShowModalWebView")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_ShowModalWebView(nint self, string jsonParams, nint webView);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelModalWebView()
		{
			BrowserComponent_CancelModalWebView((nint)this);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_CancelModalWebView")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_CancelModalWebView(nint self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetGameLanguage_private(string language, int languageIndex)
		{
			BrowserComponent_SetGameLanguage_private((nint)this, language, languageIndex);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_SetGameLanguage_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_SetGameLanguage_private(nint self, string language, int languageIndex);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetBaseURL_private(string baseURL)
		{
			BrowserComponent_SetBaseURL_private((nint)this, baseURL);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_SetBaseURL_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_SetBaseURL_private(nint self, string baseURL);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetUserAge_private(int userAge)
		{
			BrowserComponent_SetUserAge_private((nint)this, userAge);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_SetUserAge_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_SetUserAge_private(nint self, int userAge);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetUserGender_private(string gender)
		{
			BrowserComponent_SetUserGender_private((nint)this, gender);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_SetUserGender_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_SetUserGender_private(nint self, string gender);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetCredential_private(string type, string id)
		{
			BrowserComponent_SetCredential_private((nint)this, type, id);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_SetCredential_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_SetCredential_private(nint self, string type, string id);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetHelpShiftButtonState_private([MarshalAs(UnmanagedType.U1)] bool isChatButtonActive)
		{
			BrowserComponent_SetHelpShiftButtonState_private((nint)this, isChatButtonActive);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_SetHelpShiftButtonState_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void BrowserComponent_SetHelpShiftButtonState_private(nint self, [MarshalAs(UnmanagedType.U1)] bool isChatButtonActive);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_GetNumberOfUnreadNews")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern int BrowserComponent_GetNumberOfUnreadNews(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_GetIsInGameBrowserInitialized")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool BrowserComponent_GetIsInGameBrowserInitialized(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "BrowserComponent_GetIsInGameBrowserDisplayed")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool BrowserComponent_GetIsInGameBrowserDisplayed(nint self);

		public int NumberOfUnreadNews
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return BrowserComponent_GetNumberOfUnreadNews((nint)this); }
		}

		public bool IsInGameBrowserInitialized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return BrowserComponent_GetIsInGameBrowserInitialized((nint)this); }
		}

		public bool IsInGameBrowserDisplayed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return BrowserComponent_GetIsInGameBrowserDisplayed((nint)this); }
		}
	}
}
