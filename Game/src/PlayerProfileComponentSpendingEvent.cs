using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine;
using Ixtarex.DeltaDNA;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public partial class PlayerProfileComponent
    {
        /// <summary>
        /// The log category of the spending-event lines.
        /// </summary>
        private const string TAG = "SpendingEvent";

        /// <summary>
        /// Set when a spending-event request came back empty or with an error.
        /// </summary>
        private bool requestFailed;

        public string GetEventName(string eventId)
        {
            return GetEvent(eventId).Title;
        }

        public string[] GetUnclaimedSpendingEventRewardsIds(string eventId)
        {
            SpendingEventDataState ses = GetSpendingEvent(eventId);
            // Returns null when the player has no state for this event.
            return ses != null ? ses.unclaimedMilestoneRewards.ToArray() : null;
        }

        public List<EventMilestoneRewardsViewModel> GetUnclaimedSpendingEventRewardsData(string eventId)
        {
            SpendingEventDataState ses = GetSpendingEvent(eventId);

            if (ses == null || ses.unclaimedMilestoneRewards == null)
            {
                return null;
            }

            List<string> unclaimedRewards = GetSpendingEventTiersWithUnclaimedRewards(eventId);

            List<EventMilestoneRewardsViewModel> rewardsViewModels = new List<EventMilestoneRewardsViewModel>();

            for (int i = 0; i < unclaimedRewards.Count; i++)
            {
                rewardsViewModels.Add(new EventMilestoneRewardsViewModel(eventId, unclaimedRewards[i]));
            }

            // Get tier milestone rewards
            for (int i = 0; i < ses.currentTierMilestonesCompleted; i++)
            {
                // Every entry uses the same currentTier. With three completed milestones in tier
                // 2, this adds three identical "2" entries.
                rewardsViewModels.Add(new EventTierRewardsViewModel(eventId, ses.currentTier.ToString()));
            }

            return rewardsViewModels;
        }

        public List<EventMilestoneRewardsViewModel> GetUnclaimedSpendingEventRewardsDataNew(string eventId, out string sessionEventId)
        {
            SpendingEventDataState ses = GetSpendingEvent(eventId);

            if (ses == null)
            {
                // A missing state gives an empty sessionEventId and a null list, so callers must
                // check for null before iterating.
                sessionEventId = "";
                return null;
            }

            // eventId is preferred over id, the same order GetSpendingEvent uses to match the
            // state.
            if (ses.eventId != null)
            {
                sessionEventId = ses.eventId;
            }
            else
            {
                sessionEventId = ses.Id;
            }

            List<string> unclaimedMilestoneRewards = ses.unclaimedMilestoneRewards;
            List<EventMilestoneRewardsViewModel> rewardsViewModels = new List<EventMilestoneRewardsViewModel>();

            // Get milestone rewards
            for (int i = 0; i < unclaimedMilestoneRewards.Count; i++)
            {
                rewardsViewModels.Add(new EventMilestoneRewardsViewModel(eventId, unclaimedMilestoneRewards[i]));
            }

            // Get tier milestone rewards
            for (int i = 0; i < ses.currentTierMilestonesCompleted; i++)
            {
                // Adds one entry per completed tier milestone, each for currentTier.
                rewardsViewModels.Add(new EventTierRewardsViewModel(eventId, ses.currentTier.ToString()));
            }

            return rewardsViewModels;
        }

        public async Task<ClaimedSpendingEventMilestoneRewards> TryClaimSpendingEventMilestone(string eventId, CancellationToken ct)
        {
            SynchronizeInternal();

            GameTimeLimitedEventData evt = _GetEventData(eventId);

            // The request carries evt.Id from the looked-up event data, not the eventId argument.
            FedTimeLimitedEventRequestData requestData = new FedTimeLimitedEventRequestData(evt.Id);
            FedRequestMessage message = PlayerRequestMessage(RequestType.SPENDING_EVENT_CLAIM_MILESTONE, requestData);
            var ctr = await StartRequest<GenericTimeLimitedEventResponse>(message, ct);
            ClaimedSpendingEventMilestoneRewards rewards = null;
            if (ctr != null)
            {
                if (string.IsNullOrEmpty(ctr.error))
                {
                    // The event data is fetched again after synchronizing so evt reflects the
                    // state after the claim.
                    SynchronizeInternal();
                    evt = _GetEventData(eventId);
                    // The callback only logs when the loaded rewards are of the wrong type. The
                    // returned rewards come from the cast below, whatever the load outcome.
                    RewardsUtils.LoadRewardAssets(ctr.rewards, loadedRewards => {
                        if (loadedRewards is ClaimedSpendingEventMilestoneRewards == false)
                        {
                            Log.Error("Claimed spending milestone did not get the reward card", TAG);
                        }
                    });
                    rewards = ctr.rewards as ClaimedSpendingEventMilestoneRewards;
                    if (rewards != null)
                        rewards.eventId = eventId;
                }
                else
                {
                    requestFailed = true;
                }
            }
            else
            {
                requestFailed = true;
            }
            return rewards;
        }

        /// <summary>
        /// As async void this cannot be awaited. The callback is the only result, and an exception
        /// escapes to the synchronization context instead of the caller.
        /// </summary>
        public async void TryClaimSpendingEventMilestoneAsync(string eventId, CancellationToken ct, Action<ClaimedSpendingEventMilestoneRewards> callback)
        {
            ClaimedSpendingEventMilestoneRewards ctr = await TryClaimSpendingEventMilestone(eventId, ct);
            callback(ctr);
        }

        public List<EventMilestoneRewardsViewModel> GetUnclaimedSpendingEventTaskRewardsData(string eventId)
        {
            SpendingEventDataState ses = GetSpendingEvent(eventId);

            if (ses == null)
            {
                return null;
            }

            List<string> currentCompletedTasks = ses.currentTierCompletedTasks;

            List<EventMilestoneRewardsViewModel> rewardsViewModels = new List<EventMilestoneRewardsViewModel>();

            for (int i = 0; i < currentCompletedTasks.Count; i++)
            {
                // One entry per completed task in the current tier. No completed tasks give an
                // empty list.
                rewardsViewModels.Add(new EventTaskRewardsViewModel(ses.currentTier.ToString(), eventId, currentCompletedTasks[i]));
            }

            return rewardsViewModels;
        }

        public async Task<ClaimedSpendingEventMilestoneRewards> TryClaimSpendingEventMilestone(string eventId, int? row, int? column, string taskId, CancellationToken ct)
        {
            SynchronizeInternal();

            GameTimeLimitedEventData evt = _GetEventData(eventId);

            FedTimeLimitedEventRequestData requestData = new FedTimeLimitedEventRequestData(evt.Id)
            {
                rowIndex = row.HasValue ? row.Value : -1,
                columnIndex = column.HasValue ? column.Value : -1,
                taskIndex = taskId
            };
            FedRequestMessage message = PlayerRequestMessage(RequestType.SPENDING_EVENT_CLAIM_TASK_MILESTONE, requestData);

            var ctr = await StartRequest<GenericTimeLimitedEventResponse>(message, ct);
            ClaimedSpendingEventMilestoneRewards rewards = null;
            // This variant does not look at ctr.error and never sets requestFailed. Any non-null
            // reply is treated as a claim.
            if (ctr != null)
            {
                SynchronizeInternal();
                evt = _GetEventData(eventId);

                RewardsUtils.LoadRewardAssets(ctr.rewards, loadedRewards => {
                    if (loadedRewards is ClaimedSpendingEventMilestoneRewards == false)
                    {
                        Log.Error("Claimed spending milestone did not get the reward card", TAG);
                    }
                });
                rewards = ctr.rewards as ClaimedSpendingEventMilestoneRewards;
                if (rewards != null)
                    rewards.eventId = eventId;
            }

            return rewards;
        }

        public async void TryClaimSpendingEventMilestoneAsync(string eventId, int? row, int? column, string taskId, CancellationToken ct, Action<ClaimedSpendingEventMilestoneRewards> callback)
        {
            ClaimedSpendingEventMilestoneRewards ctr = await TryClaimSpendingEventMilestone(eventId, row, column, taskId, ct);
            callback(ctr);
        }

        public PlayerProfileComponent ApplyConvertCurrencyClientSide(string currencyId, int percentage)
        {
            TimeLimitedEventCurrencyEvent.EventCurrency eventCurrencyInfo = RunningGameEvents.OfType<TimeLimitedEventCurrencyEvent>().SelectMany(e => e.EventCurrencies).ToList().Find((TimeLimitedEventCurrencyEvent.EventCurrency currency) =>
            {
                return currency.Id == currencyId;
            });

            // Removes floor(balance * percentage / 100) from the currency. For example, a balance
            // of 250 at 30 percent removes 75, and 0 percent removes nothing. A missing balance
            // uses the event's defaultValue. Find returns null when no event currency has this id,
            // and the call here then throws, so currencyId must be a listed event currency.
            UpdateCurrencies(eventCurrencyInfo.Id, -(int)System.Math.Floor(Currencies.GetValueOrDefault(currencyId, eventCurrencyInfo.defaultValue) * ((float)percentage / 100.0f)));

            return this;
        }

        public async Task<ClaimedRitualMilestoneRewards> TryClaimRitualMilestone(string ritualId, CancellationToken ct)
        {
            SynchronizeInternal();

            FedRitualRequestData requestData = new FedRitualRequestData(ritualId);
            FedRequestMessage message = PlayerRequestMessage(RequestType.RITUAL_CLAIM_MILESTONE, requestData);
            var ctr = await StartRequest<GenericTimeLimitedEventResponse>(message, ct);
            ClaimedRitualMilestoneRewards rewards = null;
            if(ctr != null) {
                if (string.IsNullOrEmpty(ctr.error))
                {
                    SynchronizeInternal();
                    RewardsUtils.LoadRewardAssets(ctr.rewards, loadedRewards => {
                        if (loadedRewards is ClaimedRitualMilestoneRewards == false)
                        {
                            Log.Error("Claimed spending milestone did not get the reward card", TAG);
                        }
                    });
                    rewards = ctr.rewards as ClaimedRitualMilestoneRewards;
                    return rewards;
                }
                else
                {
                    requestFailed = true;
                }
            }
            else
            {
                requestFailed = true;
            }

            return rewards;
        }

        public async Task<ClaimedRitualMilestoneRewards> TryClaimRitualMilestoneDDNA(string ritualId, List<int> ddnaRitualStarterConsumedHeroIDs, CancellationToken ct)
        {
            SynchronizeInternal();

            // An empty list is sent as null, so the request carries no consumed-hero list instead
            // of an empty one.
            if (ddnaRitualStarterConsumedHeroIDs != null && ddnaRitualStarterConsumedHeroIDs.Count <= 0)
            {
                ddnaRitualStarterConsumedHeroIDs = null;
            }

            FedRitualRequestData requestData = new FedRitualRequestData(ritualId, ddnaRitualStarterConsumedHeroIDs);
            FedRequestMessage message = PlayerRequestMessage(RequestType.RITUAL_CLAIM_MILESTONE, requestData);
            var ctr = await StartRequest<GenericTimeLimitedEventResponse>(message, ct);
            ClaimedRitualMilestoneRewards rewards = null;
            if (ctr != null)
            {
                // Only a null error counts as success here. An empty-string error fails, whereas
                // TryClaimRitualMilestone accepts it.
                if (ctr.error == null)
                {
                    SynchronizeInternal();

                    RewardsUtils.LoadRewardAssets(ctr.rewards, loadedRewards => {
                        if (loadedRewards is ClaimedRitualMilestoneRewards == false)
                        {
                            Log.Error("Claimed spending milestone did not get the reward card", TAG);
                        }
                    });
                    rewards = ctr.rewards as ClaimedRitualMilestoneRewards;
                    return rewards;
                }
                else
                {
                    requestFailed = true;
                }
            }
            else
            {
                requestFailed = true;
            }

            return rewards;
        }

        public SpendingEventDataState GetSpendingEvent(string eventId)
        {
            GameTimeLimitedEventData evt = _GetEventData(eventId);
            return GetSpendingEvent(evt);
        }

        public SpendingEventDataState GetSpendingEvent(GameTimeLimitedEventData evt)
        {
            List<SpendingEventDataState> spendingEventList = SpendingEventStates;
            // Returns null when either the list or the event is null, rather than throwing.
            if (spendingEventList == null || evt == null)
            {
                return null;
            }
            for (int i = 0; i < spendingEventList.Count; i++)
            {
                SpendingEventDataState ses = spendingEventList[i];
                if (ses != null)
                {
                    // A state matches when either its eventId or its id equals evt.Id. The first
                    // match in list order wins.
                    if ((ses.eventId != null) && (ses.eventId == evt.Id))
                    {
                        return ses;
                    }
                    else if ((ses.Id != null) && (ses.Id == evt.Id))
                    {
                        return ses;
                    }
                }
            }
            return null;
        }

        public void MarkAsClaimedSpendingEventMilestoneRewards(string eventId)
        {
            SpendingEventDataState ses = GetSpendingEvent(eventId);
            List<string> toRemove = new List<string>();
            if (ses != null && ses.unclaimedMilestoneRewards != null)
            {
                // Every entry is copied and then removed, so the list ends empty but stays the
                // same instance on ses.
                ses.unclaimedMilestoneRewards.ForEach(s => toRemove.Add(s));
                ses.unclaimedMilestoneRewards.RemoveAll(s => toRemove.Contains(s));
            }
        }

        public async Task<GearSubStatsRerollResponse> TryRerollGearSubStats(int gearToRerollSubStatsUID, int costIndex, CancellationToken ct)
        {
            SynchronizeInternal();

            List<int> actualSubStatTypes = null;
            List<int> actualSubStatValues = null;

            GearInstance refGear = _FindGearByUID(gearToRerollSubStatsUID);
            // Requested sub-stats take priority over the gear's current ones and are sent without
            // values. They are cleared before the request goes out, so the next reroll falls back
            // to subStatsTypes and subStatsValues.
            if (refGear.requestedSubStats != null && refGear.requestedSubStats.Count > 0)
            {
                actualSubStatTypes = refGear.requestedSubStats;
                actualSubStatValues = null;
                refGear.requestedSubStats = null;
            }
            else
            {
                actualSubStatTypes = refGear.subStatsTypes;
                actualSubStatValues = refGear.subStatsValues;
            }

            GearSubStatsRerollResponse rerollResponse = null;

            ReRollGearSubStatsData data = new ReRollGearSubStatsData(refGear.UniqueID, actualSubStatTypes, actualSubStatValues);
            FedRequestMessage message = PlayerRequestMessage(RequestType.REROLL_GEAR_SUB_STATS, data);
            // The cost choice travels in the message's quantity field, beside the data in its JSON
            // body (a form field would replace the body).
            JObject body = JObject.FromObject(data);
            body["quantity"] = costIndex;
            message.AddJson(body);

            // server may respond instantly with rewards after cost payment
            GenericClaimableRewardsResponse response = await StartRequest<GenericClaimableRewardsResponse>(message, ct);

            // rerollResponse stays null unless the reply carries a rewards objective. An error
            // reply without rewards therefore reaches the caller as null, not as an object with
            // error set.
            if (response != null
                && response.rewards != null
                && response.rewards.objective != null)
            {
                GearSubStatsRerollParameters rerollParameters = new GearSubStatsRerollParameters();
                rerollParameters.itemUID = gearToRerollSubStatsUID;
                rerollParameters.subStatsCandidates = response.rewards.objective;
                rerollParameters.rerollCost = response.rewards.costs;
                rerollParameters.costIndex = costIndex;

                rerollResponse = new GearSubStatsRerollResponse();
                rerollResponse.rerollResult = rerollParameters;
                rerollResponse.ErrorMessage = response.error;
            }

            return rerollResponse;
        }

        public async void RequestGearSubStatsRerollAsync(int gearToRerollSubStatsUID, int costIndex, CancellationToken ct, Action<GearSubStatsRerollResponse> response)
        {
            response(await TryRerollGearSubStats(gearToRerollSubStatsUID, costIndex, ct));
        }

        public async Task<RerolledGearSubStatsSelectionResponse> TryApplyRerolledGearSubStats(int gearToRerollSubStatsUID, bool selectsNewSubStats, CancellationToken ct)
        {
            SynchronizeInternal();

            ChoiceData choiceData = new ChoiceData(selectsNewSubStats);
            ReRollGearSubStatsData data = new ReRollGearSubStatsData(gearToRerollSubStatsUID, choiceData);
            FedRequestMessage message = PlayerRequestMessage(RequestType.REROLL_GEAR_SUB_STATS, data);

            // we may need to wait for server to respond after player made the selection with a 'Sure ?' dialog
            GenericClaimableRewardsResponse request = await StartRequest<GenericClaimableRewardsResponse>(message, ct);

            GearInstance oldVersion = _FindGearByUID(gearToRerollSubStatsUID);
            // The new gear is the reroll reward of the reply.
            GearInstance newVersion = request == null || request.rewards == null ? null : request.rewards.objective;

            if(oldVersion == null || newVersion == null)
            {
                return new RerolledGearSubStatsSelectionResponse() { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = ErrorType.SERVER_ERROR_RESPONSE };
            }

            RerolledGearSubStatsSelectionResponse response = new RerolledGearSubStatsSelectionResponse();
            GearSubStatsRerollParameters gearSubStatsRefreshParameters = new GearSubStatsRerollParameters();
            gearSubStatsRefreshParameters.itemUID = gearToRerollSubStatsUID;
            gearSubStatsRefreshParameters.subStatsCandidates = newVersion;
            // Old types and values are captured before the selection overwrites them, so the
            // returned parameters still hold the pre-reroll sub-stats.
            gearSubStatsRefreshParameters.actualSubStatTypes = oldVersion.subStatsTypes;
            gearSubStatsRefreshParameters.actualSubStatValues = oldVersion.subStatsValues;

            // When the old sub-stats are kept, the response has neither
            // gearSubStatsSelectionResult nor an error.
            if(selectsNewSubStats)
            {
                oldVersion.subStatsTypes = newVersion.subStatsTypes;
                oldVersion.subStatsValues = newVersion.subStatsValues;
                AddDirtyObject(oldVersion);

                // The updated gear is queued so its new sub-stats can be shown later.
                AddRerolledGearSubStatsForLaterVisual(oldVersion);

                response.gearSubStatsSelectionResult = gearSubStatsRefreshParameters;
            }

            return response;
        }

        public async void RequestRerolledGearSubStatsSelectionAsync(int gearToRerollSubStatsUID, bool selectsNewSubStats, CancellationToken ct, Action<RerolledGearSubStatsSelectionResponse> response)
        {
            response(await TryApplyRerolledGearSubStats(gearToRerollSubStatsUID, selectsNewSubStats, ct));
        }

        public async Task<HeroVoteRequestResponse> RequestVote(string setId, string heroId, HeroVote vote, CancellationToken ct)
        {
            VoteData reqData = new VoteData();
            reqData.id = setId;
            reqData.heroId = heroId;
            reqData.vote = vote;

            // Server either sends response immediately, or wait for the web page
            FedRequestMessage message = PlayerRequestMessage(RequestType.USER_VOTE, reqData);

            GenericServerResponse serverResponse = await StartRequest<GenericServerResponse>(message, ct);

            if (serverResponse != null && serverResponse.error == null)
            {
                // for now send instant result
                VoteResult result = new VoteResult();
                result.HeroId = heroId;
                // Counts are not taken from the server reply here; both are always 0. Only TryVote
                // fills them from the polled web response.
                result.updatedUpvotes = 0;
                result.updatedDownvotes = 0;

                HeroVoteRequestResponse voteRequestResponse = new HeroVoteRequestResponse();
                voteRequestResponse.voteResult = result;

                return voteRequestResponse;
            }

            return null;
        }

        public async void TryVote(string setId, string heroId, HeroVote vote, CancellationToken ct, Action<VoteResult> callback)
        {
            callback(await TryVote(setId, heroId, vote, ct));
        }

        public async Task<VoteResult> TryVote(string setId, string heroId, HeroVote vote, CancellationToken ct)
        {
            SynchronizeInternal();

            Ixtarex.OnlinePlatform.Session session = Session;

            VoteData reqData = new VoteData();
            reqData.id = setId;
            reqData.heroId = heroId;
            reqData.vote = vote;

            FedRequestMessage requestMessage = PlayerRequestMessage(RequestType.USER_VOTE, reqData);

            // The body for every poll is the same serialized vote request, built once before the
            // loop.
            string requestMessageJson = JsonConvert.SerializeObject(requestMessage);

            var content = new StringContent(requestMessageJson, System.Text.Encoding.UTF8);

            await StartRequest(requestMessage, ct);

            string data = null;

            // loop until we get final response
            string webResponseURLStr = "/client-api/web-response";

            // Posts the serialized vote message to the web-response endpoint until a non-null body
            // comes back, waiting 2 seconds between tries. The loop has no attempt limit; only the
            // token passed to Send and to the delay can stop it.
            while (true)
            {
                FedRequestMessage webRequest = new FedRequestMessage(System.Net.Http.HttpMethod.Post, webResponseURLStr) { Content = content };
                JToken webResponseText = (await session.Federation.SendAsync(session, webRequest, ct)).Token;

                if (webResponseText != null)
                {
                    FedWebResponse webResponseObject = webResponseText.ToObject<FedWebResponse>();
                    data = webResponseObject.data;
                    break;
                }

                await Task.Delay(TimeSpan.FromSeconds(2.0f), ct);
            };

            VoteResultResponse webResponse = null;

            // The final vote result is a JSON string inside the data field of the web response, so
            // it is deserialized a second time.
            webResponse = JsonConvert.DeserializeObject<VoteResultResponse>(data);

            VoteResult result = new VoteResult();
            result.HeroId = webResponse.heroId;
            result.updatedUpvotes = webResponse.updatedUpvotes;
            result.updatedDownvotes = webResponse.updatedDownvotes;

            // Runs only after the polled result has been parsed, never on the first StartRequest
            // alone.
            _OnVoteCastedSuccessfully();

            return result;
        }

        /// <summary>
        /// A vote the server took counts among the player's cast votes.
        /// </summary>
        private void _OnVoteCastedSuccessfully()
        {
            CastedHeroVote++;
        }

        /// <summary>
        /// The refreshed votes become the player's votes.
        /// </summary>
        private void _OnRefreshHeroesVoteSuccessfully(RefreshHeroesVoteResult result)
        {
            HeroVotes = result.HeroVotes;
        }

        public async Task<RefreshHeroesVoteResult> TryFetchHeroesPagesVotes(CancellationToken ct)
        {
            SynchronizeInternal();

            Ixtarex.OnlinePlatform.Session session = Session;

            RefreshHeroesVoteData reqData = new RefreshHeroesVoteData();

            FedRequestMessage requestMessage = PlayerRequestMessage(RequestType.REFRESH_HEROES_VOTES, reqData);

            await StartRequest(requestMessage, ct);

            string data = null;

            // loop until we get final response
            do
            {
                data = await RequestToServer(session, ct);

                // if null then wait for two seconds for server to process
                if (data == null)
                {
                    await Task.Delay(TimeSpan.FromSeconds(2.0f));
                }

            } while (data == null);

            RefreshHeroesVoteResultResponse webResponse = null;

            webResponse = JsonConvert.DeserializeObject<RefreshHeroesVoteResultResponse>(data);

            RefreshHeroesVoteResult result = new RefreshHeroesVoteResult();
            result.HeroVotes = webResponse._HeroesVotes;

            _OnRefreshHeroesVoteSuccessfully(result); // will get triggerd after fetching new set of heroes

            return result;
        }

        public async void TryFetchHeroesPagesVotes(CancellationToken ct, Action<RefreshHeroesVoteResult> callback)
        {
            RefreshHeroesVoteResult votesResult = await TryFetchHeroesPagesVotes(ct);
            callback(votesResult);
        }

        public async Task<SetHeroPropertiesResponse> TrySetHeroProperties(int heroId, bool isLocked, bool setHeroRep, bool setHeroLending, CancellationToken ct)
        {
            SynchronizeInternal();

            SetHeroPropertiesResponse actualResponse = new SetHeroPropertiesResponse();

            HeroPropertiesRequestData requestData = new HeroPropertiesRequestData(heroId, isLocked, setHeroRep, setHeroLending);

            FedRequestMessage message = PlayerRequestMessage(RequestType.SET_HERO_PROPERTIES, requestData);

            GenericClaimableRewardsResponse r = await StartRequest<GenericClaimableRewardsResponse>(message, ct);

            if (r != null)
            {
                // On a reply, requestFailed is reset to match it. A null reply leaves
                // requestFailed unchanged and returns a response with no error.
                requestFailed = (r.error != null);

                if (!requestFailed)
                {
                    HeroDef heroToBeUpdated = Heroes.Find(x => { return x.UniqueID == heroId; });
                    // isLocked is applied on every successful call, even when only the
                    // representative or lending hero is being set. Callers must therefore pass the
                    // hero's current lock state, or the lock changes as a side effect.
                    heroToBeUpdated.IsLocked = isLocked;

                    if (setHeroRep)
                    {
                        // The flag is cleared on every hero in heroes.managed before it is set on
                        // the chosen hero, so only that one stays representative.
                        foreach (var h in Heroes)
                        {
                            h.IsRepresentative = false;
                        }
                        heroToBeUpdated.IsRepresentative = true;
                    }

                    if (setHeroLending)
                    {
                        // The same clear-then-set order leaves a single lending hero.
                        foreach (var h in Heroes)
                        {
                            h.IsLendingHero = false;
                        }
                        heroToBeUpdated.IsLendingHero = true;
                    }
                }
                else
                {
                    actualResponse.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    actualResponse.ErrorMessage = r.error;
                }
            }

            return actualResponse;
        }

        public IEnumerable<GearInstance> GetEquippedHeroGear(int heroId)
        {
            HeroDef hero = _FindHeroByUID(heroId);
            if (hero == null)
            {
                return null;
            }
            List<int> results = new List<int>();

            for (int si = 0; si < hero.GearUIDs.Count; si++)
            {
                // -1 marks an empty equipment slot.
                if (hero.GearUIDs[si] == -1)
                {
                    continue;
                }

                int gearUID = hero.GearUIDs[si];

                GearInstance gear = _FindGearByUID(gearUID);
                // UIDs with no matching gear are skipped, so the result can hold fewer
                // gears than there are slots.
                if (gear != null)
                {
                    results.Add(gear.UniqueID);
                }
            }
            return _FindGearsByUIDs(results);
        }

        public async void TrySetHeroPropertiesAsync(int heroId, bool isLocked, bool setHeroRep, bool setHeroLending, CancellationToken ct, Action<SetHeroPropertiesResponse> callback)
        {
            var setHeroPropertiesResponse = await TrySetHeroProperties(heroId, isLocked, setHeroRep, setHeroLending, ct);
            callback(setHeroPropertiesResponse);
        }

        public async Task<UnsummonRequestResponse> TryUnsummonHeroByUID(int heroId, CancellationToken ct)
        {
            SynchronizeInternal();

            HeroDef heroDef = _FindHeroByUID(heroId);

            GenericServerResponse r = null;

            if (heroDef != null)
            {
                // The per-star unsummon price from the hero definition is sent along with the
                // definition id.
                HeroUnsummonData data = new HeroUnsummonData(heroDef.HeroID, heroDef.UnsummonPricePerStar);

                FedRequestMessage message = PlayerRequestMessage(RequestType.HERO_UNSUMMON, data);

                r = await StartRequest<GenericServerResponse>(message, ct);
            }

            // requestFailed is also set when no hero definition is found, because no request is
            // sent then.
            if (r == null)
            {
                requestFailed = true;
            }

            UnsummonRequestResponse actualResponse = new UnsummonRequestResponse();
            actualResponse.itemUID = heroId;
            // The error comes from the reply; no reply reads as a server error.
            actualResponse.ErrorMessage = r == null ? ErrorType.SERVER_ERROR_RESPONSE : r.error;

            return actualResponse;
        }

        public async void RequestHeroUnsummonAsync(int heroId, CancellationToken ct, Action<UnsummonRequestResponse> response)
        {
            response(await TryUnsummonHeroByUID(heroId, ct));
        }

        public bool CanAddOutfit(string outfitID)
        {
            // True when outfitID is not yet among the unlocked outfits.
            return (from outfit in GetUnlockedOutfitsID() where outfit.Equals(outfitID) select outfit).Count() <= 0;
        }

        public void AddUnlockedOutfit(string outfitID, bool synchronizeNow = true)
        {
            // An already unlocked outfit is left alone, so no second unlock message is queued.
            if (CanAddOutfit(outfitID) == false) return;

            var index = GameObject.GetComponent<OutfitDataComponent>().OutfitData.Keys.ToList().FindIndex(x => { return x == outfitID; });
            if(index>=0) // search for default 0* outfit only
            {
                // An unlocked outfit joins the player's outfits.
                if (Outfits == null)
                    Outfits = new List<OutfitDef>();
                Outfits.Add(new OutfitDef { OutfitID = outfitID });
                OnPropertyChanged(nameof(Outfits));
            }
            else
            {
                Log.Warning($"AddUnlockedOutfit - {outfitID} not found!");
                return;
            }

            // Only unlocking queues a server message; removal below changes local state and saves.
            PostOnLocalQueue(RequestType.UNLOCK_OUTFIT, new UnlockableVisualData(outfitID));
            if (synchronizeNow) _ = SaveAsync(CancellationToken.None);
        }

        public void RemoveUnlockedOutfit(string outfitID, bool synchronizeNow = true)
        {
            // An outfit that is not unlocked is left unchanged.
            if (CanAddOutfit(outfitID))
            {
                return;
            }

            var index = GameObject.GetComponent<OutfitDataComponent>().OutfitData.Keys.ToList().FindIndex(x => { return x == outfitID; });
            if (index >= 0) // search for default 0* outfit only
            {
                Outfits.RemoveAll(x => x.OutfitID == outfitID);
            }
            else
            {
                Log.Warning($"RemoveUnlockedOutfit - {outfitID} not found!");
                return;
            }

            if (synchronizeNow) _ = SaveAsync(CancellationToken.None);
        }

        /// <summary>
        /// Saves the profile's pending changes before a player request, so the server claims
        /// against the player's current state.
        /// </summary>
        private void SynchronizeInternal()
        {
            _ = SaveAsync(CancellationToken.None);
        }

        /// <summary>
        /// The player's gear of that unique id, or null.
        /// </summary>
        private GearInstance _FindGearByUID(int uniqueId)
        {
            return Gear == null ? null : Gear.Find(g => g.UniqueID == uniqueId);
        }

        /// <summary>
        /// The player's gear of those unique ids, in the player's order.
        /// </summary>
        private IEnumerable<GearInstance> _FindGearsByUIDs(List<int> uniqueIds)
        {
            return Gear == null ? Enumerable.Empty<GearInstance>() : Gear.Where(g => uniqueIds.Contains(g.UniqueID)).ToList();
        }

        /// <summary>
        /// The player's hero of that unique id, or null.
        /// </summary>
        private HeroDef _FindHeroByUID(int uniqueId)
        {
            return Heroes == null ? null : Heroes.Find(h => h.UniqueID == uniqueId);
        }

        /// <summary>
        /// The ids of the player's unlocked outfits.
        /// </summary>
        private IEnumerable<string> GetUnlockedOutfitsID()
        {
            return Outfits == null ? Enumerable.Empty<string>() : Outfits.Select(o => o.OutfitID);
        }

        /// <summary>
        /// Gear whose sub-stats were rerolled, kept until the player is shown the new sub-stats.
        /// </summary>
        private List<GearInstance> rerolledGearSubStatsForLaterVisual = new List<GearInstance>();

        private void AddRerolledGearSubStatsForLaterVisual(GearInstance gear)
        {
            rerolledGearSubStatsForLaterVisual.Add(gear);
        }

        /// <summary>
        /// Sends a player request without waiting for its reply; a failure is logged.
        /// </summary>
        private async void PostOnLocalQueue(RequestType type, object data)
        {
            try
            {
                await StartRequest(PlayerRequestMessage(type, data), CancellationToken.None);
            }
            catch (Exception ex)
            {
                Log.Error($"{type} request failed: {ex.Message}", TAG);
            }
        }

        /// <summary>
        /// A sub-stat reroll of a gear: the sub-stats to reroll (types, and values unless the
        /// player asked for those types), or the player's choice between old and new sub-stats.
        /// </summary>
        public class ReRollGearSubStatsData
        {
            public int gearUID;
            public List<int> subStatsTypes;
            public List<int> subStatsValues;
            public ChoiceData choice;

            public ReRollGearSubStatsData(int gearUID, List<int> subStatsTypes, List<int> subStatsValues)
            {
                this.gearUID = gearUID;
                this.subStatsTypes = subStatsTypes;
                this.subStatsValues = subStatsValues;
            }

            public ReRollGearSubStatsData(int gearUID, ChoiceData choice)
            {
                this.gearUID = gearUID;
                this.choice = choice;
            }
        }

        /// <summary>
        /// The player's choice after a reroll: keep the new sub-stats or the old ones.
        /// </summary>
        public class ChoiceData
        {
            public bool selectsNewSubStats;

            public ChoiceData(bool selectsNewSubStats)
            {
                this.selectsNewSubStats = selectsNewSubStats;
            }
        }

        /// <summary>
        /// An unsummon of a hero: the hero and its unsummon price per star.
        /// </summary>
        public class HeroUnsummonData
        {
            public string heroId;
            public int unsummonPricePerStar;

            public HeroUnsummonData(string heroId, int unsummonPricePerStar)
            {
                this.heroId = heroId;
                this.unsummonPricePerStar = unsummonPricePerStar;
            }
        }

        private SpendingEventInfo spendingEventInfo;

        /// <summary>
        /// The player's spending events, run over the profile's states and the running events.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        public SpendingEventInfo SpendingEventInfo
        {
            get { return spendingEventInfo ?? (spendingEventInfo = new SpendingEventInfo(this)); }
        }

        /// <summary>
        /// The profile's counts renewed on a period (the daily totals of the capped event currencies).
        /// </summary>
        public List<ProfileSequence> SequenceList { get; set; } = new List<ProfileSequence>();

        /// <summary>
        /// The game's running time-limited events (those of the event components of the game definition and
        /// of the running world).
        /// </summary>
        internal IEnumerable<GameTimeLimitedEvent> RunningGameEvents
        {
            get
            {
                return TimeLimitedEventsComponents.SelectMany(c => c.RunningEvents).OfType<GameTimeLimitedEvent>();
            }
        }

        /// <summary>
        /// The game's time-limited event components: the game definition's, then the running world's.
        /// </summary>
        internal static IEnumerable<GameTimeLimitedEventsComponent> TimeLimitedEventsComponents
        {
            get
            {
                IEnumerable<GameTimeLimitedEventsComponent> found = GameApplication.Instance.GameDefinition.GetComponentsInChildren<GameTimeLimitedEventsComponent>();
                World world = GameApplication.Instance.World;
                return world == null || world.Root == null ? found : found.Concat(world.Root.GetComponentsInChildren<GameTimeLimitedEventsComponent>());
            }
        }

        /// <summary>
        /// The running time-limited event of that id, or null.
        /// </summary>
        internal GameTimeLimitedEvent GetEvent(string eventId)
        {
            return RunningGameEvents.FirstOrDefault(e => e.Id == eventId);
        }

        /// <summary>
        /// The milestone rewards of the event that the player has won and not claimed yet (a
        /// copy; empty without a state for the event).
        /// </summary>
        private List<string> GetSpendingEventTiersWithUnclaimedRewards(string eventId)
        {
            SpendingEventDataState ses = GetSpendingEvent(eventId);
            return ses != null && ses.unclaimedMilestoneRewards != null ? new List<string>(ses.unclaimedMilestoneRewards) : new List<string>();
        }

        /// <summary>
        /// Adds delta (negative to remove) to the player's balance of that currency.
        /// </summary>
        internal void UpdateCurrencies(string currencyId, int delta)
        {
            if (currencies == null)
                currencies = new Dictionary<string, int>();
            currencies[currencyId] = currencies.GetValueOrDefault(currencyId) + delta;
        }

        /// <summary>
        /// The running time-limited event of that id, or null.
        /// </summary>
        private GameTimeLimitedEventData _GetEventData(string eventId)
        {
            return GameTimeLimitedEvents.FirstOrDefault(e => e.Id == eventId);
        }

        /// <summary>
        /// A claim on a time-limited event: the event, and the grid cell / task claimed (-1 / null for none).
        /// </summary>
        public class FedTimeLimitedEventRequestData
        {
            public string eventId;
            public int rowIndex = -1;
            public int columnIndex = -1;
            public string taskIndex;

            public FedTimeLimitedEventRequestData(string eventId)
            {
                this.eventId = eventId;
            }
        }

        /// <summary>
        /// A claim on a ritual's milestone.
        /// </summary>
        public class FedRitualRequestData
        {
            public string ritualId;
            public List<int> ddnaRitualStarterConsumedHeroIDs;

            public FedRitualRequestData(string ritualId)
            {
                this.ritualId = ritualId;
            }

            public FedRitualRequestData(string ritualId, List<int> ddnaRitualStarterConsumedHeroIDs) : this(ritualId)
            {
                this.ddnaRitualStarterConsumedHeroIDs = ddnaRitualStarterConsumedHeroIDs;
            }
        }

        /// <summary>
        /// The web-response endpoint's reply: the final result of a request, as JSON text, once
        /// the server has it.
        /// </summary>
        public class FedWebResponse
        {
            public string data;
        }

        /// <summary>
        /// Asks the web-response endpoint once for the final result of the last request: its data,
        /// or null while the server is still processing it.
        /// </summary>
        private async Task<string> RequestToServer(Ixtarex.OnlinePlatform.Session session, CancellationToken ct)
        {
            JToken body = (await session.Federation.SendAsync(session, new FedRequestMessage(System.Net.Http.HttpMethod.Post, "/client-api/web-response"), ct)).Token;
            return body == null || body.Type == JTokenType.Null ? null : body.ToObject<FedWebResponse>().data;
        }

        /// <summary>
        /// A change of a hero's properties: its lock, and whether it becomes the player's
        /// representative / lent hero.
        /// </summary>
        public class HeroPropertiesRequestData
        {
            public int heroId;
            public bool isLocked;
            public bool setHeroRep;
            public bool setHeroLending;

            public HeroPropertiesRequestData(int heroId, bool isLocked, bool setHeroRep, bool setHeroLending)
            {
                this.heroId = heroId;
                this.isLocked = isLocked;
                this.setHeroRep = setHeroRep;
                this.setHeroLending = setHeroLending;
            }
        }

        /// <summary>
        /// The reply to a hero vote request: the vote's result.
        /// </summary>
        public class HeroVoteRequestResponse : UserInterfaceRequestResponse
        {
            public VoteResult voteResult;
        }

        /// <summary>
        /// The rewards of a claimed ritual milestone.
        /// </summary>
        public class ClaimedRitualMilestoneRewards : UserInterfaceRequestResponse
        {
        }

        /// <summary>
        /// An unclaimed milestone reward of an event, as shown to the player.
        /// </summary>
        public class EventMilestoneRewardsViewModel
        {
            public string EventId { get; private set; }
            public string RewardId { get; private set; }

            public EventMilestoneRewardsViewModel(string eventId, string rewardId)
            {
                EventId = eventId;
                RewardId = rewardId;
            }
        }

        /// <summary>
        /// An unclaimed reward of a completed tier milestone of an event.
        /// </summary>
        public class EventTierRewardsViewModel : EventMilestoneRewardsViewModel
        {
            public string Tier { get; private set; }

            public EventTierRewardsViewModel(string eventId, string tier) : base(eventId, null)
            {
                Tier = tier;
            }
        }

        /// <summary>
        /// An unclaimed reward of a completed task of an event's tier.
        /// </summary>
        public class EventTaskRewardsViewModel : EventTierRewardsViewModel
        {
            public string TaskId { get; private set; }

            public EventTaskRewardsViewModel(string tier, string eventId, string taskId) : base(eventId, tier)
            {
                TaskId = taskId;
            }
        }

        /// <summary>
        /// The player requests of the game's player service; each is posted to the path of its name.
        /// </summary>
        public enum RequestType
        {
            SPENDING_EVENT_CLAIM_MILESTONE,
            SPENDING_EVENT_CLAIM_TASK_MILESTONE,
            RITUAL_CLAIM_MILESTONE,
            REROLL_GEAR_SUB_STATS,
            USER_VOTE,
            REFRESH_HEROES_VOTES,
            SET_HERO_PROPERTIES,
            HERO_UNSUMMON,
            UNLOCK_OUTFIT,
        }

        /// <summary>
        /// The error kinds a player request reports.
        /// </summary>
        public static class ErrorType
        {
            public const string SERVER_ERROR_RESPONSE = "SERVER_ERROR_RESPONSE";
        }

        /// <summary>
        /// A player request (the online platform's FedRequestMessage): a POST of the request's data as JSON to
        /// /player/&lt;request type&gt;, resolved by the Federation that sends it.
        /// </summary>
        private static FedRequestMessage PlayerRequestMessage(RequestType type, object data)
        {
            FedRequestMessage message = new FedRequestMessage(System.Net.Http.HttpMethod.Post, "/player/" + type.ToString().ToLowerInvariant());
            message.AddJson(data);
            return message;
        }

        /// <summary>
        /// A request of the interface by its name (the debug ones: "DEBUG_" and the request), posted
        /// with its payload as a player request to /player/&lt;name&gt;; the callback gets Success, or
        /// Failure with the error the reply or the sending gave.
        /// </summary>
        public async void GenericUserInterfaceRequest(string name, Dictionary<string, object> payload = null, Action<UserInterfaceRequestResponse> callback = null)
        {
            UserInterfaceRequestResponse response = new UserInterfaceRequestResponse();
            try
            {
                FedRequestMessage message = new FedRequestMessage(System.Net.Http.HttpMethod.Post, "/player/" + name.ToLowerInvariant());
                message.AddJson(payload ?? new Dictionary<string, object>());
                GenericServerResponse reply = await StartRequest<GenericServerResponse>(message, CancellationToken.None);
                if (reply != null && !string.IsNullOrEmpty(reply.error))
                {
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    response.ErrorMessage = reply.error;
                }
            }
            catch (Exception e)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                response.ErrorMessage = e.Message;
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Sends a player request through the user's session; a status outside 200-299 throws.
        /// </summary>
        private Task<JsonResponse> StartRequest(FedRequestMessage message, CancellationToken ct)
        {
            return Session.Federation.SendAsync(Session, message, ct);
        }

        /// <summary>
        /// Sends a player request and reads its reply as T (null for an empty reply).
        /// </summary>
        private async Task<T> StartRequest<T>(FedRequestMessage message, CancellationToken ct) where T : class
        {
            JsonResponse response = await StartRequest(message, ct);
            return response.Token == null || response.Token.Type == JTokenType.Null ? null : response.Token.ToObject<T>();
        }

        /// <summary>
        /// The reply of a player request: error is null or empty on success.
        /// </summary>
        public class GenericServerResponse
        {
            public string error;
        }

        /// <summary>
        /// The reply of a claim whose rewards come back with it.
        /// </summary>
        public class GenericClaimableRewardsResponse : GenericServerResponse
        {
            public GenericRerollReward rewards;
        }

        /// <summary>
        /// A reroll's reward: the rerolled objective (a gear) and what it cost.
        /// </summary>
        public class GenericRerollReward
        {
            public GearInstance objective;
            public object costs;
        }

        /// <summary>
        /// The reply of a time-limited event claim (spending event, ritual).
        /// </summary>
        public class GenericTimeLimitedEventResponse : GenericServerResponse
        {
            public object rewards;
        }

        /// <summary>
        /// A hero vote: the vote set, the hero and the vote.
        /// </summary>
        public class VoteData
        {
            public string id;
            public string heroId;
            public HeroVote vote;
        }

        /// <summary>
        /// The final result of a hero vote.
        /// </summary>
        public class VoteResultResponse
        {
            public string heroId;
            public int updatedUpvotes;
            public int updatedDownvotes;
        }

        /// <summary>
        /// A refresh of the heroes' vote pages (no field).
        /// </summary>
        public class RefreshHeroesVoteData
        {
        }

        /// <summary>
        /// The refreshed heroes' votes.
        /// </summary>
        public class RefreshHeroesVoteResultResponse
        {
            public Dictionary<string, HeroVotes> _HeroesVotes;
        }

        /// <summary>
        /// An unlock of a visual (an outfit) by its id.
        /// </summary>
        public class UnlockableVisualData
        {
            public string id;

            public UnlockableVisualData(string id)
            {
                this.id = id;
            }
        }
    }
}
