using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
	[Component("Game Specific/Online/Ads", false)]
	public class GameAdsComponent : AdsComponent, IFastAccess
	{
        private const int ADS_TIMEOUT_MS = 45 * 1_000;

        protected class AdInfo
        {
            public string Location;
            public AdState State;
            public CancellationToken CT;
            public string Provider;
        }

		/// <summary>
		///	Store the ads availability
		/// </summary>
		private List<AdInfo> Ads = new List<AdInfo>();

		public delegate void RefreshStateDelegate(AdsRequestResponse response);

		public event RefreshStateDelegate RefreshStateCallback;
		private AdInfo AdIncentivized;
		private AdInfo AdTriggered;
		private AdInfo AdInterstitial;
		/// <summary>
		/// OOB demands that this callback is called after handling the CRM response
		/// </summary>
		RefreshStateDelegate lastRefreshStateCallback;

		bool IsAgeAndGenderSet = false;

		/// <summary>
		/// Event fired when a reward for the Incentivized ad is received
		/// Used by the UI Framework to signal the ReceivedReward UI Component
		/// </summary>
		public event EventHandler<string> OnAdsRewardReceived;
		EventHandler<string> lastAdRewardCallback;

		public string IncentivizedGotRewardForLocation { get; private set; } = null;
		private string incentivizedGotEventForLocation = null;

        /// <summary>
        /// Used to stop multiple tasks running at the same time
        /// </summary>
        CancellationTokenSource ShowingTokenSource;
        /// <summary>
        /// Used to stop Incentivized waiting for a reward
        /// </summary>
        CancellationTokenSource WaitingForRewardTokenSource;

        /// <summary>
        /// Whether an ad is being shown; back to Idle when it ends, fails or is cancelled.
        /// </summary>
        private enum AdShowingState
        {
            Idle,
            Showing
        }

        private AdShowingState adShowingState = AdShowingState.Idle;

        /// <summary>
        /// Used to stop waiting for the CRM's answer to a pointcut
        /// </summary>
        CancellationTokenSource waitingForCrmCallbackCts;

        private static bool adsAlwaysAvailable;

        [DebugAttribute("Ads")]
        public static bool AdsAlwaysAvailable
        {
            get { return adsAlwaysAvailable; }
            set { adsAlwaysAvailable = value; }
        }

        /// <summary>
        /// How long DisableAdRewardMultiplier turns the ads' reward multiplier off (set by the
        /// template).
        /// </summary>
        public TimeSpan AdRewardMultiplierDisableDuration { get; set; } = TimeSpan.FromHours(24);

        private DateTime adRewardMultiplierDisabledUntil = DateTime.MinValue;

        /// <summary>
        /// Whether a watched ad multiplies its reward now.
        /// </summary>
        public bool IsAdRewardMultiplierActive
        {
            get { return DateTime.Now >= adRewardMultiplierDisabledUntil; }
        }

        /// <summary>
        /// Turns the ads' reward multiplier off for AdRewardMultiplierDisableDuration.
        /// </summary>
        public void DisableAdRewardMultiplier()
        {
            adRewardMultiplierDisabledUntil = DateTime.Now + AdRewardMultiplierDisableDuration;
        }

        /// <summary>
        /// Ads shown per location, counted against the location's capping.
        /// </summary>
        private readonly Dictionary<string, int> cappings = new Dictionary<string, int>();

        public int GetCapping(string location)
        {
            int count;
            return cappings.TryGetValue(location, out count) ? count : 0;
        }

        /// <summary>
        /// One more ad shown at that location.
        /// </summary>
        public void IncreaseCappingServer(string location)
        {
            cappings[location] = GetCapping(location) + 1;
        }

        public void DbgResetCappings()
        {
            cappings.Clear();
        }

        public void DbgIsAdRewardMultiplierActive()
        {
            LogInfo("Ad reward multiplier active: " + IsAdRewardMultiplierActive);
        }

        public void DbgDisableAdRewardMultiplier()
        {
            DisableAdRewardMultiplier();
        }

        public void DbgGetAdRewardMultiplierDisabledRemainingTime()
        {
            TimeSpan remaining = IsAdRewardMultiplierActive ? TimeSpan.Zero : adRewardMultiplierDisabledUntil - DateTime.Now;
            LogInfo("Ad reward multiplier disabled for " + remaining);
        }

        public override void OnStart()
		{
			base.OnStart();
			base.AdAvailable += OnAdAvailable;
			base.RewardReceived += OnRewardReceived;
			base.AdView += OnAdView;
			base.AdFinished += OnAdFinished;
			base.AdError += OnAdError;
			
			CRMComponent.Instance.PointcutActionTriggered += CrmComponent_OnPointCutActionTriggered;

			SetAgeAndGender();
		}
		
		public void SetAgeAndGender()
		{
			IsAgeAndGenderSet = false;

#if UNITY_EDITOR
			Logger.LogInfo("GameAdsComponent", "Updating age and gender - UNITY_EDITOR");	
#else
			Logger.LogInfo("GameAdsComponent", "Updating age and gender");
			System.Threading.Tasks.Task<int> getAgeTask = CRMComponent.Instance.GetUserAgeAsync();
			System.Threading.Tasks.Task<int> getGenderTask = CRMComponent.Instance.GetUserGenderAsync();

			Task.Run(async () =>
			{
				string gender = "unknown";
				int gen = await getGenderTask;
				if (gen == 0)
					gender = "male";
				else
					gender = "female";

				Logger.LogInfo("GameAdsComponent", $"got gender: {gender}");

				int age = await getAgeTask;
				Logger.LogInfo("GameAdsComponent", $"got age: {age}");

				if (age < 13)
					await SetAgeAndGender(AgeSetResult.BELOW_13, gender);
#if (UNITY_ANDROID)
				else if (age >= 13 && age <18)
					await SetAgeAndGender(AgeSetResult.BETWEEN_13_18, gender);
				else if (age >= 18 && age <= 100)
					await SetAgeAndGender(AgeSetResult.ADULT, gender);
#elif (UNITY_IPHONE || UNITY_IOS)
				else if (age >= 13)
					await SetAgeAndGender(AgeSetResult.ADULT, gender);
#else
				else if (age >= 13 && age < 16)
					await SetAgeAndGender(AgeSetResult.BETWEEN_13_18, gender);
				else if (age >= 16 && age <= 100)
					await SetAgeAndGender(AgeSetResult.ADULT, gender);
#endif

				this.IsAgeAndGenderSet = true;
				Logger.LogInfo("GameAdsComponent", "age and gender updated");
			});
#endif
		}
		
		public override void OnStop()
		{
			base.AdAvailable -= OnAdAvailable;
			base.RewardReceived -= OnRewardReceived;
			base.AdView -= OnAdView;
			base.AdFinished -= OnAdFinished;
			base.AdError -= OnAdError;

			CRMComponent.Instance.PointcutActionTriggered -= CrmComponent_OnPointCutActionTriggered;
			base.OnStop();
		}

        public enum AdRequestStatus
        {
            None = 0,
            Finished,
            RewardReceived,
            RewardNotReceived,
            PointcutDoesNotExist,
            AdsComponentNotInitialised,
            CrmComponentNotInitialised,
            Error,
            Timeout,
            RewardTimeout,
            Canceled,
            CappingReached
        }

        public enum AdState
        {
            None = 0,
            Available,
            NotAvailable,
            CappingReached
        }

        public class AdsRequestResponse : UserInterfaceRequestResponse
        {
			public string Location = null;

			private AdState adState = AdState.None;
			public AdState AdState
			{
				get { return adState; }
				set { adState = value; }
			}

			private AdRequestStatus subStatus = AdRequestStatus.None;
			public AdRequestStatus SubStatus
			{
				get { return subStatus; }
				set { subStatus = value; }
			}

			private readonly int error;
			public int Error
            {
				get { return this.error; }
			}

			public AdsRequestResponse() : base() { } 

			public AdsRequestResponse(AdRequestStatus status, int error = 0) : base()
			{
				switch (status)
				{
					case AdRequestStatus.None:
					case AdRequestStatus.PointcutDoesNotExist:
                    case AdRequestStatus.AdsComponentNotInitialised:
                    case AdRequestStatus.CrmComponentNotInitialised:
					case AdRequestStatus.Error: this.Status = RequestStatus.Failure; break;
					case AdRequestStatus.CappingReached:
					case AdRequestStatus.Finished:
					case AdRequestStatus.RewardReceived:
					case AdRequestStatus.RewardNotReceived:
					case AdRequestStatus.Timeout:
					case AdRequestStatus.RewardTimeout:
					case AdRequestStatus.Canceled: this.Status = RequestStatus.Success; break;
				}

				this.subStatus = status;
				this.error = error;
			}

			public AdsRequestResponse(string location, AdState state, AdRequestStatus status, int error = 0) : this(status, error)
			{
				this.Location = location;
				this.adState = state;
			}

		}

        public class AdsRewardReceivedRequestResponse : AdsRequestResponse
        {
            public LevelRewardData Reward;

            public AdsRewardReceivedRequestResponse(string location, AdState state, LevelRewardData reward) : base(location, state, AdRequestStatus.RewardReceived)
            {
                this.Reward = reward;
            }
        }

        /// <summary>
        /// Sets the ads for the player's age group (kept in AgeGroup) and hands the gender to the ads
        /// library.
        /// </summary>
        private Task SetAgeAndGender(AgeSetResult ageGroup, string gender)
        {
            AgeGroup = ageGroup;
            SetGender_private(gender);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The player's age group, as SetAgeAndGender last set it.
        /// </summary>
        public AgeSetResult AgeGroup { get; private set; }

		protected override void HandleAdsResult(string adLocation, AdType type, AdsResult result)
		{
			Logger.LogInfo("GameAdsComponent", $"HandleAdsResult {adLocation} {type} {result}");

            switch (result)
            {
                case AdsResult.CANCEL:
                    ShowingTokenSource?.Cancel();
                    adShowingState = AdShowingState.Idle;
                    break;
            }
        }

        /// <summary>
        /// Try to show an interstitial with the location. If not available, will start showing the next available interstitial.
        /// When the user receives the interstitial, deals with the OOB callback and fire the callback
        /// If there are no more interstitials available, the callback is called with the status AdsRequestResult.NotAvailable/AdsRequestResult.ReachedCap
        /// </summary>
        public async void ShowInterstitial(string location, Action<AdsRequestResponse> callback =null)
        {
            int? index = null;
            await showAdAsync(AdType.Interstitial, location, index, callback);
        }

        public void HideAd()
        {
            HideTriggeredAd();
        }

        /// <summary>
        /// The type of the ad that showAdAsync put on screen (AdTriggered).
        /// </summary>
        private AdType triggeredAdType;

        /// <summary>
        /// Shows an ad of that type at the location, or, when it has none, at the next location whose ad
        /// is available (from index on), then waits until it ends (cancelled, failed or rewarded) or
        /// ADS_TIMEOUT_MS passes; the callback gets the outcome. A request while an ad is showing stops
        /// waiting for the earlier one.
        /// </summary>
        private async Task showAdAsync(AdType type, string location, int? index, Action<AdsRequestResponse> callback)
        {
            List<string> locations = new List<string> { location };
            locations.AddRange(Ads.Where(ad => ad.State == AdState.Available && ad.Location != location).Skip(index ?? 0).Select(ad => ad.Location));

            AdsResult result = AdsResult.NO_AD_AVAILABLE;
            string shown = null;
            foreach (string candidate in locations)
            {
                result = CheckAdAvailable(type, candidate);
                if (result == AdsResult.SUCCESS)
                {
                    shown = candidate;
                    break;
                }
            }

            if (shown != null)
            {
                if (type == AdType.Interstitial)
                    result = base.ShowInterstitial(shown);
                else
                    base.ShowIncentivized(shown);
            }

            if (shown == null || result != AdsResult.SUCCESS)
            {
                callback?.Invoke(new AdsRequestResponse(location, AdState.NotAvailable, AdRequestStatus.Error, (int)result));
                return;
            }

            ShowingTokenSource?.Cancel();
            CancellationTokenSource showing = new CancellationTokenSource();
            ShowingTokenSource = showing;
            adShowingState = AdShowingState.Showing;
            triggeredAdType = type;
            AdTriggered = Ads.FirstOrDefault(ad => ad.Location == shown) ?? new AdInfo() { Location = shown, State = AdState.Available, Provider = "" };

            AdRequestStatus status = AdRequestStatus.Timeout;
            try
            {
                await Task.Delay(ADS_TIMEOUT_MS, showing.Token);
            }
            catch (TaskCanceledException)
            {
                status = AdRequestStatus.Finished;
            }

            if (status == AdRequestStatus.Timeout && ShowingTokenSource == showing)
                resetToIdle(shown);

            callback?.Invoke(new AdsRequestResponse(shown, AdTriggered.State, status));
        }

        /// <summary>
        /// Takes the ad that showAdAsync put on screen off it, if one is showing.
        /// </summary>
        private void HideTriggeredAd()
        {
            if (AdTriggered == null || adShowingState == AdShowingState.Idle)
                return;

            HideAd(triggeredAdType);
            resetToIdle(AdTriggered.Location);
        }

        /// <summary>
        /// The ad information kept for that location (null when none is kept).
        /// </summary>
        private AdInfo GetLocation(string location)
        {
            return Ads.Find(ad => ad.Location == location);
        }

        /// <summary>
        /// The ad of that location is asked of another provider: its provider is forgotten and its
        /// state is set to the given availability until RefreshAdInfoState reviews it.
        /// </summary>
        private void ChangeProvider(AdInfo ad, bool available)
        {
            if (ad == null)
                return;

            ad.Provider = "";
            ad.State = available ? AdState.Available : AdState.NotAvailable;
        }

        protected override void CrmComponent_OnPointCutActionTriggered(object sender, CRMComponent.PointcutActionTriggeredArgs args)
        {
            Logger.LogFormatMsg("Game.GameAdsComponent", "CrmComponent_OnPointCutActionTriggered", "");

            AdInfo triggeredAd = Ads.Where(c => c.Location == args.location).FirstOrDefault();
            if (triggeredAd != null)
                triggeredAd.CT = CRMComponent.Instance.PopUpCancellationToken;

			RefreshAdInfoState(args.location);

			// OOB: call the callback after handling the CRM response
			if (lastRefreshStateCallback != null)
			{
				Logger.LogFormatMsg("Game.GameAdsComponent", "CrmComponent_OnPointCutActionTriggered - call RefreshStateCallback", "location = " + args.location);

				RefreshStateCallback?.Invoke(new AdsRequestResponse());
				lastRefreshStateCallback = null;
			}
        }

		public void RefreshAdInfoState(string location)
		{
			Logger.LogFormatMsg("Game.GameAdsComponent", "RefreshAdInfoState", "location = " + location);

			bool isAdAvailable;

			try
			{
				isAdAvailable = CheckAdAvailable(AdType.Incentivized, location) == AdsResult.SUCCESS || CheckAdAvailable(AdType.Interstitial, location) == AdsResult.SUCCESS;
			}
			catch (Exception ex)
			{
				debugExceptionHanding("RefreshAdInfoState_Exception_IsAdAvailable", ex.Message);
				return;
			}

			AdInfo oldInfo = Ads.FirstOrDefault(a => a.Location == location);

			if (oldInfo != null)
			{
				Logger.LogFormatMsg("Game.GameAdsComponent", "RefreshAdInfoState", "location already in Ads - review state");
				//if still available, set to available, else set to not available

				if (isAdAvailable && !oldInfo.State.Equals(AdState.Available))
				{
					oldInfo.State = AdState.Available;
				}
				else if (!isAdAvailable && !oldInfo.State.Equals(AdState.NotAvailable))
				{
					Ads.Remove(oldInfo);
				}
			}
			else
            {
				Logger.LogFormatMsg("Game.GameAdsComponent", "RefreshAdInfoState", "location NOT in Ads - add location");

				AdInfo info = new AdInfo()
				{
					Location = location,
					Provider = ""
				};

				if (isAdAvailable)
				{
					Logger.LogFormatMsg("Game.GameAdsComponent", "RefreshAdInfoState", "location - available");

					info.State = AdState.Available;
				}
				else
                {
					Logger.LogFormatMsg("Game.GameAdsComponent", "RefreshAdInfoState", "location - not available");
					info.State = AdState.NotAvailable;
				}
				Ads.Add(info);
			}

			//did this fire the OOB callback?
			if (RefreshStateCallback == null)
			{
				Logger.LogFormatMsg("Game.GameAdsComponent", "RefreshAdInfoState", "OOB delegate is null");
			}
			else
			{
				Logger.LogFormatMsg("Game.GameAdsComponent", "RefreshAdInfoState", "OOB delegate is not null");
				//store callback and call later, after updating infos from CRM
				lastRefreshStateCallback = RefreshStateCallback;
			}

            //for testing purposes only
            LogInfo("\nRefreshAdInfoState ");
            List<string> adsToLog = new List<string>();
            foreach (var ad in Ads)
            {
                string state = "AVAILABLE";
                if (ad.State == AdState.NotAvailable)
                    state = "NOT_AVAILABLE";
                adsToLog.Add("Location = " + ad.Location + " and State is " + state + "\n");
            }
            LogInfo(String.Concat(adsToLog));
        }

		public void AddPointcut(string location)
		{
#if !UNITY_EDITOR
			if (!IsAgeAndGenderSet)
				SetAgeAndGender();
#endif
            bool updateIncentivizedDataFirst = !String.IsNullOrEmpty(IncentivizedGotRewardForLocation);

            if (Ads.Find(ad => ad.Location == location) == null)
            {
                CRMComponent.Instance.AddPointcuts(new String[]{ location });
            }

            //this method is also called when we need to refresh the time to show for the incentivized
            //usually, it happens when the incentivized is showing (we get the reward)
            //so we need to refresh it after we close the ad
            if (updateIncentivizedDataFirst)
            {
                //adds for incentivized fresh ad data
                CRMComponent.Instance.AddPointcuts(new String[] { IncentivizedGotRewardForLocation });
            }
        }

		public void AddPointcuts(List<string> pointcuts)
		{
#if !UNITY_EDITOR
			if (!IsAgeAndGenderSet)
				SetAgeAndGender();
#endif
            CRMComponent.Instance.AddPointcuts(pointcuts.ToArray());

            RemovePointcuts(pointcuts);

            string log = "INITIAL AD DATA";
            foreach (var pointcut in pointcuts)
            {
                RefreshAdInfoState(pointcut);
                log += ("\n It updated "+pointcut);
            }

            LogInfo(log);
        }

		public void RemovePointcuts(List<string> pointcuts)
		{
#if !UNITY_EDITOR
			if (!IsAgeAndGenderSet)
				SetAgeAndGender();
#endif
            var toRemove = Ads.Select(ad => ad.Location).Except(pointcuts).ToList();

			foreach(string location in toRemove)
			{
				RemAdInfo(location);
			}
		}

		private void RemAdInfo(string location)
		{
			AdInfo toRemove = Ads.Find(ad => ad.Location == location);
			if (toRemove != null)
			{
				Ads.Remove(toRemove);
			}
			else
			{
				Logger.LogFormatMsg("Game.GameAdsComponent", "RemAdInfo", "info is null");
			}
		}

        /// <summary>
        /// Logs the message of an exception caught in f as an error.
        /// </summary>
        private void debugExceptionHanding(string f, string message)
        {
            Ixtarex.Log.Error($"[{f}] {message}", "GameAdsComponent");
        }

        private void LogInfo(string f, string args = null)
        {
            Logger.LogFormatMsg("Game.GameAdsComponent", f, args);
        }

        private void LogInfo(string f, AdEventData e)
        {
            Logger.LogInfo("GameAdsComponent", $"[{f}] {e}");
        }

        private void LogInfo(string f, AdRedirectionEventData e)
        {
            Logger.LogInfo("GameAdsComponent", $"[{f}] {e}");
        }

        private void LogInfo(string f, AdRewardEventData e)
        {
            Logger.LogInfo("GameAdsComponent", $"[{f}] {e}");
        }

        private void LogInfo(string f, AdMRAIDEventData e)
        {
            Logger.LogInfo("GameAdsComponent", $"[{f}] {e}");
        }

        private void LogInfo(string f, AdAvailabilityEvent e)
        {
            Logger.LogInfo("GameAdsComponent", $"[{f}] {e}");
        }

        private void LogInfo(string f, AdErrorEventData e)
        {
            Logger.LogInfo("GameAdsComponent", $"[{f}] {e}");
        }

        private void LogInfo(string f, RewardReceivedArgs e)
        {
            Logger.LogInfo("GameAdsComponent", $"[{f}] {e}");
        }

        private void LogInfo(string f, string from, AdsRequestResponse response, bool lastCallback)
        {
            var cb = lastCallback ? " last-callback" : string.Empty;
            var st = response.Status;
            var ec = response.Error;
            var ss = response.SubStatus;

            Logger.LogInfo("GameAdsComponent", $"[{f}] {from} {st}/{ec}/{ss}{cb}");
        }

        private void LogInfo(string f, AdInfo ad)
        {
            Logger.LogInfo("GameAdsComponent", $"[{f}] {ad.Location}");
        }

        private void OnAdLoaded(object sender, AdEventData e)
		{
            LogInfo(nameof(OnAdLoaded), e);
        }

		private void OnAdClicked(object sender, AdEventData e)
		{
            LogInfo(nameof(OnAdClicked), e);
        }

		private void OnAdRequest(object sender, AdEventData e)
		{
            
			if (e.Location.StartsWith("Reward") || e.Location.StartsWith("Interstitial"))
            {
                Logger.LogInfo("GameAdsComponent", $"OnAdRequest[{e}] ChangeProvider");
                ChangeProvider(GetLocation(e.Location), false);
            }
            else
            {
                LogInfo(nameof(OnAdRequest), e);
            }

        }

		private void OnAdChangedProvider(object sender, AdEventData e)
		{
            LogInfo(nameof(OnAdChangedProvider), e);
        }

		private void OnAdRedirect(object sender, AdRedirectionEventData e)
		{
            LogInfo(nameof(OnAdRedirect), e);
        }

		private async void OnAdReward(object sender, AdRewardEventData e)
        {
            LogInfo(nameof(OnAdReward), e);

            await Task.Delay(600, WaitingForRewardTokenSource.Token); //quick fix waiting for asset to sync wih sso library
            if (WaitingForRewardTokenSource.IsCancellationRequested)
            {
                Logger.LogInfo("GameAdsComponent", $"[{nameof(OnAdReward)} {e.Location} TOKEN IS CANCELED");

                WaitingForRewardTokenSource = null;
                return;
            }
            Logger.LogInfo("GameAdsComponent", $"[{nameof(OnAdReward)} {e.Location} TOKEN IS NOT CANCELED");

           resetToIdle(e.Location);

            if ((e.Location != null) && (e.Location.StartsWith("Reward") || e.Location.StartsWith("Service") || e.Location.StartsWith("Reviving") || e.Location.StartsWith("Propose") || e.Location.StartsWith("ResumeItemDrop")))
            {
                IncentivizedGotRewardForLocation = e.Location;
                incentivizedGotEventForLocation = e.Location;

                OnAdsRewardReceived?.Invoke(this, e.Location);
                lastAdRewardCallback?.Invoke(this, e.Location);
                lastAdRewardCallback = null;
            }
            else
            {
                LogInfo(nameof(OnAdReward), e);
            }

            Logger.LogInfo("GameAdsComponent", "IncentivizedGotRewardForLocation is set to: " + IncentivizedGotRewardForLocation);
        }

        private void resetToIdle(string adLocation)
        {
            adShowingState = AdShowingState.Idle;

            waitingForCrmCallbackCts?.Cancel();
            ShowingTokenSource?.Cancel();
            ShowingTokenSource = null;

            WaitingForRewardTokenSource?.Cancel();
            WaitingForRewardTokenSource = null;
            Logger.LogInfo("GameAdsComponent", "###################" + "AD SHOWING IDLE" + "######################");

            AdInfo idleAd = Ads.Where(c => c.Location == adLocation).FirstOrDefault();
            if (idleAd != null)
                idleAd.CT = CancellationToken.None;
        }

        private void OnAdResumeUserMusic(object sender, EventArgs e)
		{
            Logger.LogInfo("GameAdsComponent", $"[{nameof(OnAdResumeUserMusic)}]");
        }

		private void OnAdPauseUserMusic(object sender, EventArgs e)
		{
            Logger.LogInfo("GameAdsComponent", $"[{nameof(OnAdPauseUserMusic)}]");
        }

		private void OnAdExpandMRAIDBanner(object sender, AdMRAIDEventData e)
		{
            LogInfo(nameof(OnAdExpandMRAIDBanner), e);
        }

		private void OnAdCloseMRAIDBanner(object sender, AdMRAIDEventData e)
		{
            LogInfo(nameof(OnAdCloseMRAIDBanner), e);
        }

		private void OnAdAvailable(object sender, AdAvailabilityEvent e)
		{
            LogInfo(nameof(OnAdAvailable), e);
        }

		/// <summary>
		/// Called when an add throws an error
		/// </summary>
		private void OnAdError(object sender, AdErrorEventData e)
		{
            LogInfo(nameof(OnAdError), e);
            RefreshAdInfoState(e.Location);

			if (e.ErrorCode == (int)AdsResult.MISSED_CONFIGURATION)
			{
				//something went wrong - abort
				//set state to NOT_AVAILABLE
				AdInfo ai = Ads.Find(ad => ad.Location == e.Location);

                if (ai != null)
                    ai.State = AdState.NotAvailable;
			}

            resetToIdle(e.Location);
        }

        private void OnAdView(object sender, AdEventData e)
		{
            LogInfo(nameof(OnAdView), e);
		}

		private void OnAdFinished(object sender, AdEventData e)
		{
            LogInfo(nameof(OnAdFinished), e);
        }

		private async void OnRewardReceived(object sender, RewardReceivedArgs e)
		{
            LogInfo(nameof(OnRewardReceived), e);

            var networkReward = JsonConvert.SerializeObject(e.Diff, Formatting.Indented);
            Logger.LogInfo("GameAdsComponent", networkReward);

            if (PlayerProfileComponent.Instance == null) // happened once that the player is on null on remote end
            {
                Logger.LogWarning("GameAdsComponent OnRewardReceived Exception " + "Context.mainCohort.CurrentPlayer is Null");
            }
            else
            {
                await PlayerProfileComponent.Instance.LoadPropertiesAsync(CancellationToken.None);
            }


            NotifyAdsRewardReceived(e.Location);

            // Causes sync on other clients if it is not set to lose on updates
            if (PlayerProfileComponent.Instance != null)
                PlayerProfileComponent.Instance.LastWatchedAdEpochTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() * 1000;
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.All, true, false)]
		private void NotifyAdsRewardReceived(string id)
		{
			OnAdsRewardReceived?.Invoke(this, id);
		}
	}
}
