/*
 * Connects a native ads library to the engine's component model. OnCreate registers the component
 * in a static id table, creates the native object with two static callbacks, and hooks CRM,
 * profile and focus events; Init then sets the library up with the player's identity, language,
 * age and the CRM's ad configuration. Show, hide and check calls go straight to native functions
 * through the handle in self, while native events come back through OnAdEvent, which finds the
 * component by id and raises the matching managed event. Rewards from ads, CRM pointcut actions
 * and server calls all end up as RewardReceived. OnDestroy undoes the subscriptions, releases the
 * handle and removes the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.StandardCrm;
using Ixtarex.Util;
using Ixtarex.Synchronization;
using Newtonsoft.Json.Linq;
using Ixtarex.Templates;
using Ixtarex.Engine;
using MonoTouch;

namespace Ixtarex.Engine
{
		#pragma warning disable 0618

		[Component("Online Platform/Business/Ads", false)]
		public partial class AdsComponent : CrmBaseComponent, IDisposable, INativeReference, IFastAccess
		{
				#region shared vars
				/// <summary>
				/// Maps each live component's id to the component, so the static native callbacks,
				/// which get only an int, can find the managed object; entries are added in
				/// OnCreate and removed in OnDestroy.
				/// </summary>
				static Dictionary<int, AdsComponent> instances = new Dictionary<int, AdsComponent>();
				/// <summary>
				/// Next id to hand out; it only grows, so ids are not handed out twice while it
				/// counts up.
				/// </summary>
				static int currentId = 0;
				/// <summary>
				/// This component's key in instances; it is passed to the native constructor and
				/// comes back in every callback.
				/// </summary>
				private int selfId = 0;

				/// <summary>
				/// Platform name, then module name, to application id; read by OnGetAppId, and
				/// while it is null every lookup answers 0.
				/// </summary>
				private Dictionary<string, Dictionary<string, string>> appIdMap;

				/// <summary>
				/// Positioning per ad location; when ShowBanner finds the location here, the
				/// position and anchor its caller passed are ignored.
				/// </summary>
				private Dictionary<string, AdsComponent.BannerPositioning> bannerPositionings;

				/// <summary>
				/// Must run before ConstructNative, because the id it sets is the one native code
				/// will call back with.
				/// </summary>
				private void AssignId()
				{
						this.selfId = currentId++;
						instances.Add(this.selfId, this);
				}

				/// <summary>
				/// After this, native callbacks for the id find nothing: events are traced as
				/// errors and app-id requests answer 0.
				/// </summary>
				private void UnassignId()
				{
						instances.Remove(this.selfId);
				}

				[TemplateIgnore(false)]
				private Dictionary<string, Dictionary<string, string>> AppIdMap
				{
						set
						{
								appIdMap = value;
						}
				}

				[TemplateIgnore(false)]
				private Dictionary<string, AdsComponent.BannerPositioning> BannerPositionings
				{
						set
						{
								bannerPositionings = value;
						}
				}

				public event EventHandler<AdsComponent.AdEventData> AdLoaded;

				public event EventHandler<AdsComponent.AdEventData> AdView;

				public event EventHandler<AdsComponent.AdEventData> AdFinished;

				public event EventHandler<AdsComponent.AdErrorEventData> AdError;

				public event EventHandler<AdsComponent.AdEventData> AdClicked;

				public event EventHandler<AdsComponent.AdEventData> AdRequest;

				public event EventHandler<AdsComponent.AdEventData> AdChangedProvider;

				public event EventHandler<AdsComponent.AdRedirectionEventData> AdRedirect;

				public event EventHandler<AdsComponent.AdRewardEventData> AdReward;

				public event EventHandler<AdAvailabilityEvent> AdAvailable;

				public event EventHandler AdResumeUserMusic;

				public event EventHandler AdPauseUserMusic;

				public event EventHandler<AdsComponent.AdMRAIDEventData> AdExpandMRAIDBanner;

				public event EventHandler<AdsComponent.AdMRAIDEventData> AdCloseMRAIDBanner;

				public event EventHandler AgeReset;

				/// <summary>
				/// The birthdate is unknown again: listeners forget the age.
				/// </summary>
				private void ResetAge()
				{
						AgeReset?.Invoke(this, EventArgs.Empty);
				}

				public event EventHandler<int> AgeChanged;

				public event EventHandler<string> GenderChanged;

				public event EventHandler<RewardReceivedArgs> RewardReceived;

				private Dictionary<string, int> inventory
				{
						get;
				} = new Dictionary<string, int>();
				#endregion shared vars

				#region CRM data

				private Ixtarex.OnlinePlatform.StandardProfile standardProfile;

				private Connection connection;

				private ICrmStandardDataProvider provider;

				private TaskCompletionSource<bool> adsManagerInitialized;

				private DateTime birthdate;

				private string gender;

				private RewardReceivedArgs pendingRewardReceivedArgs;

				/// <summary>
				/// The game's CRM, told of each ad shown.
				/// </summary>
				private CRMComponent CRM
				{
						get { return CRMComponent.Instance; }
				}

				/// <summary>
				/// Location of the last ad that HandleAdsResult saw succeed; RecheckLastButton
				/// shows an interstitial there again, and it is null until one succeeds.
				/// </summary>
				private string lastButton;

				private bool canShowFullscreen;

				/// <summary>
				/// Static, so one delegate serves every component and stays referenced, and the
				/// garbage collector can't collect a delegate whose pointer was handed to native
				/// code.
				/// </summary>
				private static OnAdEventCallback OnAdRewardDelegate;

				private static GetAppIdCallback GetAppIdDelegate;

				[TemplateIgnore(true)]
				private nint self;

				/// <summary>
				/// The default DateTime means unknown: OnPropertyChanged then raises AgeReset
				/// instead of sending an age.
				/// </summary>
				[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
				public DateTime Birthdate
				{
						get;
						private set;
				}

				[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
				public string Gender
				{
						get;
						private set;
				}

				public int? Age
				{
						// Null when no age can be derived; Init and InitAdsManager_private then
						// send 0.
						get { return CrmStandardData.AgeOf(Birthdate); }
				}

				private NetworkState networkState;

				/// <summary>
				/// The ads network runs once the ads library is set up for the player; the in-game
				/// browser takes it down (GameManager.deInitCustomNetwork) before it starts.
				/// </summary>
				[TemplateIgnore(true)]
				public NetworkState NetworkState
				{
						get { return networkState; }
						internal set
						{
								// Raises a change only when the state really differs, so setting
								// Running twice notifies once.
								if (networkState == value)
										return;
								networkState = value;
								OnPropertChanged();
						}
				}

				#endregion

				/// <summary>
				/// Setting a non-null value raises RewardReceived at once; null only clears the
				/// stored value.
				/// </summary>
				[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
				RewardReceivedArgs PendingRewardReceivedArgs
				{
						set
						{
								this.pendingRewardReceivedArgs = value;
								if (value != null)
										RewardReceived?.Invoke(this, value);
						}
				}

				public AdsComponent()
				{
				}

				/// <summary>
				/// Copies the refreshed profile into Birthdate and Gender, then raises their change
				/// notices, which OnPropertyChanged turns into native age and gender calls.
				/// </summary>
				private void Provider_CrmStandardDataRefreshed(object sender, CrmStandardData e)
				{
						this.birthdate = e.Birthdate;
						this.gender = e.Gender.ToString();
						this.Birthdate = e.Birthdate;
						this.Gender = e.Gender;
						OnPropertyChanged("Birthdate");
						OnPropertyChanged("Gender");
				}

				/// <summary>
				/// The localization of the component's world.
				/// </summary>
				private LocalizationComponent Localization
				{
						get { return World.Localization; }
				}

				private void Localization_LanguageChanged(Culture? from, Culture to)
				{
						// The localized "unity_culture" entry is resolved through
						// CultureInfo.GetCultureInfo, which throws for an unknown culture name,
						// and its normalized name is sent to native code.
						this.UpdateLanguage_private(System.Globalization.CultureInfo.GetCultureInfo(Localization.Get("unity_culture")).ToString());
				}

				protected override void OnPropertyChanged(string propertyName)
				{
						// Before the component has started, or while properties are locked,
						// nothing is raised or forwarded, so profile updates in that window never
						// reach native code.
						if (!base.Started || base.LockProperties)
								return;
						base.OnPropertyChanged(propertyName);

						switch (propertyName)
						{
								case "Birthdate":
										if (this.Birthdate == default(DateTime))
										{
												ResetAge();
										}
										else
										{
												// Whole years, truncated: 7305 days / 365.25 = 20.0
												// gives 20, while 7300 days gives 19.98 and so 19.
												var age = DateTime.Now - this.Birthdate;
												this.SetAge_private((int)(age.TotalDays / 365.25));
										}
										break;
								case "Gender":
										this.SetGender_private(this.Gender);
										break;
						}
				}

				private void Instance_AppFocusLost()
				{
						this.Pause();
				}

				private void Instance_AppFocusGained()
				{
						this.Resume();
				}

				private void AdsComponent_ControlMessageReceived(object sender, JObject e)
				{
				}

				private void AdsComponent_AdFinished(object sender, AdEventData e)
				{
				}

				private void AdsComponent_AdError(object sender, AdErrorEventData e)
				{
				}

				protected override void OnDestroy()
				{
						var crm = CRMComponent.Instance;
						if (crm != null)
								crm.PointcutActionTriggered -= CrmComponent_OnPointCutActionTriggered;
						if (provider != null)
								provider.CrmStandardDataRefreshed -= Provider_CrmStandardDataRefreshed;
						if (World != null)
						{
								World.AppFocusLost -= Instance_AppFocusLost;
								World.AppFocusGained -= Instance_AppFocusGained;
						}
						// Must come before Dispose, which zeroes self, so the hide still reaches
						// the live native object.
						this.HideAd(AdsComponent.AdType.Banner);
						this.Dispose();
						// Done after the native object is freed, so a late native callback is
						// traced as an error rather than reaching a torn-down component.
						UnassignId();
						base.OnDestroy();
				}

				/// <summary>
				/// The ads library is made with the component (its events come back through OnAdEvent);
				/// it is set up for the player once the session is there.
				/// </summary>
				protected override void OnCreate()
				{
						// The id must exist before ConstructNative hands it to native code.
						AssignId();
						// Assigned only by the first component; later ones reuse the same
						// delegates.
						OnAdRewardDelegate = OnAdRewardDelegate ?? OnAdEvent;
						GetAppIdDelegate = GetAppIdDelegate ?? OnGetAppId;
						ConstructNative(selfId, OnAdRewardDelegate, GetAppIdDelegate);
						// CloseHandle and IDisposable.Dispose destroy the native object only when
						// this is true.
						autoDestroy = true;
						// With no provider, profile refreshes never update Birthdate or Gender.
						provider = CrmBaseComponent.GetProvider();
						if (provider != null)
								provider.CrmStandardDataRefreshed += Provider_CrmStandardDataRefreshed;
						if (World != null)
						{
								World.AppFocusLost += Instance_AppFocusLost;
								World.AppFocusGained += Instance_AppFocusGained;
						}
						var crm = CRMComponent.Instance;
						if (crm != null)
								crm.PointcutActionTriggered += CrmComponent_OnPointCutActionTriggered;
						base.OnCreate();
				}

				protected override void Init()
				{
						base.Init();
						var platform = World?.OnlinePlatform;
						string adsUrl = null;
						// A failing lookup is ignored, and the library is set up with a null
						// service address.
						try { adsUrl = OnlineService.AdsAgency.GetHostPort(); } catch (Exception) { }
						Init_private(FedId.FormattedCredential, Session.Credential.FormattedCredential, platform?.Datacenter,
								System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName, adsUrl, Age ?? 0);
						// With no CRM or no config, both maps reach native code as null.
						var crmData = CRMComponent.Instance?.CrmConfig;
						InitAdsManager_private(crmData?.PriorityOrderMap, crmData?.PlacementIdsMap, Age ?? 0);
						// Set only after both native init calls return.
						NetworkState = NetworkState.Running;
				}

				/// <summary>
				/// The ads library asks for the application id of an ad network on a platform.
				/// </summary>
				[MonoPInvokeCallback(typeof(GetAppIdCallback))]
				private static nint OnGetAppId(int instance, string platform, string module)
				{
						AdsComponent obj;
						Dictionary<string, string> ids;
						string id;
						// A null platform or module is looked up as an empty string, because
						// Dictionary keys can't be null; a miss at any level falls through to 0.
						if (instances.TryGetValue(instance, out obj) && obj.appIdMap != null && obj.appIdMap.TryGetValue(platform ?? string.Empty, out ids)
								&& ids.TryGetValue(module ?? string.Empty, out id))
								return Marshal.StringToHGlobalAnsi(id);
						// 0 is a null pointer to the caller: no id for this instance, platform or
						// module; a found id goes back as an unmanaged ANSI copy from
						// Marshal.StringToHGlobalAnsi.
						return 0;
				}

				/// <summary>
				/// Shows a full-screen ad at that location; a result other than SUCCESS means none was shown.
				/// </summary>
				public virtual AdsComponent.AdsResult ShowInterstitial(string adLocation)
				{
						AdsComponent.AdsResult result = AdsComponent_ShowInterstitial_private(self, adLocation);
						// Only a SUCCESS result records the location and tells the CRM.
						this.HandleAdsResult(adLocation, AdsComponent.AdType.Interstitial, result);
						return result;
				}

				/// <summary>
				/// Shows a banner at that location, where its positioning (or the given place) puts it.
				/// </summary>
				public void ShowBanner(string adLocation, float xPos = 0, float yPos = 0, AdsComponent.AdAnchor anchor = AdAnchor.BottomCenter)
				{
						BannerPositioning positioning;
						// The null check on adLocation is needed because TryGetValue throws on a
						// null key; a stored positioning replaces all three arguments.
						if (bannerPositionings != null && adLocation != null && bannerPositionings.TryGetValue(adLocation, out positioning))
						{
								xPos = positioning.BannerPositionX;
								yPos = positioning.BannerPositionY;
								anchor = positioning.BannerAnchor;
						}
						ShowBanner_private(adLocation, xPos, yPos, anchor);
				}

				/// <summary>
				/// Asks whether an ad of that type can be shown at that location (the answer also comes as
				/// AdAvailable).
				/// </summary>
				public AdsComponent.AdsResult CheckAdAvailable(AdsComponent.AdType type, string adLocation)
				{
						return AdsComponent_CheckAdAvailable_private(self, type, adLocation);
				}

				/// <summary>
				/// The back key goes to the ad on screen first; true when it took it.
				/// </summary>
				public bool HandleBackKey()
				{
						// A zero handle, before construction or after disposal, answers false
						// without calling native code.
						return self != 0 && AdsComponent_HandleBackKey_private(self);
				}

				protected virtual void HandleAdsResult(string adLocation, AdsComponent.AdType type, AdsComponent.AdsResult result)
				{
						// Any result other than SUCCESS leaves lastButton and the CRM untouched.
						if (!Equals(result, AdsComponent.AdsResult.SUCCESS)) return;

						this.lastButton = adLocation;
						// The CRM instance may be null, and then the show is only recorded in
						// lastButton.
						if (CRM != null)
								CRM.AdShown(adLocation);
				}

				/// <summary>
				/// Unlike ShowInterstitial, the result is only handed to HandleAdsResult, not
				/// returned.
				/// </summary>
				public virtual void ShowIncentivized(string adLocation)
				{
						AdsComponent.AdsResult result = this.ShowIncentivized_private(adLocation);
						this.HandleAdsResult(adLocation, AdsComponent.AdType.Incentivized, result);
				}

				#region Ads Manager

				[Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
				private void SetCanShowFullscreen(bool newState)
				{
						canShowFullscreen = newState;
				}

				/// <summary>
				/// On the server only, asks NotifyAdRewardReceived for a reward with source
				/// Finished, which AdRewardDelegateTask reports as RewardSource.Incentivized with
				/// an empty diff.
				/// </summary>
				[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Server, true, false)]
				public void ForceReward(string reward)
				{
						// Make sure we're running on the server
						if (!GameApplication.Instance.Args.Server)
								return;

						// Notify all clients
						this.NotifyAdRewardReceived(AdsComponent.BasicAdEventType_private.Finished);
				}

				[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Server, true, false)]
				public void ForceRewardWithQuantity(string item, int quantity)
				{
						// Make sure we're running on the server
						if (!GameApplication.Instance.Args.Server)
								return;

						// One-entry diff; a null item makes Dictionary.Add throw before anything
						// is raised.
						Dictionary<string, int> diff = new Dictionary<string, int>();
						diff.Add(item, quantity);
						// Raised as a Survey reward through the PendingRewardReceivedArgs setter.
						PendingRewardReceivedArgs = new RewardReceivedArgs(RewardSource.Survey, diff, false);
				}

				public void RecheckLastButton()
				{
						// Goes through ShowInterstitial_private, so on SUCCESS HandleAdsResult
						// notifies the CRM again for the same location; lastButton is null if no
						// ad has succeeded yet.
						this.HandleAdsResult(this.lastButton, AdsComponent.AdType.Interstitial, this.ShowInterstitial_private(this.lastButton));
				}

				/// <summary>
				/// Runs only on clients; isInit is false and the reward location stays null.
				/// </summary>
				[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Server, true, false)]
				private void NotifyAdRewardReceived(BasicAdEventType_private source)
				{
						// Make sure we're running on the client, since the Server
						// only sends the message
						if (GameApplication.Instance.Args.Server)
								return;

						// Notify
						AdRewardDelegateTask(source, false, default(CancellationToken));
				}

				protected virtual void CrmComponent_OnPointCutActionTriggered(object sender, CRMComponent.PointcutActionTriggeredArgs args)
				{
						// Get the reward content
						JObject data = JObject.Parse(args.TriggeredAction.RewardContent);
						// With {"diff":{"coins":5}} the inner object is used, giving coins = 5;
						// with {"gems":2}, or a diff that isn't an object, the whole object is the
						// diff; invalid JSON makes JObject.Parse throw.
						JObject diff = data["diff"] as JObject ?? data;
						// Handle it
						AdsComponent.RewardReceivedArgs rewardArgs = new AdsComponent.RewardReceivedArgs(AdsComponent.RewardSource.Survey, diff.ToObject<Dictionary<string, int>>(), false);

						this.PendingRewardReceivedArgs = rewardArgs;
				}

				#endregion

				/// <summary>
				/// The whole chain down to QueueEventTask is synchronous: handlers run inside the
				/// native callback, on its thread, before it returns.
				/// </summary>
				private void DispatchEvent(BasicAdEventType_private eventType, string eventData)
				{
						QueueEvent(eventType, eventData);
				}

				/* Queues an event to be reported at the next available frame */
				private void QueueEvent(BasicAdEventType_private eventType, string eventData)
				{
						// Push the event
						QueueEventTask(eventType, eventData, default(CancellationToken));
				}

				/// <summary>
				/// Reports a native ad event through the matching event of this component; a
				/// reward goes through AdRewardDelegateTask.
				/// </summary>
				private Task QueueEventTask(BasicAdEventType_private eventType, string eventData, CancellationToken ct)
				{
						// The token is default here, so it is never cancelled when reached from
						// QueueEvent.
						ct.ThrowIfCancellationRequested();
						// Null or empty data becomes an empty object, so every field of the event
						// data takes its default.
						var obj = string.IsNullOrEmpty(eventData) ? new JObject() : JObject.Parse(eventData);
						switch (eventType)
						{
								case BasicAdEventType_private.Loaded: AdLoaded?.Invoke(this, new AdEventData(obj)); break;
								case BasicAdEventType_private.View: AdView?.Invoke(this, new AdEventData(obj)); break;
								case BasicAdEventType_private.Clicked: AdClicked?.Invoke(this, new AdEventData(obj)); break;
								case BasicAdEventType_private.Finished: AdFinished?.Invoke(this, new AdEventData(obj)); break;
								case BasicAdEventType_private.Request: AdRequest?.Invoke(this, new AdEventData(obj)); break;
								case BasicAdEventType_private.ChangedProvider: AdChangedProvider?.Invoke(this, new AdEventData(obj)); break;
								case BasicAdEventType_private.Error: AdError?.Invoke(this, new AdErrorEventData(obj)); break;
								case BasicAdEventType_private.CheckAdAvailable: AdAvailable?.Invoke(this, new AdAvailabilityEvent(obj)); break;
								case BasicAdEventType_private.InGameRedirectTo: AdRedirect?.Invoke(this, new AdRedirectionEventData(obj)); break;
								case BasicAdEventType_private.WillPauseUserMusic: AdPauseUserMusic?.Invoke(this, EventArgs.Empty); break;
								case BasicAdEventType_private.ResumeUserMusic: AdResumeUserMusic?.Invoke(this, EventArgs.Empty); break;
								case BasicAdEventType_private.MRAIDBannerExpand: AdExpandMRAIDBanner?.Invoke(this, new AdMRAIDEventData(obj)); break;
								case BasicAdEventType_private.MRAIDBannerClose: AdCloseMRAIDBanner?.Invoke(this, new AdMRAIDEventData(obj)); break;
								// Both reward kinds raise AdReward first, then RewardReceived with
								// the ad's location; the returned task is always already
								// completed.
								case BasicAdEventType_private.IncentivizedReward:
								case BasicAdEventType_private.SurveyReward:
										var reward = new AdRewardEventData(obj);
										AdReward?.Invoke(this, reward);
										return AdRewardDelegateTask(eventType, false, ct, reward.Location);
						}
						// Event types without a case raise nothing.
						return Task.CompletedTask;
				}

				/// <summary>
				/// The player is rewarded for the ad or the survey.
				/// </summary>
				private Task AdRewardDelegateTask(BasicAdEventType_private source, bool isInit, CancellationToken ct, string location = null)
				{
						ct.ThrowIfCancellationRequested();
						// Only SurveyReward maps to Survey; every other source, including Finished
						// from ForceReward, counts as Incentivized.
						var rewardSource = source == BasicAdEventType_private.SurveyReward ? RewardSource.Survey : RewardSource.Incentivized;
						// The diff is always empty here; the reward's name and amount stay only in
						// the AdReward data.
						RewardReceived?.Invoke(this, new RewardReceivedArgs(rewardSource, new Dictionary<string, int>(), isInit) { Location = location });
						return Task.CompletedTask;
				}

				[MonoPInvokeCallback(typeof(OnAdEventCallback))]
				private static void OnAdEvent(
						int instance,
						BasicAdEventType_private eventType,
						string eventData)
				{
						AdsComponent obj;
						// A missing id means the component was destroyed or never registered, so
						// the event is dropped with a trace.
						if (instances.TryGetValue(instance, out obj))
								obj.DispatchEvent(eventType, eventData);
						else
								System.Diagnostics.Trace.TraceError("SelbeVo Error. Trying to push event to an AdsComponent that no longer exist.");
				}

				[TemplateIgnore(true)]
				nint INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

				/// <summary>
				/// Run once by the public Dispose, then cleared.
				/// </summary>
				private System.Action disposingHandlers;

				protected event System.Action Disposing
				{
						[MethodImpl(MethodImplOptions.NoInlining)]
						add
						{
								this.disposingHandlers += value;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						remove
						{
								this.disposingHandlers -= value;
						}
				}

				/// <summary>
				/// When false the native object is left alive on close, though self is still
				/// zeroed.
				/// </summary>
				private bool autoDestroy;

				/// <summary>
				/// Makes a second call to the public Dispose do nothing.
				/// </summary>
				private bool disposed;

				/// <summary>
				/// Lets a subclass adopt a handle; with autoDestroy false, closing never calls
				/// AdsComponent_Destruct on it.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				protected void InitSelf(nint _self, bool autoDestroy = true)
				{
						self = _self;
						this.autoDestroy = autoDestroy;
				}

				/// <summary>
				/// Zeroes self even when the native object is not destroyed, so every later wrapper
				/// call passes 0.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				private void CloseHandle()
				{
						if (autoDestroy)
								AdsComponent_Destruct(self);
						self = 0;
				}

				/// <summary>
				/// Calls through an IDisposable reference land here, not in the public Dispose: the
				/// handle is destroyed once, but disposed stays false and Disposing handlers don't
				/// run.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				void IDisposable.Dispose()
				{
						// Call destruct here, might be the last chance to call it
						if (autoDestroy && self != 0)
						{
								AdsComponent_Destruct(self);
								self = 0;
						}
				}

				/// <summary>
				/// Dispose2 closes the handle, disposed is then set, and the Disposing handlers run
				/// once before they are dropped.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public void Dispose()
				{
						if (!disposed)
						{
								Dispose2(true);
								GC.SuppressFinalize(this);
								disposed = true;
								if (disposingHandlers != null)
								{
										disposingHandlers();
										disposingHandlers = null;
								}
						}
				}

				/// <summary>
				/// The base version only closes the handle; an override that doesn't call it leaves
				/// self set.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				protected virtual void Dispose2(bool disposing)
				{
						CloseHandle();
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern nint AdsComponent_Construct(int instanceId, OnAdEventCallback adEventCallback, GetAppIdCallback getAppIdCallback);

				/// <summary>
				/// Overridable so a subclass can create the native object another way; the base
				/// stores whatever handle AdsComponent_Construct returns.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				protected virtual void ConstructNative(int instanceId, OnAdEventCallback adEventCallback, GetAppIdCallback getAppIdCallback)
				{
						nint retval = AdsComponent_Construct(instanceId, adEventCallback, getAppIdCallback);
						self = retval;
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_Destruct", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern void AdsComponent_Destruct(nint self);

				[DllImport("__Internal", EntryPoint = "AdsComponent_Init_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern void AdsComponent_Init_private(nint self, string fed_id, string anonymous, string datacenter, string lang, string serviceUrl, int userAge);

				/// <summary>
				/// Each protected wrapper below passes the current self, which is 0 after the
				/// handle is closed.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				protected void Init_private(string fed_id, string anonymous, string datacenter, string lang, string serviceUrl, int userAge)
				{
						AdsComponent_Init_private(self, fed_id, anonymous, datacenter, lang, serviceUrl, userAge);
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_InitAdsManager_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern void AdsComponent_InitAdsManager_private(nint self, string priorityOrder, string placementId, int age);

				[MethodImpl(MethodImplOptions.NoInlining)]
				protected void InitAdsManager_private(string priorityOrder, string placementId, int age)
				{
						AdsComponent_InitAdsManager_private(self, priorityOrder, placementId, age);
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_SetAge_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern void AdsComponent_SetAge_private(nint self, int age);

				/// <summary>
				/// Receives whole years from OnPropertyChanged.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				protected void SetAge_private(int age)
				{
						AdsComponent_SetAge_private(self, age);
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_SetGender_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern void AdsComponent_SetGender_private(nint self, string gender);

				[MethodImpl(MethodImplOptions.NoInlining)]
				protected void SetGender_private(string gender)
				{
						AdsComponent_SetGender_private(self, gender);
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_UpdateLanguage_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern void AdsComponent_UpdateLanguage_private(nint self, string language);

				[MethodImpl(MethodImplOptions.NoInlining)]
				protected void UpdateLanguage_private(string language)
				{
						AdsComponent_UpdateLanguage_private(self, language);
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_Resume_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern void AdsComponent_Resume_private(nint self);

				[MethodImpl(MethodImplOptions.NoInlining)]
				protected void Resume_private()
				{
						AdsComponent_Resume_private(self);
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_Pause_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern void AdsComponent_Pause_private(nint self);

				[MethodImpl(MethodImplOptions.NoInlining)]
				protected void Pause_private()
				{
						AdsComponent_Pause_private(self);
				}

				/// <summary>
				/// Pauses the ads while the application is out of focus.
				/// </summary>
				public void Pause()
				{
						Pause_private();
				}

				/// <summary>
				/// Called when the application regains focus, through the handler OnCreate
				/// subscribes.
				/// </summary>
				public void Resume()
				{
						Resume_private();
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_HideAd", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern void AdsComponent_HideAd(nint self, AdType type);

				/// <summary>
				/// OnDestroy calls this with Banner before disposing.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public void HideAd(AdsComponent.AdType type)
				{
						AdsComponent_HideAd(self, type);
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_ShowInterstitial_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern AdsComponent.AdsResult AdsComponent_ShowInterstitial_private(nint self, string adLocation);

				[DllImport("__Internal", EntryPoint = "AdsComponent_ShowIncentivized_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern AdsComponent.AdsResult AdsComponent_ShowIncentivized_private(nint self, string adLocation);

				protected AdsComponent.AdsResult ShowInterstitial_private(string adLocation)
				{
						return AdsComponent_ShowInterstitial_private(self, adLocation);
				}

				protected AdsComponent.AdsResult ShowIncentivized_private(string adLocation)
				{
						return AdsComponent_ShowIncentivized_private(self, adLocation);
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_ShowBanner_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern void AdsComponent_ShowBanner_private(nint self, string adLocation, float xPos, float yPos, AdsComponent.AdAnchor anchor);

				[MethodImpl(MethodImplOptions.NoInlining)]
				protected void ShowBanner_private(string adLocation, float xPos, float yPos, AdsComponent.AdAnchor anchor)
				{
						AdsComponent_ShowBanner_private(self, adLocation, xPos, yPos, anchor);
				}

				[DllImport("__Internal", EntryPoint = "AdsComponent_CheckAdAvailable_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				private static extern AdsComponent.AdsResult AdsComponent_CheckAdAvailable_private(nint self, AdsComponent.AdType type, string adLocation);

				/// <summary>
				/// MarshalAs U1 reads the native return as a one-byte bool.
				/// </summary>
				[DllImport("__Internal", EntryPoint = "AdsComponent_HandleBackKey_private", CallingConvention = CallingConvention.Cdecl)]
				[MethodImpl(MethodImplOptions.NoInlining)]
				[return: MarshalAs(UnmanagedType.U1)]
				private static extern bool AdsComponent_HandleBackKey_private(nint self);

				/// <summary>
				/// Only forwards to the base implementation.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				void IFastAccess.SetFastValue(int token, int level, object value)
				{
						base.SetFastValue(token, level, value);
				}

				static Dictionary<FastTokenKey, int> __FastAccessMap;

		}
}
