/*
 * Wraps the social service's friend, request, suggestion, gift and recruitment calls for the
 * game's user interface, and answers each one through a response object handed to a callback. Most
 * public methods take a token from SetupCall and start a private async method, which calls the
 * service through Session and maps the HTTP status to display text keys. They pass that task to
 * TryCall, which turns exceptions into failed or timed-out responses before invoking the callback.
 * Every service call runs under one CancellationTokenSource, which OnDestroy cancels. The friend
 * list in socialData feeds the blocking check and the gift and notification fan-out, while one
 * shared PlayerGeoCredential holds the device position that the nearby searches read.
 */
using Ixtarex.Collections;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Math = Ixtarex.Engine.Math;


namespace Game
{
    [Component("Meta/Social", false)]
    public partial class GameSocialComponent : SocialRequestComponent
    {
        #region Definition
        /// <summary>
        /// Base of most response types here; its sub-status can only be set, as
        /// CallSendNotificationAsync does for SendNotificationResponse.
        /// </summary>
        public class FriendRequestResponse : UserInterfaceRequestResponse
        {
            FriendRequestStatus subStatus;
            public FriendRequestStatus SubStatus
            {
                set
                {
                    subStatus = value;
                }
            }
        }

        /// <summary>
        /// Holds the connections and restricted ids from entity 0 of a connection search. Both stay
        /// null unless the search answered OK, which is why RefreshAsync and QueryStatusMobileAsync
        /// test Connection for null before reading it.
        /// </summary>
        public class SocialConnectionListResponse : FriendRequestResponse
        {
            List<SocialConnection> connection;
            List<string> restricted;
            public List<SocialConnection> Connection
            {
                get { return connection; }
                set
                {
                    connection = value;
                }
            }
            public List<string> Restricted
            {
                set
                {
                    restricted = value;
                }
            }
        }
        #endregion // defintion

        #region Implementation - Friends List

        // Empty until the friends' data is set: the player blocks no one.
        SocialDataList socialData = new SocialDataList();
        public const int MAXIMUM_NUMBER_OF_FRIENDS = 30;

        public SocialDataList SocialData
        {
            get
            {
                return socialData;
            }
            set
            {
                socialData = value;
            }
        }

        /// <summary>
        /// Raised after every RefreshAsync that completes, even when the search returned no
        /// connections and nothing was added.
        /// </summary>
        public event EventHandler FriendsListRefreshed;

        /// <summary>
        /// The default DateTime means the list was never refreshed. OnCreate resets it to that
        /// value and only RefreshAsync moves it, which is what IsStale compares against.
        /// </summary>
        DateTime LastRefresh;
        List<Action<UserInterfaceRequestResponse>> BackupCallbacks;

        /// <summary>
        /// The friend list was never refreshed (see RefreshAsync).
        /// </summary>
        public bool IsStale
        {
            get { return LastRefresh == new DateTime(); }
        }

        /// <summary>
        /// Reloads the player's friends into the social data, then raises FriendsListRefreshed.
        /// </summary>
        public async Task RefreshAsync()
        {
            // Unlike the callback methods, this awaits the call directly. A thrown or cancelled
            // call therefore propagates to the awaiter and leaves LastRefresh and the event
            // untouched.
            SocialConnectionListResponse response = await GetFriendListAsync(SetupCall(), "friend");
            if (response.Connection != null)
                socialData.Add(response.Connection);
            // A search that answers non-OK still counts as a refresh: nothing is added, yet
            // LastRefresh moves and FriendsListRefreshed fires.
            LastRefresh = DateTime.Now;
            FriendsListRefreshed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The ids of the friend requests the player sent, as this device knows them (the backend
        /// keeps no such list).
        /// </summary>
        readonly List<string> sentFriendRequestIds = new List<string>();

        public void RegisterSentRequest(string id)
        {
            // List keeps duplicates, so registering the same id twice stores it twice.
            sentFriendRequestIds.Add(id);
        }

        public void RemoveSentFriendRequestId(string id)
        {
            // List.Remove drops only the first occurrence, so an id registered twice needs two
            // removals. An id that is not present is ignored.
            sentFriendRequestIds.Remove(id);
        }

        /// <summary>
        /// Whether each of these players (federation ids) is online, from the player's connections;
        /// a player who is no connection reads as offline.
        /// </summary>
        public void QueryStatusMobile(List<string> fedIds, Action<GameClientPrivateChatComponent.GetOnlineStatusResponse> callback)
        {
            // The answer goes through TryCall, so a failing search still reaches the callback, as
            // a failed or timed-out response instead of a status list.
            TryCall(QueryStatusMobileAsync(SetupCall(), fedIds), callback);
        }

        async Task<GameClientPrivateChatComponent.GetOnlineStatusResponse> QueryStatusMobileAsync(CancellationToken ct, List<string> fedIds)
        {
            // Searches the "all" connection type with no limit, then checks each requested id
            // against the result by the credential's username and the Online flag.
            SocialConnectionListResponse connections = await GetFriendListAsync(ct, "all");
            var responseObject = new GameClientPrivateChatComponent.GetOnlineStatusResponse { StatusList = new Dictionary<string, bool>() };
            foreach (string fedId in fedIds)
                responseObject.StatusList[fedId] = connections.Connection != null && connections.Connection.Exists(c => c.Credential.Username == fedId && c.Online);
            return responseObject;
        }
        protected override void OnCreate()
        {
            // The base takes the player's session and federation id.
            base.OnCreate();
            // Resetting to the default DateTime makes IsStale true again until the next
            // RefreshAsync.
            LastRefresh = new DateTime();
            BackupCallbacks = new List<Action<UserInterfaceRequestResponse>>();
        }
        /// <summary>
        /// Cancelled when the component is destroyed, so no social call answers a destroyed
        /// component.
        /// </summary>
        readonly CancellationTokenSource callsCancellation = new CancellationTokenSource();

        protected override void OnDestroy()
        {
            // Cancellation is one-way. Calls still running see it through the token they were
            // given, and every token SetupCall hands out afterwards is already cancelled.
            callsCancellation.Cancel();
            base.OnDestroy();
        }

        /// <summary>
        /// The token a social call runs under.
        /// </summary>
        CancellationToken SetupCall()
        {
            // All calls share this single token, so they can only be cancelled together; nothing
            // here sets a per-call timeout.
            return callsCancellation.Token;
        }

        /// <summary>
        /// Waits for a social call and hands its response to the callback. A call that throws
        /// answers a failed response with the error's message, a cancelled one a timed-out response.
        /// </summary>
        async void TryCall<T>(Task<T> call, Action<T> callback) where T : UserInterfaceRequestResponse, new()
        {
            T response;
            try
            {
                // Awaiting rethrows the task's exception, so the catches below see whatever the
                // private async method or the service call threw.
                response = await call;
            }
            catch (OperationCanceledException e)
            {
                // C# requires the more specific catch first. This keeps cancellation, including
                // its TaskCanceledException subclass, out of the Failure branch below.
                response = new T { ErrorMessage = e.Message };
                response.SetTimeout();
            }
            catch (Exception e)
            {
                response = new T { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = e.Message };
            }
            // TryCall is async void and nothing awaits it, so the callback is the only way a
            // result or error leaves. With a null callback the outcome is dropped once any
            // exception has been caught.
            callback?.Invoke(response);
        }

        public void GetFriendList(string connectionType = "friend", TimeSpan? timeSinceLastLogin = null, uint? limit = null, bool? online = null, Action<SocialConnectionListResponse> callback = null)
        {
            // With the defaults this asks for the "friend" type with no login-age, limit or online
            // filter; the null filters go to SearchConnection as they are.
            var ct = SetupCall();
            TryCall(GetFriendListAsync(ct, connectionType, timeSinceLastLogin, limit, online), callback);

        }

        async Task<SocialConnectionListResponse> GetFriendListAsync(CancellationToken ct, string connectionType, System.TimeSpan? timeSinceLastLogin = null, uint? limit = null, bool? online = null)
        {
            // Example: a null or empty type becomes "all", so GetFriendList(connectionType: "")
            // searches every connection type.
            if (string.IsNullOrEmpty(connectionType))
            {
                connectionType = "all";
            }

            var responseObject = new SocialConnectionListResponse();

            var response = await SocialService.ConnectionOf(Session).SearchConnection(ct, connection_type: connectionType, time_since_last_login: timeSinceLastLogin, limit: limit, online: online);
            // Only an OK answer fills the response, from entity 0. Any other status returns it
            // with both lists null and no display text set.
            if (response.status == http_code.OK)
            {
                responseObject.Connection = response.GetResponseEntity(0).connection;
                responseObject.Restricted = response.GetResponseEntity(0).restricted;
            }
            return responseObject;
        }

        public void GetRejectedRequests(string requestType = null, uint limit = 10, uint offset = 0, Action<SocialRequestListResponse> callback = null)
        {
            var ct = SetupCall();
            // Lists invites with status "rejected" from the processed search, 10 per page by
            // default; offset moves through the pages.
            TryCall(GetRejectedRequestsAsync(ct, requestType: requestType, limit: limit, offset: offset), callback);

        }
        public void GetPendingRequests(string requestType = null, uint limit = 10, uint offset = 0, Action<SocialRequestListResponse> callback = null)
        {
            var ct = SetupCall();
            TryCall(GetPendingRequestsAsync(ct, requestType: requestType, limit: limit, offset: offset), callback);
        }

        async Task<SocialRequestListResponse> GetPendingRequestsAsync(CancellationToken ct, string requestType = null, uint limit = 10, uint offset = 0)
        {
            var responseObject = new SocialRequestListResponse();
            // Received invites are searched with no status filter here. RequestList stays null
            // unless the search answers OK.
            var response = await SocialService.RequestOf(Session).SearchReceivedInvite(ct, request_type: requestType, limit: limit, offset: offset);
            if (response.status == http_code.OK)
            {
                responseObject.RequestList = response.GetResponseEntity(0).request_list;
            }
            return responseObject;
        }

        async Task<SocialRequestListResponse> GetRejectedRequestsAsync(CancellationToken ct, string requestType = null, uint limit = 10, uint offset = 0)
        {
            var responseObject = new SocialRequestListResponse();
            var response = await SocialService.RequestOf(Session).SearchProcessedInvite(ct, request_type: requestType, status: "rejected", limit: limit, offset: offset);
            if (response.status == http_code.OK)
            {
                responseObject.RequestList = response.GetResponseEntity(0).request_list;
            }
            return responseObject;
        }

        public void GetSentRequests(string requestType = null, uint limit = 100, uint offset = 0, Action<SocialRequestListResponse> callback = null)
        {
            var ct = SetupCall();
            // The default page is 100 here, against 10 for the pending and rejected lists.
            TryCall(GetSentRequestsAsync(ct, requestType: requestType, limit: limit, offset: offset), callback);
        }

        async Task<SocialRequestListResponse> GetSentRequestsAsync(CancellationToken ct, string requestType = null, uint limit = 100, uint offset = 0)
        {
            var responseObject = new SocialRequestListResponse();
            // Only invites still pending are listed; sent invites that were accepted or rejected
            // are filtered out by the status argument.
            var response = await SocialService.RequestOf(Session).SearchSendingInvite(ct, request_type: requestType, status: "pending", limit: limit, offset: offset);
            if (response.status == http_code.OK)
            {
                responseObject.RequestList = response.GetResponseEntity(0).request_list;
            }
            return responseObject;
        }

        public void CancelSentPendingRequest(string requestId, Action<SocialRequestResponse> callback = null)
        {
            var ct = SetupCall();
            TryCall(CancelSentPendingRequestAsync(ct, requestId), callback);
        }


        async Task<SocialRequestResponse> CancelSentPendingRequestAsync(CancellationToken ct, string requestId)
        {
            var responseObject = new SocialRequestResponse();
            // The delete call's answer is not read, so the same fresh response is returned
            // whatever status the service gives. Only an exception, which TryCall turns into a
            // Failure, reports a problem.
            await SocialService.RequestOf(Session).DeleteRequestObject(ct, requestId);
            return responseObject;
        }

        /// <summary>
        /// The new modifier hides an inherited member of the same name from the base component.
        /// Inside this class the name refers to this type, which carries the request object the
        /// service returned.
        /// </summary>
        public new class SocialRequestResponse : FriendRequestResponse
        {
            SocialRequestObject request;
            public SocialRequestObject Request
            {
                get { return request; }
                set
                {
                    request = value;
                }
            }
        }

        public class SocialRequestListResponse : FriendRequestResponse
        {
            List<SocialRequestObject> requestList;
            /// <summary>
            /// A page of requests taken from entity 0 of a search; it is null when the search did
            /// not answer OK.
            /// </summary>
            public List<SocialRequestObject> RequestList
            {
                get
                {
                    return requestList;
                }
                set
                {
                    requestList = value;
                }
            }
        }

        public void AddFriend(Credential targetCredential, string connectionType = "friend", Credential? requesterCredential = null, bool requiredApproval = true, bool alertKairos = false,
                                Action<SocialRequestResponse> callback = null, string trackingSource = "")
        {
            var ct = SetupCall();
            // A blocked target is answered at once, synchronously and before AddFriend returns,
            // without any service call. With a null callback the attempt is silently dropped.
            // Every other path answers later, through TryCall.
            if (socialData.IsBlocking(targetCredential))
            {
                if (callback != null)
                {
                    callback(new SocialRequestResponse
                    {
                        DisplayTitleText = "UI/Friends/connectionFailed_title",
                        DisplayBodyText = "UI/Friends/connectionFailed_body"
                    });
                }
                return;
            }
            // The task is passed to TryCall, which invokes the callback, so CallAddFriendAsync is
            // given no callback of its own.
            TryCall(CallAddFriendAsync(ct, targetCredential, connectionType, requesterCredential, requiredApproval, alertKairos, null, trackingSource), callback);
        }

        async Task<SocialRequestResponse> CallAddFriendAsync(CancellationToken ct, Credential targetCredential, string connectionType, 
             Credential? requesterCredential = null, bool requiredApproval = true, 
            bool alertKairos = false, Action<SocialRequestResponse> callback = null, string trackingSource = "")
        {
            //process geolocation
            if (connectionType.Equals("nearby", StringComparison.InvariantCultureIgnoreCase))
            {
                // For "nearby", compared ignoring case, the device position is read into Cred
                // first. The requester then becomes the player's own credential, replacing any
                // requesterCredential the caller passed.
                var credential = await GetGeolocation();
                requesterCredential = credential;
            }

            var responseObject = new SocialRequestResponse();

            if (requesterCredential == null)
            {
                // A null requester falls back to Cred, whose implicit conversion gives the
                // player's FedId. From here on requesterCredential always has a value, so .Value
                // below cannot throw.
                requesterCredential = Cred;
            }

            var requestObject = new SocialRequestObject
            {
                request_owner_type = requesterCredential.Value.CredentialType,
                request_owner_user_id = requesterCredential.Value.Username,
                receiver_type = targetCredential.CredentialType,
                receiver_user_id = targetCredential.Username,
                connection_type = connectionType,
            };

            if (!requiredApproval)
            {
                // Only requiredApproval false adds extra data, the required-approval key set to
                // "0"; when approval is required, extra_data is left unset.
                requestObject.extra_data = GameStats.ForceGenerateDictionary(GameStats.EXTRADATA_KEY_REQUIRED_APPROVAL, "0");
            }

            // A null or empty trackingSource is tracked as FriendSource.Other.
            var sourceData = string.IsNullOrEmpty(trackingSource) ? Game.Tracking.FriendSource.Other.ToString() : trackingSource;
            var argFriendRequestSent = new GameSocialComponent.FriendInteractionEventArgs
            {
                Action = Game.Tracking.FriendAction.RequestSent,
                Cred = targetCredential,
            };
            // Sending takes two steps: InviteSendingStart returns a request id in entity 0, and
            // CheckInviteSendingResult on that id decides the outcome. Example: start OK then
            // check BAD_REQUEST shows the already-friends body, while start BAD_REQUEST skips the
            // check and falls to the outer case.
            var response = await SocialService.ConnectionOf(Session).InviteSendingStart(ct, requestObject);
            switch (response.status)
            {
                case http_code.OK:
                    var inviteResult = await SocialService.ConnectionOf(Session).CheckInviteSendingResult(ct, response.GetResponseEntity(0).request_id);
                    switch (inviteResult.status)
                    {
                        case http_code.OK:
                            responseObject.Request = inviteResult.GetResponseEntity(0);
                            // Only this path, with both steps OK, records the tracking event and
                            // raises FriendInteraction. Every other path only sets display text
                            // and leaves Request null, except the taken-nickname case further
                            // down.
                            GameStats.TrackFriendActionEvent(targetCredential, Game.Tracking.FriendAction.RequestSent, sourceData, true);

                            if (FriendInteraction != null)
                            {
                                FriendInteraction(this, argFriendRequestSent);
                            }

                            break;
                        case http_code.BAD_REQUEST:
                            responseObject.DisplayTitleText = string.Empty;
                            responseObject.DisplayTitleColorHex = "#FF0000FF";
                            responseObject.DisplayBodyText = "UI/Friends/friendsAlreadyHaveBodyText";
                            break;
                        case http_code.SERVICE_UNAVAILABLE:
                            // Under SERVICE_UNAVAILABLE the error code is read from the
                            // CheckInviteSendingResult response, as is the status.
                            switch (inviteResult.GetResponseEntity(0).error_code)
                            {
                                case "ERR_USER_MAX_REQUEST_REACHED":
                                    responseObject.DisplayTitleText = string.Empty;
                                    responseObject.DisplayTitleColorHex = "#FF0000FF";
                                    responseObject.DisplayBodyText = "UI/Friends/friendsPendingList";
                                    break;
                                case "ERR_USER_MAX_FRIEND_LIMIT_REACHED":
                                    responseObject.DisplayTitleText = string.Empty;
                                    responseObject.DisplayTitleColorHex = "#FF0000FF";
                                    responseObject.DisplayBodyText = "UI/Friends/friendsListFull";
                                    break;
                                default:
                                    responseObject.DisplayTitleText = string.Empty;
                                    responseObject.DisplayTitleColorHex = "#FF0000FF";
                                    responseObject.DisplayBodyText = "UI/Friends/connectionFailed_body";
                                    break;
                            }
                            break;
                        case http_code.INTERNAL_SERVER_ERROR:
                            // The two named sub-statuses and the default all show the same
                            // connection-failed body; the cases differ only by name.
                            switch (inviteResult.GetResponseEntity(0).sub_status)
                            {
                                case "confirming":
                                    responseObject.DisplayTitleText = string.Empty;
                                    responseObject.DisplayTitleColorHex = "#FF0000FF";
                                    responseObject.DisplayBodyText = "UI/Friends/connectionFailed_body";
                                    break;
                                case "waiting_for_result":
                                    responseObject.DisplayTitleText = string.Empty;
                                    responseObject.DisplayTitleColorHex = "#FF0000FF";
                                    responseObject.DisplayBodyText = "UI/Friends/connectionFailed_body";
                                    break;
                                default:
                                    responseObject.DisplayTitleText = string.Empty;
                                    responseObject.DisplayTitleColorHex = "#FF0000FF";
                                    responseObject.DisplayBodyText = "UI/Friends/connectionFailed_body";
                                    break;
                            }
                            break;
                        default:
                            responseObject.DisplayTitleText = string.Empty;
                            responseObject.DisplayTitleColorHex = "#FF0000FF";
                            responseObject.DisplayBodyText = "UI/JourneyMap/Fed/fedRequestFailed";
                            break;
                    }
                    break;

                case http_code.CONFLICT:

                    // These comparisons are ordinal and case-sensitive, unlike the "nearby" test
                    // above. A taken nickname sets Request to an empty object, so a caller that
                    // tests Request for null sees this failure as non-null. A null error_code
                    // throws and reaches the callback as a Failure through TryCall.
                    if (response.GetResponseEntity(0).error_code.Equals("ERR_NICKNAME_ALREADY_EXIST") && connectionType.Equals("nickname"))
                    {
                        responseObject.Request = new SocialRequestObject();
                        responseObject.DisplayTitleText = string.Empty;
                        responseObject.DisplayTitleColorHex = "#FFFF00FF";
                        responseObject.DisplayBodyText = "UI/Friends/inviteErrorBodyAliasTaken";
                    }
                    else
                    {
                        responseObject.DisplayTitleText = string.Empty;
                        responseObject.DisplayTitleColorHex = "#FFFF00FF";
                        responseObject.DisplayBodyText = "UI/Friends/friendsPendingList";
                    }
                    break;

                case http_code.BAD_REQUEST:
                    // Same nickname check as under CONFLICT. Any other bad request shows the
                    // broken-connection body instead of the pending-list one.
                    if (response.GetResponseEntity(0).error_code.Equals("ERR_NICKNAME_ALREADY_EXIST") && connectionType.Equals("nickname")) {
                            responseObject.Request = new SocialRequestObject();
                            responseObject.DisplayTitleText = string.Empty;
                            responseObject.DisplayTitleColorHex = "#FFFF00FF";
                            responseObject.DisplayBodyText = "UI/Friends/inviteErrorBodyAliasTaken";
                    } else {
                            responseObject.DisplayTitleText = string.Empty;
                            responseObject.DisplayTitleColorHex = "#FF0000FF";
                            responseObject.DisplayBodyText = "UI/Dialogs/InternetBrokenContent/string_2";
                    }
                    break;

                default:
                    responseObject.DisplayTitleText = string.Empty;
                    responseObject.DisplayTitleColorHex = "#FF0000FF";
                    responseObject.DisplayBodyText = "UI/Friends/connectionFailed_body";
                    break;
            }

            // AddFriend passes null here because TryCall already delivers the returned response;
            // passing a callback here as well would answer twice.
            if (callback != null)
            {
                callback(responseObject);
            }
            return responseObject;
        }

        public void DeleteFriend(Credential targetCredential, string connectionType = "friend", Credential? requesterCredential = null, bool requiredApproval = true, bool alertKairos = false, Action<SocialRequestResponse> callback = null)
        {
            var ct = SetupCall();
            // As in AddFriend, the inner callback is null and TryCall delivers the result, but no
            // blocking check runs before the delete.
            TryCall(CallDeleteFriendAsync(ct, targetCredential, connectionType, requesterCredential, requiredApproval, alertKairos, null), callback);
        }

        async Task<SocialRequestResponse> CallDeleteFriendAsync(CancellationToken ct, Credential targetCredential, string connectionType, 
             Credential? requesterCredential = null, bool requiredApproval = true, 
            bool alertKairos = false, Action<SocialRequestResponse> callback = null)
        {



            //process geolocation

            if (connectionType.Equals("nearby", StringComparison.InvariantCultureIgnoreCase))
            {
                // The same "nearby" handling as in CallAddFriendAsync: the device position goes
                // into Cred and the requester becomes the player.
                var credential = await GetGeolocation();
                requesterCredential = credential;
            }

            var responseObject = new SocialRequestResponse();

            if (requesterCredential == null)
            {
                requesterCredential = Cred;
            }

            var requestObject = new SocialRequestObject
            {
                request_owner_type = requesterCredential.Value.CredentialType,
                request_owner_user_id = requesterCredential.Value.Username,
                receiver_type = targetCredential.CredentialType,
                receiver_user_id = targetCredential.Username,
                connection_type = connectionType,                
            };

            if (!requiredApproval)
            {
                requestObject.extra_data = GameStats.ForceGenerateDictionary(GameStats.EXTRADATA_KEY_REQUIRED_APPROVAL, "0");
            }
            var extraData = new Dictionary<string, string>();
            // DisplayName is added only when both the profile instance and its social name exist;
            // the dictionary is then assigned as extra_data.
            if (PlayerProfileComponent.Instance != null && PlayerProfileComponent.Instance.SocialPlayerName != null)
            {
                extraData.Add("DisplayName", PlayerProfileComponent.Instance.SocialPlayerName);
                requestObject.extra_data = extraData;
            }

            var argFriendRequestEnd = new GameSocialComponent.FriendInteractionEventArgs
            {
                Action = Game.Tracking.FriendAction.RequestEnd,
                Cred = targetCredential,
            };
            // Deletion is a single call, so the outcome rests on its status alone. Tracking
            // records the source "fed" and not a caller-given one.
            var response = await SocialService.ConnectionOf(Session).DeleteConnection(ct, requestObject);
            switch (response.status)
            {
                case http_code.OK:

                    responseObject.Request = response.GetResponseEntity(0);
                    GameStats.TrackFriendActionEvent(targetCredential, Game.Tracking.FriendAction.RequestEnd, "fed", true);
                    if (FriendInteraction != null)
                    {
                        FriendInteraction(this, argFriendRequestEnd);
                    }

                    break;

                default:

                    // Any non-OK status shows the connection-failed body and leaves Request null.
                    responseObject.DisplayTitleText = string.Empty;
                    responseObject.DisplayTitleColorHex = "#00ff00ff";
                    responseObject.DisplayBodyText = "UI/Friends/connectionFailed_body";

                    break;
            }

            if (callback != null)
            {
                callback(responseObject);
            }

            return responseObject;
        }

        string FriendsMatcherIncludeFields
        {
            get
            {
                return "extra_data&rank";
            }
        }
        #endregion

        #region Implementation - Request

        static bool forceAddFriend;

        [Debug("Friend")]
        public static bool ForceAddFriend
        {
            set
            {
                forceAddFriend = value;
            }
        }
        public void UndoRejectedRequest(string requestId, Action<SocialRequestResponse> callback = null)
        {
            var ct = SetupCall();
            TryCall(UndoRejectedRequestAsync(ct, requestId), callback);
        }

        async Task<SocialRequestResponse> UndoRejectedRequestAsync(CancellationToken ct, string requestId)
        {
            var responseObject = new SocialRequestResponse();
            // Request is set only on OK. Other statuses return an empty response with no display
            // text, so callers tell success by a non-null Request.
            var response = await SocialService.ConnectionOf(Session).ProcessRejectedRequest(ct, requestId);
            if (response.status == http_code.OK)
            {
                responseObject.Request = response.GetResponseEntity(0);
            }
            return responseObject;
        }
        public void MakeChoiceOnPendingRequest(SocialApi.RequestOperation op, string requestId, Action<SocialRequestResponse> callback = null)
        {
            var ct = SetupCall();
            // This runs outside TryCall: the async method invokes the callback itself, and
            // WrapErrors only logs an exception, so the callback never runs when the call throws.
            // Storing the task replaces any handle held before.
            currentAsyncHandle = CallMakeChoiceOnPendingRequestAsync(ct, op, requestId, callback).WrapErrors();
        }

        public void UpdateLocation(double longitude, double latitude, Action<UpdateLocationResponse> callback)
        {
            // The null inner callback leaves delivery to TryCall, so the callback runs once per
            // call, including for a call skipped while another update is in flight.
            TryCall(CallUpdateLocationAsync(SetupCall(), longitude, latitude, null), callback);
        }
        bool IsRefreshing;
        async Task<UpdateLocationResponse> CallUpdateLocationAsync(CancellationToken ct, double longitude, double latitude, Action<UpdateLocationResponse> callback)
        {
            var responseObject = new UpdateLocationResponse { };
            // A second call made while an update is in flight is not sent to the server. Its
            // callback gets a response whose status was never set. The flag is cleared once the
            // server call ends, whether it completes or fails.
            if (IsRefreshing)
            {
                if (callback != null)
                {
                    callback(responseObject);
                }
                return responseObject;
            }

            // Set before the first await, so a second call made right after this one already sees
            // it.
            IsRefreshing = true;
            try
            {

            var response = await SocialService.ConnectionOf(Session).UpdateGeolocation(ct, longitude, latitude);
            // Example: OK maps to OK, BAD_REQUEST to INVALID_LOCATION, and any other status, such
            // as SERVICE_UNAVAILABLE, to NETWORKERROR.
            switch (response.status)
            {
                case http_code.OK:
                    responseObject.status = UpdateLocationStatus.OK;
                    break;
                case http_code.BAD_REQUEST:
                    responseObject.status = UpdateLocationStatus.INVALID_LOCATION;
                    break;
                default:

                    responseObject.status = UpdateLocationStatus.NETWORKERROR;
                    break;
            }
            }
            finally
            {
                IsRefreshing = false;
            }

            if (callback != null)
            {
                callback(responseObject);
            }

            return responseObject;

        }

        async Task<SocialRequestResponse> CallMakeChoiceOnPendingRequestAsync(CancellationToken ct, SocialApi.RequestOperation op, string requestId, Action<SocialRequestResponse> callback = null)
        {
            var responseObject = new SocialRequestResponse();

            // Both branches send op.ToString() and treat the answer the same way. The switch only
            // separates the enum member named "confirm" from every other operation, and success
            // leaves the response with no display text.
            switch (op.ToString())
            {
                case "confirm":
                    var response = await SocialService.ConnectionOf(Session).ConfirmOrRejectSocialRequest(ct, op.ToString(), requestId);
                    switch (response.status)
                    {
                        case http_code.OK:
                            break;
                        default:
                            responseObject.DisplayTitleText = string.Empty;
                            responseObject.DisplayTitleColorHex = "#FF0000FF";
                            responseObject.DisplayBodyText = "UI/Friends/connectionFailed_body";
                            break;
                    }
                    break;
                default:
                    var rejectResponse = await SocialService.ConnectionOf(Session).ConfirmOrRejectSocialRequest(ct, op.ToString(), requestId);
                    switch (rejectResponse.status)
                    {
                        case http_code.OK:
                            break;
                        default:
                            responseObject.DisplayTitleText = string.Empty;
                            responseObject.DisplayTitleColorHex = "#FF0000FF";
                            responseObject.DisplayBodyText = "UI/Friends/connectionFailed_body";
                            break;
                    }
                    break;

            }

            if (callback != null)
            {
                callback(responseObject);
            }
            
            return responseObject;
        }
        #endregion // Request

        #region Suggestion Friends

        public void GetFriendByGeolocation(int nearMeDistance, int limit, Action<SuggestedNearMeFriendResponse> callback = null)
        {
            Log.Assert(World.Context.IsOnExecutingThread, "Social calls are made on the world's thread");
            var ct = SetupCall();
            // The distance passed on is nearMeDistance scaled by the qualifier in
            // CallGetFriendByGeolocationAsync, and limit caps the profiles returned.
            TryCall(CallGetFriendByGeolocationAsync(ct, nearMeDistance, limit), callback);
        }


        #region Implementation - Suggestion List

        /// <summary>
        /// Default limit for GetFriendByMatcherAsync, used by the alias search. The name search
        /// asks for 20, suggestions for 3, the recruitment lookup for 1, and the nearby search for
        /// the caller's limit.
        /// </summary>
        const int MAXIMUM_NUMBER_OF_SUGGESTED_FRIENDS = 100;

        public void GetFriendByName(string name, Action<SuggestedFriendListResponse> callback = null)
        {
            Log.Assert(World.Context.IsOnExecutingThread, "Social calls are made on the world's thread");
            var ct = SetupCall();
            // The explicit null selects the overload that wraps the list in a
            // SuggestedFriendListResponse. The two-argument overload returns a bare list, which
            // TryCall's response constraint would not accept.
            TryCall(GetFriendByNameAsync(ct, name, null), callback);
        }

        public void GetFriendByAlias(string alias, Action<SuggestedFriendListResponse> callback = null)
        {
            Log.Assert(World.Context.IsOnExecutingThread, "Social calls are made on the world's thread");
            var ct = SetupCall();
            TryCall(GetFriendByAliasAsync(ct, alias, null), callback);
        }

        public void GetSuggestedFriends(Action<SuggestedFriendListResponse> callback = null)
        {
            var ct = SetupCall();
            // As with the name search, the null picks the overload that builds the response;
            // GetSuggestedFriendsAsync(ct) alone returns only the list.
            TryCall(GetSuggestedFriendsAsync(ct, null), callback);
        }

        async Task<List<ExtraSocialData>> GetFriendByNameAsync(CancellationToken ct, string name)
        {
            // Example: name "a.b" is escaped to a\.b and wrapped as .*a\.b.*, then JSON-quoted in
            // single quotes, so regex and quote characters in the name match literally anywhere in
            // the field. A null name becomes empty, which leaves only .*.*.
            var matcher = @"{
                'name' : { '$regex' : " + JsonConvert.ToString(".*" + Regex.Escape(name ?? string.Empty) + ".*", '\'') + @" }
                }";

            var profile_override = new Dictionary<string, string>() {
                    { "usingMongoRegEx", "false" }
                };

            var socialData = await GetFriendByMatcherAsync(ct, matcher, 20, profile_override);
            return socialData;
        }

        async Task<List<ExtraSocialData>> GetFriendByAliasAsync(CancellationToken ct, string alias)
        {
            // The alias is escaped and quoted the same way as the name, but is anchored with "^"
            // and has only a trailing ".*". A null alias is treated as empty.
            var matcher = @"{
                'alias' : { '$regex' : " + JsonConvert.ToString("^" + Regex.Escape(alias ?? string.Empty) + ".*", '\'') + @" }
                }";

            var socialData = await GetFriendByMatcherAsync(ct, matcher);
            return socialData;
        }

        async Task<List<ExtraSocialData>> GetFriendByGeolocationAsync(CancellationToken ct, int distance, int limit)
        {
            // Coordinates go in longitude, latitude order, as GeoJSON points require, and are read
            // from Cred as last set by GetGeolocation. InvariantCulture keeps a dot as the decimal
            // separator whatever the device locale.
            var matcher = @"{
                'device_geo_location' : {
                    '$geoNear' : {
                        '$geometry' : { 'type': 'Point', 'coordinates' : [ " + Convert.ToString(Cred.longitude, CultureInfo.InvariantCulture) + "," + Convert.ToString(Cred.latitude, CultureInfo.InvariantCulture) + @" ] },
                        '$maxDistance' : " + distance + @",
                        '$minDistance' : 0
                    }
                }
                }";

            var socialData = await GetFriendByMatcherAsync(ct, matcher, limit);
            return socialData;
        }

        async Task<SuggestedNearMeFriendResponse> CallGetFriendByGeolocationAsync(CancellationToken ct, int nearMeDistance, int limit, Action<SuggestedNearMeFriendResponse> callback = null)
        {

            // Awaited first because it writes the device position into Cred, which
            // GetFriendByGeolocationAsync reads. Without it the search would use the previous
            // coordinates, or 0,0.
            var credential = await GetGeolocation();

            var response = new SuggestedNearMeFriendResponse();

            // Evaluates to about 242816.9. Example: nearMeDistance 3 gives about 728450.6, which
            // the int cast below truncates to 728450 for $maxDistance.
            var qualifier = 27000 / (2 * System.Math.PI * 6371) * 360 * 1000;

            var result = await GetFriendByGeolocationAsync(ct, (int)(qualifier * nearMeDistance), limit);
            response.NearMeFriend = result;

            if (callback != null)
            {
                callback(response);
            }
            return response;
        }

        async Task<List<ExtraSocialData>> GetSuggestedFriendsAsync(CancellationToken ct)
        {
            // Asks for at most three profiles whose balk_factor exceeds -1; the matcher text is
            // sent as written, with unquoted keys.
            var socialData = await GetFriendByMatcherAsync(ct, "{balk_factor : { $gt: -1 }}", 3);

            return socialData;
        }

        async Task<SuggestedFriendListResponse> GetSuggestedFriendsAsync(CancellationToken ct, Action<SuggestedFriendListResponse> callback)
        {
            var response = new SuggestedFriendListResponse();
            response.SuggestedFriends = await GetSuggestedFriendsAsync(ct);

            if (callback != null)
            {
                callback(response);
            }
            return response;
        }

        #endregion

        #region Implementation - ExtraInfo

        async Task<SuggestedFriendListResponse> GetFriendByNameAsync(CancellationToken ct, string name, Action<SuggestedFriendListResponse> callback)
        {
            var response = new SuggestedFriendListResponse();
            response.SuggestedFriends = await GetFriendByNameAsync(ct, name);

            if (callback != null)
            {
                callback(response);
            }
            return response;
        }

        async Task<SuggestedFriendListResponse> GetFriendByAliasAsync(CancellationToken ct, string alias, Action<SuggestedFriendListResponse> callback)
        {
            var response = new SuggestedFriendListResponse();
            response.SuggestedFriends = await GetFriendByAliasAsync(ct, alias);

            if (callback != null)
            {
                callback(response);
            }
            return response;
        }

        public void GetExtraInfo(Action<ExtraInfoResponse> callback = null)
        {
            var ct = SetupCall();
            // This task is not passed to TryCall, so the result reaches the caller only through
            // the callback when the call completes. A thrown exception stays in the returned task,
            // which nothing here awaits.
            CallGetExtraInfoAsync(ct, callback);
        }
        async Task<UserInterfaceRequestResponse> CallGetExtraInfoAsync(CancellationToken ct, Action<ExtraInfoResponse> callback = null)
        {
            var dateTime = DateTime.UtcNow;
            var query = new System.Collections.Specialized.NameValueCollection();

            // The window is the last 48 hours in UTC. GetRequestPartnersAsync parses these bounds
            // back to filter requests by creation time.
            query.Add("start_time", GameStatsHelper.ConvertToGMTISO8601(dateTime.AddHours(-48)));
            query.Add("end_time", GameStatsHelper.ConvertToGMTISO8601(dateTime));
            query.Add("event_name", "FED_request_complete");


            // Requesters are looked up first and recipients second, one after the other; each
            // lookup runs its own accepted-request search.
            var list = await GetRequestPartnersAsync(ct, query, "request_from");
            var lists = await GetRequestPartnersAsync(ct, query, "request_to");

            string credentials = "";

            if (list != null)
            {
                foreach (var entry in list)
                {
                    // Joins ids with commas in that order. Example: requesters [a, b] and
                    // recipients [c] give "a,b,c". A partner who was both requester and recipient
                    // appears twice, and two null lists give an empty string.
                    credentials = credentials == "" ? entry : credentials += "," + entry;
                }

            }
            if (lists != null)
            {
                foreach (var entry in lists)
                {
                    credentials = credentials == "" ? entry : credentials += "," + entry;
                }

            }

            var response = new ExtraInfoResponse();
            response.ExtraInfo = credentials;

            if (callback != null)
            {
                callback(response);
            }

            return response;
        }

        #endregion


        #region Gift And Notification

        public void SendGift(Credential targetCredential, Action<SendGiftResponse> callback = null)
        {
            var ct = SetupCall();
            // The gift goes to every friend in socialData through SendToFriendsAsync. As with
            // GetExtraInfo, the result comes back only through the callback.
            CallSendGiftAsync(ct, "Here is your daily BSF-gift from a Fabrikam Friend!", callback);
        }

        public void SendNotification(Credential targetCredential, Action<SendNotificationResponse> callback = null)
        {
            var ct = SetupCall();
            // Delivered the same way as the gift, as a "notification" request to each friend, and
            // answered only through the callback.
            CallSendNotificationAsync(ct, "Hello from Fabrikam!", callback);
        }

        async Task<UserInterfaceRequestResponse> CallSendNotificationAsync(CancellationToken ct, string message, Action<SendNotificationResponse> callback = null)
        {
            bool result = await SendNotificationAsync(ct, message);

            var response = new SendNotificationResponse();
            // Error is only the starting value; both branches below overwrite it.
            response.SubStatus = FriendRequestStatus.Error;

            if (result)
            {
                response.SubStatus = FriendRequestStatus.Success;
                // These texts are localized here, unlike the key paths the friend responses above
                // carry.
                response.DisplayTitleText = World.Localization.Get("FED_Gift_Send_Success_Title");
                response.DisplayBodyText = World.Localization.Get("FED_Gift_Send_Success_Body");
            }
            else
            {
                // A false result comes from any refused send and always reads as FED_DAILY_LIMIT
                // with the failure texts.
                response.SubStatus = FriendRequestStatus.FED_DAILY_LIMIT;
                response.DisplayTitleText = World.Localization.Get("FED_Gift_Send_Fail_Title");
                response.DisplayBodyText = World.Localization.Get("FED_Gift_Send_Fail_Body");
            }

            if (callback != null)
            {
                callback(response);
            }

            return response;
        }

        #endregion

        #region Data Structure - Request

        public class SendGiftResponse : FriendRequestResponse
        {
        }

        public class SendNotificationResponse : FriendRequestResponse
        {
        }
        #endregion

        #endregion // Suggestion Friends

        #region Recruitment

        public void ValidateRecruitmentCode(string recruitmentCode, Action<ValidateRecruitmentCodeResponse> callback = null)
        {
            var ct = SetupCall();
            // Goes through TryCall, so a thrown lookup still answers, as a failed or timed-out
            // ValidateRecruitmentCodeResponse.
            TryCall(ValidateRecruitmentCodeAsync(ct, recruitmentCode), callback);
        }

        public void ConfirmRecruitment(string recruiterCredential, string recruiterName, Action<UserInterfaceRequestResponse> callback = null)
        {
            var ct = SetupCall();
            TryCall(ConfirmRecruitmentAsync(ct, recruiterCredential, recruiterName), callback);
        }

        async Task<UserInterfaceRequestResponse> ConfirmRecruitmentAsync(CancellationToken ct, string recruiterCredential, string recruiterName)
        {
            // Stored before any call, so it stays set even when the gift or the add below fails. A
            // null profile instance throws, and TryCall reports that as a Failure.
            PlayerProfileComponent.Instance.RecruiterCredential = recruiterCredential;

            // The message, built from the recruiter's name, is sent as a gift to all the player's
            // friends and not only the recruiter; its response is what the caller gets.
            var response = await CallSendGiftAsync(ct, "I'm_back_to_play_Shadow_Fight_" + recruiterName + "!_Come_join_me!");


            // The recruiter is added by its federation id with the "recruiting" connection type.
            // This result is not checked, and the caller receives the gift response instead.
            var recruitingResponse = await CallAddFriendAsync(ct, new Credential(CredentialType.fed_id, recruiterCredential), "recruiting");

            return response;

        }
        #endregion // Recruitment

        /// <summary>
        /// Raised only on the two success paths, a completed add or a completed delete.
        /// </summary>
        public event EventHandler<FriendInteractionEventArgs> FriendInteraction;

        /// <summary>
        /// Carries the action and the other player's credential. Both are set before the add and
        /// delete paths raise the event.
        /// </summary>
        public class FriendInteractionEventArgs : EventArgs
        {
            Game.Tracking.FriendAction friendAction;
            Credential credential;
            public Game.Tracking.FriendAction Action
            {
                set
                {
                    friendAction = value;
                }
            }

            public Credential Cred
            {
                set
                {
                    credential = value;
                }
            }
        }
        public class SuggestedFriendListResponse : FriendRequestResponse
        {
            List<ExtraSocialData> suggestedFriends;
            public List<ExtraSocialData> SuggestedFriends
            {
                get
                {
                    return suggestedFriends;
                }
                set
                {
                    suggestedFriends = value;
                }
            }
        }
        public class ValidateRecruitmentCodeResponse : UserInterfaceRequestResponse
        {
            public enum ERROR_CODE
            {
                /// <summary>
                /// CODE_NOT_EXIST is the zero value, so a fresh response reads as not found until
                /// ValidateRecruitmentCodeAsync sets errCode.
                /// </summary>
                CODE_NOT_EXIST,
                FAILED_SELF_CODE,
                VALIDATED,
                OTHER,
                LOW_LEVEL
            }

            /// <summary>
            /// Filled only for VALIDATED; every other outcome leaves both null.
            /// </summary>
            public string credentialRecruiter;
            public string recruiterName;
            public ERROR_CODE errCode;

            /// <summary>
            /// The answer as the screens read its result (data.result).
            /// </summary>
            public ValidateRecruitmentCodeResponse data { get { return this; } }
        }
        public class SuggestedNearMeFriendResponse : FriendRequestResponse
        {
            List<ExtraSocialData> nearMeFriends;
            public bool isEmpty = false;
            public List<ExtraSocialData> NearMeFriend
            {
                set
                {
                    nearMeFriends = value;
                }
            }
        }
        public class ExtraInfoResponse : FriendRequestResponse
        {
            string extraInfo;
            public string ExtraInfo
            {
                set
                {
                    extraInfo = value;
                }
            }
        }

        public class UpdateLocationResponse : UserInterfaceRequestResponse
        {
            public UpdateLocationStatus status;
        }

  
        public class ProfileInfoResponse : UserInterfaceRequestResponse
        {
            ExtraSocialData profileInfo;
            public ExtraSocialData ProfileInfo
            {
                set
                {
                    profileInfo = value;
                }
            }
        }

        /// <summary>
        /// How the social service took the player's position.
        /// </summary>
        public enum UpdateLocationStatus
        {
            /// <summary>
            /// OK is the zero value, so an UpdateLocationResponse whose status was never set, such
            /// as one skipped while another update is in flight, reads as OK.
            /// </summary>
            OK,
            INVALID_LOCATION,
            NETWORKERROR
        }

        /// <summary>
        /// The social call started last that answers through its own callback.
        /// </summary>
        Task currentAsyncHandle;

        /// <summary>
        /// Sends a social request of that type carrying the message to each friend of the
        /// player's social list; true when the service took every one of them.
        /// </summary>
        async Task<bool> SendToFriendsAsync(CancellationToken ct, string type, string message)
        {
            // Starts true, so an empty or null friend list counts as all sent.
            bool allSent = true;
            // The cast lets ?? fall back to an empty sequence when SocialData was set to null.
            foreach (SocialDataObject friend in (IEnumerable<SocialDataObject>)socialData ?? Enumerable.Empty<SocialDataObject>())
            {
                // Only Friend-type entries with a federation id get a message; the others are
                // skipped without affecting the result.
                if (friend.Type != SocialConnectionType.Friend || string.IsNullOrEmpty(friend.FedId))
                    continue;
                var requestObject = new SocialRequestObject
                {
                    request_owner_type = FedId.CredentialType,
                    request_owner_user_id = FedId.Username,
                    receiver_type = CredentialType.fed_id,
                    receiver_user_id = friend.FedId,
                    connection_type = type,
                    extra_data = new Dictionary<string, string> { { "message", message } },
                };
                // Sends go one at a time, and a refusal does not stop the loop. Example: with
                // three friends where the second answers CONFLICT, all three are tried and the
                // result is false.
                var response = await SocialService.ConnectionOf(Session).InviteSendingStart(ct, requestObject);
                allSent &= response.status == http_code.OK;
            }
            return allSent;
        }

        /// <summary>
        /// Sends the gift message to the player's friends; the response tells whether all of them
        /// got it, and goes to the callback too.
        /// </summary>
        async Task<SendGiftResponse> CallSendGiftAsync(CancellationToken ct, string message, Action<SendGiftResponse> callback = null)
        {
            var response = new SendGiftResponse();
            // Status is set only on failure, so a full success leaves it at the response's
            // default.
            if (!await SendToFriendsAsync(ct, "gift", message))
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }
            callback?.Invoke(response);
            return response;
        }

        /// <summary>
        /// Sends the notification message to the player's friends; false when the service refused
        /// one of them.
        /// </summary>
        Task<bool> SendNotificationAsync(CancellationToken ct, string message)
        {
            return SendToFriendsAsync(ct, "notification", message);
        }

        /// <summary>
        /// Finds the recruiter whose game profile carries that recruitment code: not found, the
        /// player's own code, a recruiter below the recruiting level, or validated with the
        /// recruiter's credential and name.
        /// </summary>
        async Task<ValidateRecruitmentCodeResponse> ValidateRecruitmentCodeAsync(CancellationToken ct, string recruitmentCode)
        {
            var response = new ValidateRecruitmentCodeResponse();
            // Example: code AB'1 becomes { 'recruitment_code' : 'AB\'1' }, so the quote cannot end
            // the string early. A null code searches for an empty one.
            var matcher = "{ 'recruitment_code' : " + JsonConvert.ToString(recruitmentCode ?? string.Empty, '\'') + " }";
            // With limit 1 and FirstOrDefault, only the first matching profile is checked, and an
            // empty result gives null.
            var recruiter = (await GetFriendByMatcherAsync(ct, matcher, 1)).FirstOrDefault();
            if (recruiter == null)
            {
                response.errCode = ValidateRecruitmentCodeResponse.ERROR_CODE.CODE_NOT_EXIST;
            }
            else if (recruiter.Credential == FedId.Username || recruiter.Credential == FedId.ToString())
            {
                response.errCode = ValidateRecruitmentCodeResponse.ERROR_CODE.FAILED_SELF_CODE;
            }
            else if (recruiter.Level < SocialDataObject.RECRUITER_FRIEND_CODE_MIN_LVL)
            {
                response.errCode = ValidateRecruitmentCodeResponse.ERROR_CODE.LOW_LEVEL;
            }
            else
            {
                response.errCode = ValidateRecruitmentCodeResponse.ERROR_CODE.VALIDATED;
                response.credentialRecruiter = recruiter.Credential;
                response.recruiterName = recruiter.Name;
            }
            // Every outcome but VALIDATED, including LOW_LEVEL, marks the response as a Failure.
            if (response.errCode != ValidateRecruitmentCodeResponse.ERROR_CODE.VALIDATED)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }
            return response;
        }

        /// <summary>
        /// The running world's social component of the user of that session; false when there is
        /// none.
        /// </summary>
        public static bool GetSocialComponent(out GameSocialComponent component, Session session)
        {
            // The ?. gives null when there is no application instance, and the method then returns
            // false instead of throwing.
            var world = GameApplication.Instance?.World;
            // Takes the first component whose Session equals the given one; if several match, the
            // rest are ignored.
            component = world == null ? null : world.Root.GetComponentsInChildren<GameSocialComponent>(true).FirstOrDefault(c => c.Session == session);
            return component != null;
        }

        /// <summary>
        /// Sends a social request of that type (e.g. "clan_reject", "clan_kicked") to the player
        /// of that federation id: the sender's text, the message and the extra data go in its
        /// extra data. The request is not awaited; a failure is logged.
        /// </summary>
        public void SendSocialRequest(string type, string sender, string message, string receiverId, ExtraSocialData extraData = null)
        {
            var requestObject = new SocialRequestObject
            {
                request_owner_type = FedId.CredentialType,
                request_owner_user_id = FedId.Username,
                receiver_type = CredentialType.fed_id,
                receiver_user_id = receiverId,
                connection_type = type,
                extra_data = new Dictionary<string, string>
                {
                    { "sender", sender },
                    { "message", message },
                    { "extra", extraData == null ? null : JsonConvert.SerializeObject(extraData) },
                },
            };
            // Not awaited: WrapErrors logs a failure, and this handle replaces any earlier one in
            // currentAsyncHandle.
            currentAsyncHandle = SocialService.ConnectionOf(Session).InviteSendingStart(SetupCall(), requestObject).WrapErrors();
        }

        /// <summary>
        /// The player's credential with the device position last read by GetGeolocation; it
        /// stands for the player as a requester.
        /// </summary>
        public class PlayerGeoCredential
        {
            public Credential Credential;
            public double longitude;
            public double latitude;

            /// <summary>
            /// A null instance converts to a null Credential?, any other to its Credential.
            /// CallAddFriendAsync and CallDeleteFriendAsync rely on this when they assign Cred or
            /// GetGeolocation's result.
            /// </summary>
            public static implicit operator Credential?(PlayerGeoCredential cred)
            {
                return cred == null ? (Credential?)null : cred.Credential;
            }
        }

        /// <summary>
        /// One shared instance: its coordinates stay 0,0 until GetGeolocation first runs, and each
        /// later run overwrites them.
        /// </summary>
        PlayerGeoCredential cred = new PlayerGeoCredential();

        PlayerGeoCredential Cred
        {
            get
            {
                // FedId is copied in on every read, so the credential follows the current
                // federation id while the coordinates keep their last values.
                cred.Credential = FedId;
                return cred;
            }
        }

        /// <summary>
        /// Reads the device's position into Cred and answers the player's credential.
        /// </summary>
        Task<Credential?> GetGeolocation()
        {
            PlayerGeoCredential current = Cred;
            current.latitude = PlatformInfo.UserLocationLatitude;
            current.longitude = PlatformInfo.UserLocationLongitude;
            // Completes synchronously; the Task only lets the async callers await it like a
            // service call.
            return Task.FromResult<Credential?>(current);
        }

        /// <summary>
        /// The federation ids of the players of the requests the player completed within the
        /// query's window (start_time..end_time): their requesters ("request_from") or their
        /// recipients ("request_to"); null when the social service does not answer.
        /// </summary>
        async Task<List<string>> GetRequestPartnersAsync(CancellationToken ct, System.Collections.Specialized.NameValueCollection query, string field)
        {
            // RoundtripKind keeps the kind that the ISO-8601 text carries. A missing start_time or
            // end_time makes Parse throw.
            DateTime start = DateTime.Parse(query["start_time"], null, System.Globalization.DateTimeStyles.RoundtripKind);
            DateTime end = DateTime.Parse(query["end_time"], null, System.Globalization.DateTimeStyles.RoundtripKind);
            // At most 100 accepted requests are fetched and the window is applied here on the
            // client, so accepted requests beyond those 100 are never considered.
            var response = await SocialService.RequestOf(Session).SearchProcessedInvite(ct, status: "accepted", limit: 100);
            if (response.status != http_code.OK || response.GetResponseEntity(0).request_list == null)
                return null;
            return response.GetResponseEntity(0).request_list
                .Where(request => request.Creation >= start && request.Creation <= end)
                .Select(request => (field == "request_from" ? request.Requester : request.Recipient)?.FedId)
                .Where(fedId => fedId != null)
                .ToList();
        }

        /// <summary>
        /// The players whose game profile matches the matcher (at most limit of them), as social
        /// suggestions.
        /// </summary>
        async Task<List<ExtraSocialData>> GetFriendByMatcherAsync(CancellationToken ct, string matcher, int limit = MAXIMUM_NUMBER_OF_SUGGESTED_FRIENDS, Dictionary<string, string> profile_override = null)
        {
            // The limit and profile override go straight to SearchProfilesAsync, and each profile
            // returned is converted to ExtraSocialData in order.
            var profiles = await Session.GetService<SocialProfileService>().SearchProfilesAsync(matcher, limit, profile_override, ct);
            return profiles.Select(profile => profile.ToObject<ExtraSocialData>()).ToList();
        }
    }

    /// <summary>
    /// A social call whose failure is only logged: its task ends when the call ends, whatever
    /// its outcome.
    /// </summary>
    static class SocialTaskExtensions
    {
        public static async Task WrapErrors<T>(this Task<T> task)
        {
            try
            {
                // Catches every exception, cancellation included, so the returned task always
                // completes successfully. Only the message is logged, under the "Social" category.
                await task;
            }
            catch (Exception e)
            {
                Ixtarex.Log.Error("Social call failed: " + e.Message, "Social");
            }
        }
    }
}
