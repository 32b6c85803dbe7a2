/*
 * Gives the user interface the player's social data and friend operations by forwarding calls to a
 * GameSocialComponent. The constructor takes the session's component. RefreshFriends queues a
 * callback, subscribes SocialRefreshedHandler to that component's FriendsListRefreshed, and then
 * either asks the component found in the world to refresh or answers at once.
 * SocialRefreshedHandler clears IsRefreshing, raises SocialDataRefreshed and runs each queued
 * callback once with a success response. Online status answers update the IsOnline flag of entries
 * in the four FriendVO lists, and guild member refresh rebuilds one of those lists from clan
 * member details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social.VO;
using static Ixtarex.OnlinePlatform.SocialApi;

namespace UserInterface.Bridges.Social
{
    public partial class SocialBridge : Bridge
    {
        /// <summary>
        /// Raised by SocialRefreshedHandler, both after a real refresh and on the non-stale path of
        /// RefreshFriends, so listeners cannot tell the two apart.
        /// </summary>
        public event BridgeEventHandler SocialDataRefreshed;

        /// <summary>
        /// Clan whose members RefreshPrivateChatAvailableGuildMembers counts and queries; it must
        /// be set before that method runs.
        /// </summary>
        private GameClanComponent _gameClanComponent { get; set; }
        private readonly List<string> _addFriendHistory = new List<string>();
        /// <summary>
        /// Callbacks waiting for the next refresh: RefreshFriends adds to the list and
        /// SocialRefreshedHandler empties it.
        /// </summary>
        private readonly List<Action<UserInterfaceRequestResponse>> onRefreshCallbacks = new List<Action<UserInterfaceRequestResponse>>();
        /// <summary>
        /// OnOnlineStatusQueried walks these four lists in order to update online flags.
        /// </summary>
        public List<FriendVO> MobaAvailableFriends = new List<FriendVO>();
        public List<FriendVO> MobaAvailableGuildMembers = new List<FriendVO>();
        public List<FriendVO> PrivateChatAvailableFriends = new List<FriendVO>();
        public List<FriendVO> PrivateChatAvailableGuildMember = new List<FriendVO>();
        public string SearchedFriendFedId { set; private get; }
        public GameSocialComponent SocialComponent { set; get; }
        /// <summary>
        /// When true, RefreshFriends asks for a refresh even if the component's data is not stale.
        /// </summary>
        public bool IsForceRefreshNeeded { set; private get; }
        /// <summary>
        /// Cleared by SocialRefreshedHandler whenever a refresh completes or RefreshFriends answers
        /// at once.
        /// </summary>
        public bool IsRefreshing { set; private get; }
        public bool IsPatronageEnabled { get; }

        /// <summary>
        /// The player's social data (friends and requests) as the social component holds it.
        /// </summary>
        public SocialDataList Data { get { return SocialComponent.SocialData; } }

        /// <summary>
        /// Listens to the player's social component: the world's, of the player's session.
        /// </summary>
        public SocialBridge()
        {
            GameSocialComponent component;
            // The out parameter is filled from a lookup against the session of the world's
            // authentication.
            GameSocialComponent.GetSocialComponent(out component, GameApplication.Instance.World.Authentication.Session);
            SocialComponent = component;
        }

        /// <summary>
        /// Writes the bridge's message to the log.
        /// </summary>
        public void Print(string message)
        {
            Ixtarex.Log.Info(message);
        }
        
        /// <summary>
        /// Removes the subscription RefreshFriends adds, so the component stops calling into a
        /// destroyed bridge.
        /// </summary>
        public override void Destroy()
        {
            SocialComponent.FriendsListRefreshed -= SocialRefreshedHandler;
        }

        /// <summary>
        /// Sender and arguments are ignored, which lets RefreshFriends call it directly with nulls.
        /// </summary>
        private void SocialRefreshedHandler(object sender, EventArgs e)
        {
            IsRefreshing = false;
            // With no subscribers the event field is null, so it is only invoked when someone
            // listens.
            if (SocialDataRefreshed != null)
            {
                SocialDataRefreshed(this, new BridgeEventArgs());
            }

            if (onRefreshCallbacks.Count > 0)
            {
                UserInterfaceRequestResponse obj = new UserInterfaceRequestResponse
                {
                    Status = UserInterfaceRequestResponse.RequestStatus.Success,
                    ErrorMessage = ""
                };
                // Every queued callback gets the same NO_ERROR response exactly once, because the
                // list is cleared before they run.
                List<Action<UserInterfaceRequestResponse>> callbacks = onRefreshCallbacks.ToList();
                onRefreshCallbacks.Clear();
                callbacks.ForEach(x => x(obj));
            }
        }

        /// <summary>
        /// A callback is queued before the await, so it is answered by the next handler run even if
        /// another refresh is already in progress; a null callback still triggers the refresh.
        /// </summary>
        public async void RefreshFriends(Action<UserInterfaceRequestResponse> callback)
        {
            if (callback != null)
            {
                onRefreshCallbacks.Add(callback);
            }
            // This await may not finish until a manager is created, when no social component
            // exists in the world yet.
            GameSocialComponent fedSocialComponent = await GetGameSocialComponent(CancellationToken.None);
            // Removing before adding keeps a single subscription however often RefreshFriends is
            // called; without it each call would add another, and one refresh would run the
            // handler several times.
            SocialComponent.FriendsListRefreshed -= SocialRefreshedHandler;
            SocialComponent.FriendsListRefreshed += SocialRefreshedHandler;
            if (SocialComponent.IsStale || IsForceRefreshNeeded)
            {
                // The answer comes later through FriendsListRefreshed, which runs
                // SocialRefreshedHandler.
                fedSocialComponent.RefreshAsync();
            }
            else
            {
                // Data is still current, so the queued callbacks and the event run at once,
                // synchronously.
                SocialRefreshedHandler(null, null);
            }
        }

        /// <summary>
        /// Returns the first GameSocialComponent found among the world root's children without
        /// waiting; if there is none, it waits for the next ManagerCreated event and resolves with
        /// the world's component of that type, or null when the cast fails.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private async Task<GameSocialComponent> GetGameSocialComponent(CancellationToken ct)
        {
            IEnumerable<GameSocialComponent> components =
                GameApplication.Instance.World.Root.GetComponentsInChildren<GameSocialComponent>(true);
            if (components != null && components.Any())
            {
                using (CancellationTokenRegistration registration = ct.Register(() => components = null))
                {
                    return components.First();
                }
            }

            TaskCompletionSource<GameSocialComponent> t = new TaskCompletionSource<GameSocialComponent>();

            void OnModuleRunSuccess(Ixtarex.Util.IRoutedEventNode sender, ManagerBase.ManagerEventArgs backEndServices)
            {
                // The handler unregisters itself first, so the task is completed only once; a
                // second SetResult would throw InvalidOperationException.
                ManagerBase.ManagerCreated.Unregister(OnModuleRunSuccess, ManagerBase.ManagerCreated);
                t.SetResult(GameApplication.Instance.World.GetComponentByType(typeof(GameSocialComponent)) as GameSocialComponent);
            }

            // Nothing completes the task until a manager is created after this registration.
            ManagerBase.ManagerCreated.Register(OnModuleRunSuccess, ManagerBase.ManagerCreated);

            return await t.Task;
        }

        public void SendPendingRequestAnswer(RequestOperation operation, string id, Action<GameSocialComponent.SocialRequestResponse> callback)
        {
            SocialComponent.MakeChoiceOnPendingRequest(operation, id, callback);
        }

        public void CancelSentRequest(string id, Action<GameSocialComponent.SocialRequestResponse> callback)
        {
            SocialComponent.CancelSentPendingRequest(id, callback);
        }

        public void RemoveSentFriendRequestId(string id)
        {
            // do local only, no backend implementation
            SocialComponent.RemoveSentFriendRequestId(id);
        }

        /// <summary>
        /// The id is registered as a sent request right after AddFriend is issued, without waiting
        /// for its callback.
        /// </summary>
        public void SendFriendRequest(string id, Action<GameSocialComponent.SocialRequestResponse> callback, string trackingSource)
        {
            SocialComponent.AddFriend(new Credential(id), callback: callback, trackingSource: trackingSource);
            SocialComponent.RegisterSentRequest(id);
        }

        public void SendGift(string id, Action<GameSocialComponent.SendGiftResponse> callback)
        {
            SocialComponent.SendGift(new Credential(id), callback);
        }

        public void SearchFriend(string id, Action<GameSocialComponent.SuggestedFriendListResponse> callback)
        {
            // The callback is wrapped and called when the answer arrives, so a null callback
            // throws then.
            SocialComponent.GetFriendByAlias(id, response => callback(response));
        }

        public void RemoveFriend(string id, Action<GameSocialComponent.SocialRequestResponse> callback)
        {
            SocialComponent.DeleteFriend(new Credential(id), callback: x => callback(x));
        }

        /// <summary>
        /// Uses the component found in the world instead of SocialComponent, waiting for it if
        /// needed.
        /// </summary>
        public async void ValidateRecruitmentCode(string recruitmentCode, Action<GameSocialComponent.ValidateRecruitmentCodeResponse> callback)
        {
            GameSocialComponent fedSocialComponent = await GetGameSocialComponent(CancellationToken.None);
            fedSocialComponent.ValidateRecruitmentCode(recruitmentCode, callback);
        }

        public void ConfirmRecruitment(string recruiterCredential, string recruiterName, Action<UserInterfaceRequestResponse> callback)
        {
            // The component's result is discarded: the callback always gets a new default
            // response.
            SocialComponent.ConfirmRecruitment(recruiterCredential, recruiterName, x => callback(new UserInterfaceRequestResponse()));
        }
        
        public void RefreshOnlineStatus(SocialItemVO socialItemVO)
        {
            // Queries only this item's FedID, but the answer updates every list entry that has
            // that id.
            SocialComponent.QueryStatusMobile(new List<string>{socialItemVO.FedID}, x => this.OnOnlineStatusQueried(x));
            
        }

        /// <summary>
        /// Marks the friends and guild members of the bridge's lists online or offline as the
        /// query answered.
        /// </summary>
        private void OnOnlineStatusQueried(GameClientPrivateChatComponent.GetOnlineStatusResponse response)
        {
            // An answer without a status list changes nothing.
            if (response.StatusList == null)
            {
                return;
            }
            // A friend present in several lists is updated in each; entries with a null FedID, or
            // missing from the answer, keep their previous flag.
            foreach (FriendVO friend in MobaAvailableFriends.Concat(MobaAvailableGuildMembers).Concat(PrivateChatAvailableFriends).Concat(PrivateChatAvailableGuildMember))
            {
                if (friend.FedID != null && response.StatusList.TryGetValue(friend.FedID, out bool isOnline))
                {
                    friend.IsOnline = isOnline;
                }
            }
        }

        /// <summary>
        /// The counter starts at the member count and drops once per answer, so the callback runs
        /// after the last answer, success or not, and failed answers add no entry. For 3 members it
        /// goes 3, 2, 1, 0 and fires on the third answer; with 0 members no query is made and the
        /// callback never runs.
        /// </summary>
        public void RefreshPrivateChatAvailableGuildMembers(Action callback)
        {
            PrivateChatAvailableGuildMember.Clear();
            int responsesCounter = _gameClanComponent.Members.Count;

            for (int i = 0; i < _gameClanComponent.Members.Count; i++)
            {
                // Each lambda needs its own copy of the index, since all iterations of a for loop
                // share the variable i.
                int memberIndex = i;
                _gameClanComponent.QueryMemberDetails(memberIndex, x =>
                {
                    responsesCounter--;
                    if (x.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                    {
                        PrivateChatAvailableGuildMember.Add(new FriendVO(x.Data));
                    }

                    if (responsesCounter <= 0)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                });
            }
        }
    }
}
