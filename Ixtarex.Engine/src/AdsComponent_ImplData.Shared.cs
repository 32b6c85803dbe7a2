/*
 * Defines the enums, callback signatures and event-data classes that carry native ad events into
 * managed code. Each data class reads its fields from the JSON object that QueueEventTask parses,
 * and constructors chain from base to derived, so an AdErrorEventData reads ad_type, location and
 * provider before error_code. Missing keys fall back to 0, false or null, which for enums means
 * the member numbered 0. Enum values are passed to and cast from native code as plain integers, so
 * changing a number changes what native code receives or how its codes are read.
 * RewardReceivedArgs is the serialized form in which every reward reaches listeners.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.StandardCrm;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
namespace Ixtarex.Engine
{
		partial class AdsComponent
		{
				/// <summary>
				/// Sent to AdsComponent_ShowBanner_private as its integer; BottomCenter (3) is
				/// ShowBanner's default, while a BannerPositioning left unset gives TopLeft (0).
				/// </summary>
				public enum AdAnchor
				{
						TopLeft = 0,
						TopRight = 1,
						TopCenter = 2,
						BottomCenter = 3,
						BottomLeft = 4,
						BottomRight = 5,
						MiddleRight = 6,
						MiddleLeft = 7,
						Center = 8,
				}

				/// <summary>
				/// Read from the status key of availability events; a missing key gives
				/// NotAvailable.
				/// </summary>
				public enum AdAvailabilityStatus
				{
						NotAvailable = 0,
						CappingReached = 1,
						Available = 2,
				}

				/// <summary>
				/// Read from the provider key; a missing key gives the member numbered 0.
				/// </summary>
				public enum AdProvider
				{
						AdMob = 0,
						FAN = 1,
						AdColony = 2,
						SelbeVo = 3,
						UnityAds = 4,
						Vungle = 5,
				}

				/// <summary>
				/// Returned by the native show and check calls; HandleAdsResult acts only on
				/// SUCCESS (0).
				/// </summary>
				public enum AdsResult
				{
						SUCCESS = 0,
						LIB_NOT_INITIALIZED = 1,
						LIB_ALREADY_INITIALIZED = 2,
						TYPE_NOT_SUPPORTED = 3,
						JSON_PARSE_FAIL = 4,
						FAIL_TO_GET_INSTANCE = 5,
						LIBRARY_IS_BUSY = 6,
						MISSED_CONFIGURATION = 7,
						EMPTY_LOCATION = 8,
						EMPTY_PLACEMENT_ID = 9,
						AD_IS_NOT_READY = 10,
						AD_PROVIDER_PRIORITY_MAP_IS_EMPTY = 11,
						CHECK_AD_AVAILABLE_NOT_CALLED = 12,
						CHECK_AD_AVAILABLE_IN_PROGRESS = 13,
						NO_AD_AVAILABLE = 14,
						/// <summary>The player closed the ad before its end.</summary>
						CANCEL = 15,
				}

				/// <summary>
				/// Read from ad_type with 0, Banner, as the default; an unlisted number such as 7
				/// casts without error to an unnamed AdType value.
				/// </summary>
				public enum AdType
				{
						Banner = 0,
						Interstitial = 1,
						Native = 2,
						Incentivized = 3,
				}

				public enum AgeSetResult
				{
						Success = 0,
						InvalidAge = 1,
						InvalidGender = 2,
						FailedRequest = 3,
						/// <summary>The age groups the game sets the ads for (GameAdsComponent.SetAgeAndGender).</summary>
						BELOW_13 = 4,
						BETWEEN_13_18 = 5,
						ADULT = 6,
				}

				/// <summary>
				/// The event codes OnAdEvent receives; QueueEventTask maps each to one event, and
				/// both 7 and 14 become rewards.
				/// </summary>
				public enum BasicAdEventType_private
				{
						Loaded = 0,
						View = 1,
						Clicked = 2,
						Finished = 3,
						Request = 4,
						ChangedProvider = 5,
						Error = 6,
						IncentivizedReward = 7,
						CheckAdAvailable = 8,
						InGameRedirectTo = 9,
						WillPauseUserMusic = 10,
						ResumeUserMusic = 11,
						MRAIDBannerExpand = 12,
						MRAIDBannerClose = 13,
						SurveyReward = 14,
				}

				/// <summary>
				/// Returns an unmanaged string pointer, or 0 when there is no id.
				/// </summary>
				public delegate nint GetAppIdCallback(int instance, string platform, string module);

				/// <summary>
				/// Native code reports each event with the component's id and its JSON text.
				/// </summary>
				public delegate void OnAdEventCallback(int instance, BasicAdEventType_private eventType, string eventData);

				public class AdEventBaseData
				{
						private readonly AdsComponent.AdType adType;

						public AdsComponent.AdType AdType
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public AdEventBaseData(JObject obj)
						{
							// The (int?) cast gives null for a missing key, so the ?? picks 0.
							AdType = (AdsComponent.AdType)((int?)obj["ad_type"] ?? 0);
						}
				}

				public class AdEventLocationData : AdsComponent.AdEventBaseData
				{
						private readonly string location;

						public string Location
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public AdEventLocationData(JObject obj) : base(obj)
						{
							// A missing location stays null.
							Location = (string)obj["location"];
						}
				}

				public class AdAvailabilityEvent : AdsComponent.AdEventLocationData
				{
						private readonly AdsComponent.AdAvailabilityStatus status;

						public AdsComponent.AdAvailabilityStatus Status
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public AdAvailabilityEvent(JObject obj) : base(obj)
						{
							Status = (AdsComponent.AdAvailabilityStatus)((int?)obj["status"] ?? 0);
						}
				}

				/// <summary>
				/// Has no Location: only ad_type and destination are read.
				/// </summary>
				public class AdRedirectionEventData : AdsComponent.AdEventBaseData
				{
						private readonly string destination;

						public string Destination
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public AdRedirectionEventData(JObject obj) : base(obj)
						{
							Destination = (string)obj["destination"];
						}
				}

				public class AdEventData : AdsComponent.AdEventLocationData
				{
						private readonly AdsComponent.AdProvider adProvider;

						public AdsComponent.AdProvider AdProvider
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public AdEventData(JObject obj) : base(obj)
						{
							AdProvider = (AdsComponent.AdProvider)((int?)obj["provider"] ?? 0);
						}
				}

				public class AdErrorEventData : AdsComponent.AdEventData
				{
						private readonly int errorCode;

						public int ErrorCode
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public AdErrorEventData(JObject obj) : base(obj)
						{
							// An absent error_code and a real 0 both read as 0.
							ErrorCode = (int?)obj["error_code"] ?? 0;
						}
				}

				public class AdRewardEventData : AdsComponent.AdEventData
				{
						private readonly bool rewardDelivered;

						private readonly int rewardAmount;

						private readonly string rewardName;

						private readonly int delay;

						public bool RewardDelivered
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						public int RewardAmount
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						public string RewardName
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						public int Delay
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public AdRewardEventData(JObject obj) : base(obj)
						{
							// Missing reward keys give false, 0, null and 0.
							RewardDelivered = (bool?)obj["reward_delivered"] ?? false;
							RewardAmount = (int?)obj["reward_amount"] ?? 0;
							RewardName = (string)obj["reward_name"];
							Delay = (int?)obj["delay"] ?? 0;
						}
				}

				/// <summary>
				/// Stands alone: only location is read, not ad_type.
				/// </summary>
				public class AdMRAIDEventData
				{
						private readonly string location;

						public string Location
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get;
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public AdMRAIDEventData(JObject obj)
						{
							Location = (string)obj["location"];
						}
				}

				/// <summary>
				/// Looked up by location in ShowBanner; a new instance sits at (0, 0) anchored
				/// TopLeft.
				/// </summary>
				public class BannerPositioning
				{
						private float bannerPositionX;

						private float bannerPositionY;

						private AdsComponent.AdAnchor bannerAnchor;

						public float BannerPositionX
						{
								get { return bannerPositionX; }
								[MethodImpl(MethodImplOptions.NoInlining)]
								set { bannerPositionX = value; }
						}

						public float BannerPositionY
						{
								get { return bannerPositionY; }
								[MethodImpl(MethodImplOptions.NoInlining)]
								set { bannerPositionY = value; }
						}

						public AdsComponent.AdAnchor BannerAnchor
						{
								get { return bannerAnchor; }
								[MethodImpl(MethodImplOptions.NoInlining)]
								set { bannerAnchor = value; }
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public BannerPositioning()
						{
						}
				}

				/// <summary>
				/// AdRewardDelegateTask picks Survey only for SurveyReward events; CRM pointcut and
				/// quantity rewards always use Survey.
				/// </summary>
				public enum RewardSource
				{
						Incentivized = 0,
						Survey = 1,
				}

				public class RewardReceivedArgs : IDiffEvent
				{
						static uint currentId;
						[SerializeAttribute]
						uint transactionId;
						[SerializeAttribute]
						bool isInit;
						[SerializeAttribute]
						RewardSource source;
						[SerializeAttribute]
						Dictionary<string, int> diff;
						[SerializeAttribute]
						string location;

						/// <summary>
						/// The location of the ad that gave the reward (null for a reward of the CRM's).
						/// </summary>
						public string Location
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get { return location; }
								[MethodImpl(MethodImplOptions.NoInlining)]
								set { location = value; }
						}

						public bool IsInit
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get { return isInit; }
						}

						public RewardSource Source
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get { return source; }
						}

						public IReadOnlyDictionary<string, int> Diff
						{
								[MethodImpl(MethodImplOptions.NoInlining)]
								get { return diff; }
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						public RewardReceivedArgs(RewardSource source, IReadOnlyDictionary<string, int> diff, bool isInit)
						{
							this.source = source;
							// The diff is copied, so later changes to the caller's dictionary
							// don't reach listeners; a null diff makes the Dictionary constructor
							// throw.
							this.diff = new Dictionary<string, int>(diff);
							this.isInit = isInit;
						}

						/// <summary>
						/// Leaves every field at its default.
						/// </summary>
						[MethodImpl(MethodImplOptions.NoInlining)]
						private RewardReceivedArgs()
						{
						}

						[MethodImpl(MethodImplOptions.NoInlining)]
						static RewardReceivedArgs()
						{
						}
				}

				private class CrmData
				{
						public string PlacementIdsMap;
						public string PriorityOrderMap;
				}
		}
}
