using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System;
using Ixtarex.Engine;
using Ixtarex.Templates;
#if USE_MORPHEME_DYNAMIC_EVENTS
using Ixtarex.Engine.Morpheme;
#endif
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine.UI.Diagnostics;
using Math = System.Math;

namespace Game
{
    using ConstantsSimple = ConfigurationModifiers;

    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider
    {

        public event AdDoubleRewardDelegate AdDoubleRewardReceived;

        #region specific components orders
        /// <summary>
        /// The code the store gave with a redeemed Google promotion.
        /// </summary>
        private class GoogleRedeemCodeResult
        {
            public string Code { get; private set; }

            public GoogleRedeemCodeResult(string code)
            {
                Code = code;
            }
        }

        /// <summary>
        /// Claims the code of a Google redeem as the player's coupon (the assets' coupon claim); a code already claimed is only logged.
        /// </summary>
        private async System.Threading.Tasks.Task AssignCodeForGoogleAchievementResult(GoogleRedeemCodeResult result)
        {
            AssetsComponent assets = GameObject.GetComponent<AssetsComponent>();
            if (assets == null || string.IsNullOrEmpty(result.Code))
                return;

            try
            {
                AssetsComponent.CouponResult claim = await assets.ClaimCouponAsync(result.Code);
                if (claim.Error != AssetsComponent.CouponError.NoError)
                    Log.Warning(string.Format("[PP CALLBACK] Google redeem code not claimed: {0}", claim.Error));
            }
            catch (CouponAlreadyClaimedException e)
            {
                Log.Info(e.Message);
            }
        }

        /// <summary>
        /// Raised with the text the profile shows in the user interface's message box (a relay the user interface subscribes to).
        /// </summary>
        public static event Action<string> MessageBoxUpdated;

        /// <summary>
        /// Raised when the profile closes the user interface's message box.
        /// </summary>
        public static event Action MessageBoxRemoved;

        /// <summary>
        /// Shows the text in the user interface's message box.
        /// </summary>
        private void UpdateMessageBox(string text)
        {
            Action<string> handler = MessageBoxUpdated;
            if (handler != null)
                handler(text);
        }

        /// <summary>
        /// Closes the user interface's message box.
        /// </summary>
        private void RemoveMessageBox()
        {
            Action handler = MessageBoxRemoved;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// The string resource of that id, in the player's language.
        /// </summary>
        private string GetStrRes(int resourceId)
        {
            return World.Localization.Get(resourceId.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Hands a user interface task back to the user interface, which runs it.
        /// </summary>
        private void InvokeRedirect(UITask task)
        {
            task.Redirect();
        }

        private async void IapStore_GoogleRedeemCodeClaimed(object sender, IapStoreComponent.GoogleRedeemCodeArgs e)
        {
            await AssignCodeForGoogleAchievementResult(new GoogleRedeemCodeResult(e.Result));
        }

        private async void IapStore_PurchaseCompleted(object sender, IapStoreComponent.PurchaseCompletedArgs e)
        {
            if (!BelongsToLocalPlayer)
                return;

            IapStoreComponent.PurchaseCompletedArgs result = e;
            if (result == null || LastTrackingTransactionID == null)
                return;

            var deltaDNASDK = Ixtarex.DeltaDNA.DDNA.Instance != null ? new Ixtarex.DeltaDNA.DDNASDKDecorator() : null;
            if (deltaDNASDK == null)
                return;

            deltaDNASDK.SendGameTransaction(LastTrackingTransactionID);
            LastTrackingTransactionID = null;


#if UNITY_EDITOR
            if (result.ShopId != StoreKeyToShopId(result.PrivateShopId)
                && result.IapRewardData != null)
            {
                for (var i = 0; i < result.IapRewardData.Items.Count; i++)
                {
                    // there is a bug where sometimes iap rewards are pushed 2 times
                    // so if there are duplicates, log a warning
                    for (var j = 0; j < i; j++)
                    {
                        if (result.IapRewardData.Items[i].Itemid == result.IapRewardData.Items[j].Itemid)
                        {
                            Log.Warning("Multiple store items are being pushed!");
                            break;
                        }
                    }
                }
            }
#endif

            UITask task = (UITask) e.Request.Tag;
            if (task != null)
            {
                task.ExecutionFunction = () =>
                {
                    UpdateMessageBox(GetStrRes(StringResourcesHashes.Claiming_reward));
                    RemoveMessageBox();
                    return new UserInterfaceRequestResponse(null);
                };

                InvokeRedirect(task);
            }

#if UNITY_IOS
            for (int i = 0; i < IapSkuId.Length; i++)
            {
                if (result.IapSku == IapSkuId[i])
                    await AssignCodeForIosAchievementResult(new IosAchievementResult(IapSkuId[i], 1));
            }
#endif
        }
        #endregion

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true)]
        private void NotifyItemPurchasedInInbox()
        {
            OnInboxRefreshed();
        }

        #region ICrmStandardDataProvider members

        /// <summary>
        /// The access token of the CRM standard data last received (null before any).
        /// </summary>
        string ICrmStandardDataProvider.AccessToken
        {
            get { return CrmStandardData != null ? CrmStandardData.AccessToken : null; }
        }

        event EventHandler<CrmStandardData> ICrmStandardDataProvider.CrmStandardDataRefreshed
        {
            add { CrmStandardDataReloaded += value; }
            remove { CrmStandardDataReloaded -= value; }
        }

        /// <summary>
        /// The player's standard data received from the CRM: kept as CrmStandardData and told to its
        /// users (CrmStandardDataReloaded).
        /// </summary>
        private void Crm_CrmStandardDataReceived(object sender, CrmStandardData data)
        {
            CrmStandardData = data;
            CrmStandardDataReloaded?.Invoke(this, data);
        }

        /// <summary>
        /// Raised when the CRM inbox, or the CRM social data, has been refreshed.
        /// </summary>
        public event Action OnCrmInboxRefreshed;
        public event Action OnCrmSocialRefreshed;

        public void OnCrmRefreshed()
        {
            tryInitCrmInbox();
            tryInitCrmSocial();
        }

        #region Inbox
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true)]
        private void OnInboxRefreshed()
        {
            if (crmInboxInitialized)
            {
                updateCrmInboxUnreadCount();
                if (OnCrmInboxRefreshed != null)
                    OnCrmInboxRefreshed();

                initCrmInbox();
            }
        }

        #endregion

        #region Social

        public void OnSocialRefreshed()
        {
            if (crmSocialInitialized && OnCrmSocialRefreshed != null)
                OnCrmSocialRefreshed();
        }

        #endregion

        /// <summary>
        /// Number of the inbox messages not read yet, counted when the CRM inbox is refreshed.
        /// </summary>
        public int CrmInboxUnreadCount { get; private set; }

        private DateTime crmLastRefreshTime;
        private DateTime inviteMessageLastUpdated;

        /// <summary>
        /// When the CRM inbox, and the CRM social data (the invite messages), were last refreshed
        /// (UTC; default before the first refresh).
        /// </summary>
        public DateTime GetCRMLastRefreshTime()
        {
            return crmLastRefreshTime;
        }

        public DateTime GetInviteMessageLastUpdated()
        {
            return inviteMessageLastUpdated;
        }

        /// <summary>
        /// Initializes the CRM inbox once the CRM standard data is there.
        /// </summary>
        private void tryInitCrmInbox()
        {
            if (!crmInboxInitialized && CrmStandardData != null)
                initCrmInbox();
        }

        /// <summary>
        /// Initializes the CRM social data once the CRM standard data is there, and tells its listeners.
        /// </summary>
        private void tryInitCrmSocial()
        {
            if (crmSocialInitialized || CrmStandardData == null)
                return;
            crmSocialInitialized = true;
            inviteMessageLastUpdated = DateTime.UtcNow;
            OnSocialRefreshed();
            if (SocialRefreshed != null)
                SocialRefreshed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Marks the CRM inbox initialized, counts its unread messages and tells the inbox's listeners.
        /// </summary>
        private void initCrmInbox()
        {
            crmInboxInitialized = true;
            crmLastRefreshTime = DateTime.UtcNow;
            updateCrmInboxUnreadCount();
            if (InboxRefreshed != null)
                InboxRefreshed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Refreshes the player's inbox (at once when forced or not refreshed yet), tells the inbox's
        /// listeners, then calls back.
        /// </summary>
        public void RefreshMessages(Action onRefreshed, bool force = false)
        {
            if (force || !crmInboxInitialized)
                initCrmInbox();
            onRefreshed?.Invoke();
        }

        /// <summary>
        /// Loads the player's profile again from the profile service.
        /// </summary>
        public void RefreshData()
        {
            _ = LoadPropertiesAsync(System.Threading.CancellationToken.None);
        }

        private void updateCrmInboxUnreadCount()
        {
            CrmInboxUnreadCount = inboxMessages == null ? 0 : inboxMessages.Count(message => !message.IsRead);
        }

        #endregion

        #region Rewards

        partial void addRewardToList( List<LevelRewardData> ls, string item, int quantity );

        partial void addRewardToList( List<LevelRewardData> ls, string item, int quantity )
        {
            LevelRewardData levelReward = new CurrencyReward( item, quantity, default( TrackingSource ), true );
            ls.Add( levelReward );
        }

        #endregion

        /// <summary>
        /// Called during the tracking phase of iris redeem - all the rewards are copied here
        /// </summary>
        public event IrisRedeemTrackingDelegate IrisRedeemTracking;

        #region Coupons

        /// <summary>
        /// Called during the tracking phase of twitch redeem - all the rewards are copied here
        /// </summary>
        public event TwitchRedeemTrackingDelegate TwitchRedeemTracking;

        /// <summary>
        /// Redeem an iris coupon with a killswitch for prepaid SIMs
        /// </summary>
        /// <param name="coupon">Iris coupon code</param>
        /// <param name="callback">Callback executed after the response is received - may be null</param>
        public void UseRedeemCoupon(string coupon, Action<IrisRedeemRequestResponse> callback)
        {
            IrisAddresses irisAddresses = ConfigurationModifiers.IrisEndpoints;

            if (irisAddresses == null || irisAddresses.Addresses == null || irisAddresses.Addresses.Length == 0)
            {
                Log.Warning(string.Format("[PP CALLBACK] No IRIS addresses defined"));
                return;
            }

            string newcoupon = coupon.Replace("-", string.Empty);

            string parameters = "couponCode,s=" + newcoupon;

            Log.Info(string.Format("[PP CALLBACK] Sending Iris Bundle info (killswitch) coupon of {0} chars", coupon.Length));

            string[] tokens = irisAddresses.Addresses[irisAddresses.CurrentIdx].Split(new[] { "://" }, StringSplitOptions.None);
            string url = tokens[tokens.Length - 1] + "/ws/ixtarexRedeem.asmx/redeemBundle";
#if UNITY_ANDROID
            url += "?store=Google";
#endif
            request(url, restCommands[1], parameters, (error, response) =>
            {
                if (response == null)
                {
                    // Disconnect unexpected! Call the callback
                    if (callback != null)
                    {
                        IrisRedeemRequestResponse iirrr = new IrisRedeemRequestResponse();
                        iirrr.Result = IrisRedeemRequestResponse.IrisRedeemResult.CONNECTION_ERROR;
                        iirrr.ErrorMessage = error;
                        callback(iirrr);
                    }
                }
                else
                {
                    OnIrisConnectionSucceeded();

                    Log.Info(string.Format("[PP CALLBACK] Received an iris response with message : {0}", response));
                    JObject jresponse = JObject.Parse(response);

#if DEBUG
                    if (jresponse["verbose"] == null || jresponse["verbose"].Type == JTokenType.Null)
                        Log.Warning(string.Format("[PP CALLBACK] Verbose message not received in iris bundle response"));
                    else
                        Log.Info(string.Format("[PP CALLBACK] Iris Bundle verbose message : {0}",
                            (string)jresponse["verbose"]));
#endif

                    // Token processing is not required as theoretically the token can't get to an invalid state
                    // (well, only in the moment where the a new token was received in a different thread and it's in the process of being set
                    //  but this really needn't to be taken into account here as it's a matter of microseconds)

                    if (jresponse["success"] == null || jresponse["success"].Type == JTokenType.Null)
                    {
                        Log.Info(string.Format("[PP CALLBACK] Success message not received in iris bundle response"));
                        if (callback != null)
                        {
                            IrisRedeemRequestResponse iirrr = new IrisRedeemRequestResponse();
                            iirrr.Result = IrisRedeemRequestResponse.IrisRedeemResult.CONNECTION_ERROR;
                            callback(iirrr);
                        }
                    }

                    else if (!(bool)jresponse["success"])
                    {
                        // Iris has returned a failure - determine if it's a valid coupon code 
                        // but the device it's currently logged in disallows this code
                        // or if it's an invalid code
                        Log.Info(string.Format("[PP CALLBACK] Response from iris was success = false, determine if it's " +
                            "isInvalidDevice or invalidCode or already claimed"));
                        if (callback != null)
                        {
                            IrisRedeemRequestResponse iirrr = new IrisRedeemRequestResponse();
                            {
                                if (jresponse["invalidDevice"] != null)
                                    iirrr.Result = (bool)jresponse["invalidDevice"] ? 
                                                    IrisRedeemRequestResponse.IrisRedeemResult.INVALID_DEVICE : 
                                                    IrisRedeemRequestResponse.IrisRedeemResult.INVALID_CODE;
                                if (jresponse["alreadyUsed"] != null && (bool)jresponse["alreadyUsed"])
                                    iirrr.Result = IrisRedeemRequestResponse.IrisRedeemResult.ALREADY_USED;
                            };
                            callback(iirrr);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            IrisRedeemRequestResponse iirrr = new IrisRedeemRequestResponse( this,
                                                                                             (int)jresponse["petCoins"],
                                                                                             (int)jresponse["boosts"],
                                                                                             (int)jresponse["freeCoins"]);
                            EquipableData itemData = GetEquipableData(new EquipableId(
                                                                        iirrr.BundleInfo.ItemId,
                                                                        iirrr.BundleInfo.RarityKey,
                                                                        iirrr.BundleInfo.LevelKey));
                            if (itemData == null)
                            {
                                Log.Error(string.Format("[PP CALLBACK] Error showing reward interface for iris coupon," +
                                    " no EquipableData found in the profile for itemID={0} rarity={1} level={2}",
                                    iirrr.BundleInfo.ItemId, iirrr.BundleInfo.RarityKey, iirrr.BundleInfo.LevelKey));

                                // Unfortunately nothing else can be done - the request was already consumed,
                                // write a log message so warn the user
                                iirrr.Result = IrisRedeemRequestResponse.IrisRedeemResult.ERROR;
                            }
                            else
                            {
                                Log.Info(string.Format("[PP CALLBACK] EQUIPABLE: hero={0} eq={1} r={2} lvl={3}", 
                                    iirrr.BundleInfo.EquipableId.HeroId,
                                    iirrr.BundleInfo.EquipableId.EquipableName, 
                                    iirrr.BundleInfo.EquipableId.Rarity, 
                                    iirrr.BundleInfo.EquipableId.Level));
                                iirrr.BundleInfo.Item = itemData.Clone(null);

                                Log.Info(string.Format("[PP CALLBACK] Got item reward name={0} hero={1} eq={2} rarity={3} " +
                                    "gId={4} gearId={5} level={6}", 
                                    GetStrRes(iirrr.BundleInfo.Item.NameResourceID), 
                                    iirrr.BundleInfo.Item.HeroId, 
                                    iirrr.BundleInfo.Item.EquipableID, 
                                    iirrr.BundleInfo.Item.RarityKey, 
                                    iirrr.BundleInfo.Item.GlobalID, 
                                    iirrr.BundleInfo.Item.ItemID, 
                                    iirrr.BundleInfo.Item.Level));
                            }

                            // Process the list of rewards            
                            iirrr.Result = IrisRedeemRequestResponse.IrisRedeemResult.SUCCESS;
                            string[] rewards = ((string)jresponse["rewards"]).Split(";".ToCharArray());
                            List<LevelRewardData> reward_post = new List<LevelRewardData>();

                            // Queue as the contents will be destroyed once the data is decrypted
                            iirrr.BundleInfo.RewardCodes.Enqueue(newcoupon);
                            iirrr.BundleInfo.Rewards = new LevelRewardData[rewards.Length];
                            for (int i = 0; i < rewards.Length; i++)
                            {
                                if (rewards[i].StartsWith("HERO_EQUIPABLE.", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Create hero/equipable
                                    EquipableId eid = new EquipableId(rewards[i].Substring("HERO_EQUIPABLE.".Length));
                                    iirrr.BundleInfo.RewardCodes.Enqueue(eid.ToString());
                                    EquipableReward reward = new EquipableReward(eid.EquipableName, eid.Level, eid.Rarity);
                                    iirrr.BundleInfo.Rewards[i] = reward;
                                    reward_post.Add(reward);
                                }
                                else if (rewards[i].StartsWith("CHAMPION.", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Hero
                                    ChampionId cid = new ChampionId(rewards[i].Substring("CHAMPION.".Length));
                                    iirrr.BundleInfo.RewardCodes.Enqueue(cid.ToString());
                                    ChampionReward reward = new ChampionReward(cid.Id, null, false);
                                    iirrr.BundleInfo.Rewards[i] = reward;
                                    reward_post.Add(reward);
                                }
                                else
                                {
                                    ItemWithQuantity item = new ItemWithQuantity(rewards[i]);;
                                    iirrr.BundleInfo.RewardCodes.Enqueue(item.ItemId);
                                    ResourceReward reward = new ResourceReward(item.ItemId, item.Quantity, 
                                        item.ResourceType == ItemResourceType.Champion 
                                            ? RewardType.Champion : RewardType.Resource);
                                    iirrr.BundleInfo.Rewards[i] = reward;
                                    reward_post.Add(reward);
                                }
                            }

                            PushConsumables(reward_post.ToArray());

                            // Notify external tracking systems
                            NotifyIrisRedeemTracking(iirrr.BundleInfo.Rewards);

                            callback(iirrr);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// The equipable a coupon bundle gives (its id, rarity and level); set by the template.
        /// </summary>
        public string IrisBundleItemId { get; set; }

        public string IrisBundleRarityKey { get; set; }

        public int IrisBundleLevelKey { get; set; }

        /// <summary>
        /// The equipables the profile knows; set by the template.
        /// </summary>
        public List<EquipableData> EquipableDatas { get; set; } = new List<EquipableData>();

        /// <summary>
        /// The profile's data of that equipable (name, rarity and level); null when it has none.
        /// </summary>
        private EquipableData GetEquipableData(EquipableId id)
        {
            return EquipableDatas == null ? null : EquipableDatas.FirstOrDefault(data => data.EquipableID == id.EquipableName && data.RarityKey == id.Rarity && data.Level == id.Level);
        }

        /// <summary>
        /// Raised when the coupon service answered (the address in use works).
        /// </summary>
        public static event Action IrisConnectionSucceeded;

        private void OnIrisConnectionSucceeded()
        {
            Action handler = IrisConnectionSucceeded;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// Gives the player each reward of a redeemed coupon.
        /// </summary>
        private void PushConsumables(LevelRewardData[] rewards)
        {
            foreach (LevelRewardData reward in rewards)
            {
                if (reward != null)
                    reward.Give(this);
            }
        }

        /// <summary>
        /// Records each reward of a redeemed coupon as an item gained (the game's analytics).
        /// </summary>
        private void NotifyIrisRedeemTracking(LevelRewardData[] rewards)
        {
            foreach (LevelRewardData reward in rewards)
            {
                if (reward != null)
                    Game.Tracking.TrackingManager.Instance.RecordGainItem(new Game.Tracking.ItemGainedEvent(reward.Id, reward.Amount, reward.Source, reward.Subsource));
            }
        }

        /// <summary>
        /// The REST verbs of the coupon service's requests, by index; set by the template.
        /// </summary>
        public string[] restCommands;

        /// <summary>
        /// Sends a request to the coupon service at that address (host and path, the scheme taken
        /// off: sent over the scheme of the service's address in use) with that verb; each "name,type=value" of the comma-and-semicolon
        /// separated parameters goes as a form field name=value. The callback gets (null, the
        /// reply's text) on success, (the error, null) otherwise.
        /// </summary>
        private async void request(string url, string verb, string parameters, Action<string, string> callback)
        {
            string error = null;
            string response = null;
            try
            {
                List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
                foreach (string parameter in (parameters ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = parameter.IndexOf('=');
                    string name = equals < 0 ? parameter : parameter.Substring(0, equals);
                    int comma = name.IndexOf(',');
                    fields.Add(new KeyValuePair<string, string>(comma < 0 ? name : name.Substring(0, comma), equals < 0 ? string.Empty : parameter.Substring(equals + 1)));
                }
                IrisAddresses addresses = ConfigurationModifiers.IrisEndpoints;
                using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
                using (System.Net.Http.HttpRequestMessage message = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod(verb), new Uri(addresses.Addresses[addresses.CurrentIdx]).Scheme + "://" + url))
                {
                    message.Content = new System.Net.Http.FormUrlEncodedContent(fields);
                    using (System.Net.Http.HttpResponseMessage reply = await http.SendAsync(message))
                    {
                        string text = await reply.Content.ReadAsStringAsync();
                        if (reply.IsSuccessStatusCode)
                            response = text;
                        else
                            error = reply.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            callback(error, response);
        }

        public void SetReadCustomerCareStatus(string ticketMask)
        {

        }

        /// <summary>
        /// The player's federation id (its formatted credential).
        /// </summary>
        public System.Threading.Tasks.Task<string> GetPlayerFID()
        {
            return System.Threading.Tasks.Task.FromResult(FedId.FormattedCredential);
        }

        /// <summary>
        /// The player's mask for the customer care read status ("uid mask.token mask"), as the
        /// services gave it; null until they give one.
        /// </summary>
        public string PlayerMask { get; set; }

        public System.Threading.Tasks.Task<string> GetPlayerMask()
        {
            return System.Threading.Tasks.Task.FromResult(PlayerMask);
        }

        #endregion

        #region BuyItem

        private BuyItemFromShopDelegate onBuyItemFromShop;
        public event BuyItemFromShopDelegate OnBuyItemFromShop
        {
            add { onBuyItemFromShop += value; }
            remove { onBuyItemFromShop -= value; }
        }
        public string LastTrackingTransactionID { set; private get; }

        public void DispatchBuyItemFromShop(string tabName)
        {
            if (this.onBuyItemFromShop != null)
            {
                this.onBuyItemFromShop(this, tabName);
            }
        }

        /// <summary>
        /// The server's own id of each shop item whose id differs from the one the game shows (template-set).
        /// </summary>
        public Dictionary<string, string> PrivateShopIds { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The shop id of each store (in-app purchase) key that differs from it (template-set).
        /// </summary>
        public Dictionary<string, string> StoreKeyShopIds { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The id the server knows a shop item by: its mapped private id, else the id itself.
        /// </summary>
        private string ShopIdPrivateRepresentation(string shopId)
        {
            string privateShopId;
            if (shopId != null && PrivateShopIds != null && PrivateShopIds.TryGetValue(shopId, out privateShopId))
                return privateShopId;
            return shopId;
        }

        /// <summary>
        /// The shop id of a store key: its mapped shop id, else the key itself.
        /// </summary>
        private string StoreKeyToShopId(string storeKey)
        {
            string shopId;
            if (storeKey != null && StoreKeyShopIds != null && StoreKeyShopIds.TryGetValue(storeKey, out shopId))
                return shopId;
            return storeKey;
        }

        public void BuyItem(string shopId, Action<BuyItemUserInterfaceRequestResponse> callback, bool isIap)
        {
            var privateShopId = ShopIdPrivateRepresentation(shopId);

            var parameters = privateShopId;
            if (isIap)
                parameters += "," + -1;

            var gamecmd = GameObject.GetComponent<GameCmdComponent>();

            gamecmd.CallReliable("gameCmdLocalBuyItem",
                response =>
                {
                    var resp = response as GameCmdLocalBuyItemResult;
                    if (resp == null)
                    {
                        if (callback != null)
                        {
                            callback(new BuyItemUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = string.Format(" Null response {0}", privateShopId) });
                        }
                        return;
                    }

                    if (callback != null)
                    {
                        UserInterfaceRequestResponse ret = new BuyItemUserInterfaceRequestResponse
                        {
                            Rewards = resp.reward,
                            ShopId = shopId
                        };
                        
                        if (resp.result == GameCmdLocalBuyItemResult.Result.OK)
                        {
                            ret.ServerOutdated = true;
                        }
                        
                        callback((BuyItemUserInterfaceRequestResponse)ret);
                    }

#if UNITY_ANDROID && KING_SDK
                    if (resp.result == GameCmdLocalBuyItemResult.Result.King_LIVEOPS)
                    {
                        LiveopsConsume(resp.liveops_store_id);
                    }
#endif

                }, parameters, gamecmd.levelSymbolInvalidId);

#if UNITY_ANDROID && KING_SDK
            if(onBuyItemFromShop != null)
                onBuyItemFromShop(this, shopId);
#endif
        }

        public void UpdateIapLimitation (string iapId, Action<UserInterfaceRequestResponse> callback = null)
        {
            string parameters = StoreKeyToShopId(iapId);
            var gamecmd = GameObject.GetComponent<GameCmdComponent>();

            gamecmd.CallReliable("gameCmdLocalUpdateIapLimitation",
                response =>
                {
                    Log.Info("gameCmdLocalUpdateIapLimitation response: " + (response == null ? "(null)" : response.GetType().FullName));
                        
                    var resp = response as GameCmdLocalUpdateIapLimitationResult;
                    if (resp == null)
                    {
                        if (callback != null)
                        {
                            callback(new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = string.Format(" Null response {0}", iapId) });
                        }
                        return;
                    }

                    if (callback != null)
                    {
                        if (resp.result != GameCmdLocalUpdateIapLimitationResult.Result.OK)
                            callback(new UserInterfaceRequestResponse { ServerOutdated = true });
                        else
                        {
                            UserInterfaceRequestResponse ret = new UserInterfaceRequestResponse();
                            ret.ServerOutdated = false;
                            callback(ret);
                        }
                    }
                }, parameters, gamecmd.levelSymbolInvalidId);
        }

        public void ResetHasNewItemsAfterRestartingApp(Action<UserInterfaceRequestResponse> callback = null)
        {
            var gamecmd = GameObject.GetComponent<GameCmdComponent>();

            gamecmd.CallReliable("gameCmdLocalResetHasNewItems",
                response =>
                {
                    Log.Info("gameCmdLocalResetHasNewItems response: " + (response == null ? "(null)" : response.GetType().FullName));
                        
                    var resp = response as GameCmdResponse;
                    if (resp == null)
                    {
                        if (callback != null)
                        {
                            callback(new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = string.Format(" Null response") });
                        }
                        return;
                    }

                    if (callback != null)
                    {
                        UserInterfaceRequestResponse ret = new UserInterfaceRequestResponse();   
                        callback(ret);
                    }
                });
        }
            
        #endregion


        #region CrmConfig

        public void RefreshCrmConfig(Action<UserInterfaceRequestResponse> callback, string result = null)
        {
            crmConfigCallback = callback;
            NotifyCrmConfigBtnClick(result);
        }

        /// <summary>
        /// Callback of the last RefreshCrmConfig request, told once the CRM has answered.
        /// </summary>
        private Action<UserInterfaceRequestResponse> crmConfigCallback;

        /// <summary>
        /// Loads the CRM configuration again and tells crmConfigCallback whether it came.
        /// </summary>
        /// <param name="result">What the caller's button reported (logged).</param>
        private async void NotifyCrmConfigBtnClick(string result)
        {
            Log.Info(string.Format("[PP CALLBACK] CRM config refresh requested ({0})", result));
            CRMComponent crm = GameApplication.Instance.GameDefinition.GetComponent<CRMComponent>(true);
            var data = crm != null ? await crm.RefreshAsync() : null;
            Action<UserInterfaceRequestResponse> callback = crmConfigCallback;
            crmConfigCallback = null;
            if (callback != null)
                callback(data != null ? new UserInterfaceRequestResponse()
                    : new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "CRM config not loaded" });
        }
        #endregion

        public void AddDeferredRecruitAchievement(string achievement, Dictionary<string, string> extraData)
        {
            if (ConfigurationModifiers.StartupRecTestMode == ConfigurationModifiers.RecruitmentTestMode.DEFERRED)
            {
                GameManager.SceneManager.StartCoroutine(RecruitAchievementDeferred(achievement, extraData));
            }
        }

        /// <summary>
        /// Invokes the recruitment achievement one step later, with its extra data as JSON.
        /// </summary>
        private IEnumerator RecruitAchievementDeferred(string achievement, Dictionary<string, string> extraData)
        {
            yield return null;
            RecruitAchievement(achievement, extraData == null ? null : JObject.FromObject(extraData));
        }

        #region Gacha

        public List<GachaData> VisibleGachas { private set; get; }

        /// <summary>
        /// The game's gacha component (on the game definition); null when the game has none.
        /// </summary>
        private GachaComponent GachaComponent
        {
            get { return GameApplication.Instance.GameDefinition.GetComponent<GachaComponent>(true); }
        }

        public void ResetVisibleGachaList()
        {
            VisibleGachas = new List<GachaData>();
        }

        public void GetVisibleGacha(GachaComponent gachaCmp)
        {
            if (gachaCmp == null)
                return;

            VisibleGachas = gachaCmp.GetVisibleGacha(this);
        }

        public Dictionary<string, int> LootTableCurrentIndexes
        {
            set
            {
                visibleGachaIdx = 0;

                if (value == null)
                    return;

                GachaQueue = new List<GachaData>();

                foreach (GachaData gachaData in VisibleGachas)
                {
                    SetLootTableIndex(value, gachaData, 0);
                }

                VisibleGachas = GachaQueue;
            }
        }

        /// <summary>
        /// The visible gachas in the order their loot-table indexes were set, and the place of the one
        /// shown first.
        /// </summary>
        private List<GachaData> GachaQueue;
        private int visibleGachaIdx;

        /// <summary>
        /// The profile value the gacha component keeps each gacha's loot-table index in (by gacha id).
        /// </summary>
        private const string GachaLootTableIndexesKey = "GachaLootTableIndexes";

        /// <summary>
        /// Keeps the gacha's loot-table index as the server sent it (by its function id, else its id;
        /// defaultIndex when it sent none) where the gacha component reads it, and queues the gacha.
        /// </summary>
        private void SetLootTableIndex(Dictionary<string, int> indexes, GachaData gachaData, int defaultIndex)
        {
            int index;
            if (!indexes.TryGetValue(gachaData.GachaFunction ?? gachaData.Id ?? string.Empty, out index))
                index = defaultIndex;

            Dictionary<string, int> stored = Get<Dictionary<string, int>>(GachaLootTableIndexesKey) ?? new Dictionary<string, int>();
            stored[gachaData.Id ?? string.Empty] = index;
            Set(GachaLootTableIndexesKey, stored);
            GachaQueue.Add(gachaData);
        }

        public void InitLootTableCurrentIndex(GachaData gd)
        {
            if (gd == null)
                gd = new GachaData();

            if (GachaComponent == null)
                return;

            GachaComponent.GetLootTableCurrentIndex(this, gd);
        }

        public void IncreaseLootTableCurrentIndex(GachaData gd)
        {
            if (gd == null)
                gd = new GachaData();

            if (GachaComponent == null)
                return;

            GachaComponent.IncreaseLootTableIndex(this, gd);
        }

#pragma warning disable 67
        public event SummonChampion OnSummonChampion;
#pragma warning restore

        /// <summary>
        /// Called with each hero reward the player is given (HeroReward.Give): the summon
        /// leaderboard and achievements count them.
        /// </summary>
        public Action<PlayerProfileComponent, HeroReward> MyHeroReward { get; set; }

        /// <summary>
        /// The player's champions by game, as the server gives them (a negative quantity: a
        /// champion the player may claim), and the order of the games.
        /// </summary>
        [TemplateIgnoreAttribute(false)]
        public Dictionary<string, List<ClaimableCharacterData>> PlayerChampions { get; set; } = new Dictionary<string, List<ClaimableCharacterData>>();

        [TemplateIgnoreAttribute(false)]
        public List<string> playerChampionsOrder { get; set; } = new List<string>();

        [TemplateIgnoreAttribute(false)]
        private Dictionary<string, GachaLastResults> LastGachaResults
        {
            set
            {
                if (GachaComponent == null)
                    return;

                var pool = new List<LootItem>();
                foreach (GachaData gachaData in VisibleGachas)
                {
                    if (value == null)
                        continue;
                    if (value.Count == 0)
                        continue;
                    if (!value.ContainsKey(gachaData.GachaFunction))
                        continue;

                    GachaLastResults lastResults = value[gachaData.GachaFunction];
                    if (lastResults == null)
                        continue;

                    GachaData.LootItemData[] resultsArray = new GachaData.LootItemData[1];
                    resultsArray[0] = new GachaData.LootItemData();

                    resultsArray[0].x = lastResults.x;
                    resultsArray[0].y = lastResults.y;

                    bool bFound = false;
                    if (resultsArray[0].champions != null)
                    {
                        int i = 0;
                        while (!bFound && i < resultsArray[0].champions.Count)
                        {
                            ChampionData matchingData = null;
                            ChampionData championData = resultsArray[0].champions[i];

                            foreach (var game in PlayerChampions)
                            {
                                matchingData = game.Value.Find(x => x.Id == championData.Id);

                                if (matchingData != null)
                                {
                                    if (championData.Tier > matchingData.Tier)
                                        bFound = true;

                                    break;
                                }
                            }

                            if (matchingData == null || (championData.Id != matchingData.Id) ||
                                (championData.UniqueId != matchingData.UniqueId) || championData.Tier > matchingData.Tier)
                            {
                                bFound = true;
                            }

                            i++;
                        }
                    }

                    LootItem lootItem = new LootItem();
                    lootItem.iFlags = bFound ? 1u : 0u; // found a new champion which is not owned and should be animated as NEW
                    lootItem.type = Ixtarex.ItemType.Container;
                    lootItem.iItemId = int.Parse(gachaData.LootName);
                    lootItem.SetItemData(resultsArray);
                    pool.Add(lootItem);
                }

                GachaComponent.SetLastGachaRewards(pool);
            }
        }

        public Dictionary<string, bool> FreeGachaHistory
        {
            set
            {
                if (GachaComponent == null)
                    return;

                var pool = new List<GachaHistoryInfo>();
                foreach (GachaData gachaData in this.VisibleGachas)
                {
                    GachaHistoryInfo info = new GachaHistoryInfo();
                    info.iUnclaimedFreeReward = 0;
                    info.iGachaId = int.Parse(gachaData.GachaFunction);
                    bool? playerKeyExists = value?.ContainsKey(UserID);
                    info.iLastUsedFreeRewardTime = ((value != null && playerKeyExists == true && value[UserID] == true) || gachaData.CooldownTime <= 0) ? 2147483647U : 0;
                    pool.Add(info);
                }

                GachaComponent.SetFreeGachaHistory(pool);
            }
        }

        /// <summary>
        /// Which champion each visible gacha gives (template-set).
        /// </summary>
        public VisibleGearCodex MapVisibleGearCodex { get; set; } = new VisibleGearCodex();

        public void StartGacha(string gachaId, int paymentId, Action<GachaUserInterfaceRequestResponse> callback = null)
        {
            if (GachaComponent == null)
                return;

            var gamecmd = GameObject.GetComponent<GameCmdComponent>();
            string method;
            string strParameters = gachaId;
            GachaData gd = GachaComponent.GetGacha(gachaId);
            if (gd == null)
                return;

            if (gd.FeatureType == GachaData.GachaFeatureType.Shard)
                method = "gameCmdLocalStartGacha";
            else
                method = "gameCmdLocalStartGachaV2";
            
            string championId = this.MapVisibleGearCodex.GetGachaChampionId(gd.GachaId);

            if (string.IsNullOrEmpty(championId))
            {
                Log.Error("[PP CALLBACK] could not find gacha champion id, did you run Gacha Pickers?");
                return;                
            }
            
            int coin = 0;
            int gem = 0;

            // this should come from the server
            switch (paymentId)
            {
                case 0:
                    coin = gd.Payments[paymentId].PrimaryCurrencyQty;
                    break;
                case 1:
                    coin = gd.Payments[paymentId].PrimaryCurrencyQty;
                    break;
                case 2:
                case 3:
                case 4:
                    // xp gacha doesn't have gems
                    if ((GachaSelectGachaResources) paymentId == GachaSelectGachaResources.XpGemXpCoin) 
                        coin = gd.Payments[paymentId].PrimaryCurrencyQty;
                    else
                        coin = gd.Payments[paymentId].PrimaryCurrencyQty;
                    break;
                default:
                    Log.Error("[PP CALLBACK] Unknown gacha selection");
                    break;
            }

            gamecmd.CallReliable(method, response => UpdateLastGacha(response, gachaId, callback),
                strParameters, gamecmd.levelSymbolInvalidId, coin, gem, GachaComponent.GetPlayerCurrentGachaLevel(gd));

            if (callback != null)
            {
                Log.Info("[PP CALLBACK] Start gacha");
                callback(new GachaUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "StartGacha - DEBUG", IsLoading = true });
            }
        }

        /// <summary>
        /// Hands a gacha command's reply to its caller: the gacha's answer, or a failure when the reply is
        /// missing or of another kind.
        /// </summary>
        private void UpdateLastGacha(object response, string gachaId, Action<GachaUserInterfaceRequestResponse> callback)
        {
            if (callback == null)
                return;

            GachaUserInterfaceRequestResponse resp = response as GachaUserInterfaceRequestResponse;
            if (resp == null)
                resp = new GachaUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = string.Format(" Null response {0}", gachaId) };
            callback(resp);
        }

        /// <summary>
        /// Virtual gacha, shards of champions, case sensitive championID
        /// </summary>
        /// <param name="championId"></param>
        /// <param name="callback"></param>
        public void BuyShardChampion(string championId, Action<GachaUserInterfaceRequestResponse> callback = null)
        {
            if (GachaComponent == null)
                return;

            var gamecmd = GameObject.GetComponent<GameCmdComponent>();

            gamecmd.CallReliable("gameCmdLocalStartGacha", response => UpdateLastGacha(response, championId, callback),
                championId, gamecmd.levelSymbolInvalidId, -1, -1, GachaComponent.GetPlayerCurrentGachaLevel(championId));

            if (callback != null)
            {
                callback(new GachaUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "BuyShardChampion: no response", IsLoading = true });
            }
        }

        #endregion

        #region Tutorial

        /// <summary>
        /// What the game server last told of the player's own profile.
        /// </summary>
        public SelfProfileInfo SelfProfileInfo { get; } = new SelfProfileInfo();

        public void ChangeTutorialStep(string step, Action<ChangeStepResult> callback)
        {
            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            string strParameters = step + "," + PlayerName;

            bool b = false;

            foreach (AllScenarios.Scenario.MissionData missionData in Scenarios[LevelType.Story.ToString()].Scenarios[0].Missions)
            {
                if (missionData.StarsCount > 0)
                {
                    b = true;
                    break;
                }
            }

            if (!b && Scenarios[LevelType.Story.ToString()].Scenarios[0].Missions.Count > 0)
            {
                gamecmd.CallReliable("gameCmdLocalChangeTutorialStep", response =>
                {
                var changeStepResult = response as GameCmdLocalChangeTutorialStepResult;

                if (callback != null)
                {
                    if (changeStepResult == null)
                        callback(new ChangeStepResult { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "Change step result null" });
                    else
                        callback(new ChangeStepResult { Step = changeStepResult.message });
                }
                if (changeStepResult != null)
                {
                    SelfProfileInfo.tutorialStep = changeStepResult.message;
                }
                }, strParameters, gamecmd.levelSymbolInvalidId);
            }

        }

        public void SetTutorialSideStepStatus(string step, int status)
        {
        }

        public void TutorialServerSideGameCmd(string method, string[] strParametersArray,
            Action<GameCmdResponse> callback = null)
        {
            if (strParametersArray == null)
                return;

            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            string strParameters = string.Join(",", strParametersArray);

            string[] earlyMethods =
            {
                "gameCmdLocalTutorialLineupHero", "gameCmdLocalTutorialPromoteHero", "gameCmdLocalTutorialEquipHero"
            };

            if (earlyMethods.Contains(method))
            {
                gamecmd.CallReliable(method, response =>
                {
                    if (callback != null)
                        callback(response as GameCmdResponse);
                }, strParameters, gamecmd.levelSymbolInvalidId);
                
                return;
            }

            try
            {
                gamecmd.CallReliableAndTransaction(method, strParameters, response =>
                {
                    if (callback != null)
                        callback(response as GameCmdResponse);
                });
            }
            catch (Exception e)
            {
                Log.Error(string.Format("[PP CALLBACK] gamecmd transaction {0} could not be done \n{1}", method, e));
            }
        }

        #endregion // Tutorial

        #region LoadLevel

        /// <summary>
        /// The day's events the server named with the last level load.
        /// </summary>
        public List<string> IntradayEvents { get; private set; } = new List<string>();

        /// <summary>
        /// Keeps the day's events a level load's reply names (none when it names none).
        /// </summary>
        private void obtainIntradayEvents(object response)
        {
            LoadLevelTransactionResult result = response as LoadLevelTransactionResult;
            IntradayEvents = result != null && result.intradayEvents != null ? result.intradayEvents : new List<string>();
        }

        public void LoadLevelTransaction(LevelArguments levelArgs, Action<LoadLevelTransactionResult> callback = null)
        {
            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            string strParameters = levelArgs.toString();
            int paddingFor49Packets=0;
            if(strParameters.Length < 49)
                paddingFor49Packets = 49 - strParameters.Length;
            for(int i=0;i<paddingFor49Packets; i++)
                strParameters += " ";

            gamecmd.CallReliableAndTransaction("gameCmdLocalLoadLevel", strParameters, response =>
            {
                LoadLevelTransactionResult result = (LoadLevelTransactionResult)response;
                if (result == null || result.containerBase64 == null)
                {
                    if (callback != null)
                        callback(new LoadLevelTransactionResult { ServerError = true, ErrorMessage = "Invalid load level handshake" });
                    return;
                }

                obtainIntradayEvents(response);

                PlayerLevelComponent playerLevelComponent = GameApplication.Instance.GameDefinition.GetComponent<PlayerLevelComponent>(true);
                Item[] powerups = playerLevelComponent.ItemList.GetItemsOfCategory("INGAME_POWERUP");

                byte[] decodedContainer = CLZF.base64Decoder(result.containerBase64);
                float inGameBoostTimer;

                using (ReadByteBuffer reader = new ReadByteBuffer(decodedContainer))
                {
                    reader.bigEndianMode = false;
                    reader.SeekRelative(4); //skip some bytes that do not have relevancy

                    reader.ReadByteArray(2);

                    int cntPowerups = reader.ReadByte();

                    for (int i = 0; i < cntPowerups; ++i)
                    {
                        byte[] powerupBytes = reader.ReadByteArray(4);

                        MemoryStream mStream = new MemoryStream(4);
                        BinaryWriter bw = new BinaryWriter(mStream);
                        bw.Write(powerupBytes);
                        powerupBytes = mStream.ToArray();

                        if (!BitConverter.IsLittleEndian)
                            Array.Reverse(powerupBytes);
                        for (int j = 0; j < powerups.Length; ++j)
                        {
                            if (j == BitConverter.ToInt32(powerupBytes, 0))
                            {
                                powerups[j].Quantity = 1;
                            }
                        }
                    }

                    if (reader.ByteCountToEnd < 8)
                    {
                        if (callback != null)
                            callback(new LoadLevelTransactionResult { ServerError = true, ErrorMessage = "Handshake error! Unexpected packet size" });
                        return;
                    }
                    DevConfiguration r = new DevConfiguration();
                    r.devID = reader.ReadString();//read key

                    if (r.devID == "DEV_ID")
                    {
                        r.valueID = reader.ReadString();//read cookie
                    }
                    else if (r.devID == "BST_TMR")
                    {
                        inGameBoostTimer = reader.ReadFloat();
                        if (inGameBoostTimer < 0)
                            inGameBoostTimer = 0;
                        playerLevelComponent.UpdateInGameBoostTimerFromInGameGameCmd(inGameBoostTimer);
                    }
                }

                PlayerLevelComponent.initItemListFirstTime = true;
                playerLevelComponent.ItemList.Sync();
                if (callback != null)
                    callback(result);
            });
        }

        public void LoadLevelTransaction(string levelPath, Action<LoadLevelTransactionResult> callback = null)
        {

            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            gamecmd.CallReliableAndTransaction("gameCmdLocalLoadLevel", levelPath, response =>
            {
                LoadLevelTransactionResult result = (LoadLevelTransactionResult)response;
                if (callback != null)
                    callback(result);
            });
        }

        public void LoadLevelTransactionFromIndex(int levelIndex = -1, Action<LoadLevelTransactionResult> callback = null)
        {
            LevelArguments levelArgs = new LevelArguments();
            levelArgs.acceptWatcher = true;
            levelArgs.strScenario = "1";
            levelArgs.strMission = "LvlMission01";
            levelArgs.intDifficulty = (int)Difficulty.Normal;
            levelArgs.listUniqueId.Clear();
            levelArgs.listUniqueId.AddRange(new[] { 490, 516, 536 });
            this.LoadLevelTransaction(levelArgs, callback);
        }

        #endregion

        #region Cheat

        public void CheatCmd(string cheatCmd, string args = "", Action<UserInterfaceRequestResponse> callback = null)
        {
            StringBuilder str = new StringBuilder();
            str.Append(cheatCmd).Append(',');
            str.Append((args != null) ? args : String.Empty);

            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            gamecmd.CallReliable("gameCmdLocalCheats", null, str.ToString(), gamecmd.levelSymbolInvalidId);

            if (callback != null)
                callback(new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "CheatCmd: no response" });
        }

        #endregion

        #region Player name

        /// <summary>
        /// The pass phrase the player's old name is sent under when a new one is applied; set by the
        /// template.
        /// </summary>
        public string masterKey;

        /// <summary>
        /// Raised when the server has answered a name change, after the caller's callback.
        /// </summary>
        public event EventHandler<ChangePlayerNameResponse> ChangePlayerNameFinished;

        /// <summary>
        /// Raised when the player is to be shown the username editor again (the UI opens it).
        /// </summary>
        public event EventHandler EditUsernameLayerRequested;

        /// <summary>
        /// Asks the UI to open the username editor.
        /// </summary>
        public void OpenEditUsernameLayer()
        {
            EditUsernameLayerRequested?.Invoke(this, EventArgs.Empty);
        }

        public void ChangePlayername(string playername, bool applyName=false, Action<ChangePlayerNameResponse> callback = null)
        {
            string oldName = PlayerName;

            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            string parameters = playername;

            if (applyName)
                parameters = StringCipher.Encrypt(oldName, masterKey) + "," + parameters;

            gamecmd.CallReliable("gameCmdLocalChangePlayername", response =>
            {
                GameCmdLocalChangePlayernameResult result = (GameCmdLocalChangePlayernameResult)response;

                ChangePlayerNameResponse resp = new ChangePlayerNameResponse
                {
                    result = result.result,
                    FixedPlayername = result.valid_player_name,
                    CallingUserInterfaceRequestResponse = null
                };

                if (applyName && result.result == "OK")
                    PlayerName = playername;

                if (callback != null)
                    callback(resp);

                ChangePlayerNameFinished?.Invoke(this, resp);
            }, parameters, gamecmd.levelSymbolInvalidId);
        }

        public void SetDefaultPlayername(Action<ChangePlayerNameResponse> callback = null)
        {
            CultureInfo cultureInfo = new CultureInfo("en-US", false);

            int seed;

            if((Session == null) || !Session.FedId.IsValid)
                seed = DateTime.Now.Second;
            else
                seed = Session.FedId.FormattedCredential.Aggregate(0, (hash, c) => hash * 31 + c) & int.MaxValue;

            ChangePlayername(World.Localization.Get(
                GameApplication.Instance.GameDefinition.GetComponent<PlayerLevelComponent>(true).IGPlayerNameArray[seed %
                                        GameApplication.Instance.GameDefinition.GetComponent<PlayerLevelComponent>(true).IGPlayerNameArray.Length]), true, response =>
                                        {
                                            if (callback != null)
                                                callback(response);
                                        });
        }

        #endregion

        #region Revive

        public void Revive(Action<ReviveRequestResponse> callback = null)
        {
            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            gamecmd.CallReliable("gameCmdLocalRevive", response =>
            {

                var responseData = (GameCmdLocalReviveResult)response;


                if (callback != null)
                    callback(responseData);

            }, gamecmd.strGameCmdResponseInvalidId, gamecmd.levelSymbolInvalidId);
        }

        #endregion

        #region Social chest

        public void CollectSocialChest(string socialChestID, Action<CollectSocialChestRequestResponse> callback = null)
        {
            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            gamecmd.CallReliable("gameCmdLocalCollectSocialChest", response =>
            {
                // Collect reward event (show reward pop up):
                ((GameCmdLocalCollectSocialChestResult)response).title = World.Localization.Get("UI_SOCIAL_CHEST_COLLECTED");

                if (callback != null)
                    callback((CollectSocialChestRequestResponse)response);

            }, socialChestID, gamecmd.levelSymbolInvalidId);
        }

        #endregion

        #region wechat

        [Debug("Online")]
        public static void ClearMySyncCache()
        {
            Ixtarex.Log.Debug("Cache Folder Cleared!");
        }

        [Debug("Multiplayer")]
        public static void ClearMySyncCacheOnGS()
        {
            var player = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            player.SelfProfileInfo.tutorialStep = "";
        }

        [Debug("SocialNetwork_Connection")]
        public static void ConnectToWeChat()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void LogoutToWeChat()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void ConnectToSinaWeibo()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void LogoutToSinaWeibo()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void ConnectToGooglePlay()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void LogoutToGooglePlay()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void ConnectToFacebook()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void LogoutToFacebook()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void ConnectToTwitch()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void LogoutToTwitch()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void ConnectToGameCenter()
        {
        }

        [Debug("SocialNetwork_Connection")]
        public static void LogoutToGameCenter()
        {
        }

        void DebugResolveSocialConflict(object sender, SocialComponent.ConflictEventData e)
        {
            new UITaskConfirm("Erase this data!", null, () => {
                e.SolveUsingLocal();
            }).EnqueueOnUITaskManager(); 
        }

        void ClearThrobber()
        {
            ThrobberComponent throbber;
            if ((throbber = GameApplication.Instance.GameDefinition.GetComponent<ThrobberComponent>(true)) == null)
                return;
            throbber.HideAllThrobbers();
        }

        #endregion

        #region Recruit handling

        public event RecruitPlayerDelegate OnRecruitPlayer;

        public void RecruitPlayer()
        {
            Log.Info("[PP CALLBACK] Invoking recruitment from PlayerProfileComponent");

            if (OnRecruitPlayer != null)
                OnRecruitPlayer(this);
            else
                Log.Warning("[PP CALLBACK] No event receiver recruitment, is ConversionTrackingComponent missing?");
        }

        public event RecruitAchievementDelegate OnRecruitAchievement;

        public void RecruitAchievement(string achievementType, Newtonsoft.Json.Linq.JObject extraData)
        {
            Log.Info("[PP CALLBACK] Invoking recruitment achievement from PlayerProfileComponent");

            if (OnRecruitAchievement != null)
                OnRecruitAchievement(this, achievementType, extraData);
            else
                Log.Warning(
                    "[PP CALLBACK] No event receiver recruitment, is ConversionTrackingComponent missing?");
        }

        #endregion

        #region Clans

        public void SendClanInfo()
        {
        }

        #endregion

        #region Coupon

        /// <summary>
        /// DEBUG - redeem a Twitch Coupon pool and display a redeem interface
        /// </summary>
        [Debug("Online")]
        static void DebugTwitchRedeemCoupon()
        {
            GameObject crit = GameApplication.Instance.GameDefinition;
            if (crit == null)
                return;

            PlayerProfileComponent profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            if (profile == null)
                return;

            string manualPools = ConfigurationModifiers.ManualCouponPool;
            string autoPools = ConfigurationModifiers.AutoCouponPool;

            if (string.IsNullOrEmpty(manualPools) && string.IsNullOrEmpty(autoPools))
            {
                Ixtarex.Log.Info("[TWITCH] No manual or auto-generated pools are defined to redeem");
                return;
            }

            profile.RedeemTwitchCoupon("MANUAL" + (string.IsNullOrEmpty(manualPools) ? "EmPtY" : manualPools) + "." +
                                       (string.IsNullOrEmpty(autoPools) ? "EmPtY" : autoPools));
        }

        /// <summary>
        /// DEBUG - clear all redeemed Twitch Coupon pools
        /// </summary>
        [Debug("Online")]
        static void DebugClearRedeemedTwitchCouponPools()
        {
            GameObject crit = GameApplication.Instance.GameDefinition;
            if (crit == null)
                return;

            PlayerProfileComponent profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            if (profile == null)
                return;

            profile.RedeemedTwitchCouponPools.Clear();
        }


        [Debug("Online")]
        static void DebugGetRedeemMenuInfo()
        {
        }

        /// <summary>
        /// Get the required Twitch Coupons from server
        /// </summary>
        /// <param name="coupon"></param>
        public void RedeemTwitchCoupon(string coupon, Action<TwitchRedeemRequestResponse> callback = null)
        {
            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();
            gamecmd.CallReliable("gameCmdLocalTwitchBundleInfo" + (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.iOS ? "JSON" : ""), response =>
            {
                string strResponseType = (response == null) ? "(null)" : response.GetType().FullName;
                Log.Info(string.Format("[PP CALLBACK] Twitch answer {0}", strResponseType));
                TwitchRedeemRequestResponse resp = response as TwitchRedeemRequestResponse;

                // If the scheme changes - a customer care will need to be sent to reprocess
                if (resp != null)
                    resp.BundleInfo.ScriptCode = coupon;

                if (callback != null)
                    callback(resp);
            }, coupon, gamecmd.levelSymbolInvalidId);
        }
        #endregion

        #region Rival progression system

        [ComponentAttribute.GetComponentAttribute]
        private PlayerLevelComponent playerLevel;

        /// <summary>
        /// The scenarios of each level type (its name as key) the server sent, with their missions.
        /// </summary>
        private Dictionary<string, AllScenarios> scenarios = new Dictionary<string, AllScenarios>();

        /// <summary>
        /// The profile's scenarios of that level type; null when the server sent none.
        /// </summary>
        public AllScenarios GetScenarios(LevelType levelType)
        {
            return scenarios.GetValueOrDefault(levelType.ToString());
        }

        /// <summary>
        /// The profile's scenarios of the level type that holds that scenario; null when none does.
        /// </summary>
        public AllScenarios GetScenarioCategory(string scenarioId)
        {
            foreach (AllScenarios all in scenarios.Values)
                if (all?.Get(scenarioId) != null)
                    return all;
            return null;
        }

        /// <summary>
        /// The time the next rival is available, as the server last set it.
        /// </summary>
        private RivalAvailableTimer nextRivalAvailable;

        [SyncReliable(false, -1, default(SyncAttribute.DirtyAttributeMode))]
        [TemplateIgnoreAttribute(false)]
        private Dictionary<string, AllScenarios> Scenarios
        {
            get { return scenarios; }
            set
            {
                foreach (var scenarioCategory in value)
                {
                    Scenarios[scenarioCategory.Key] = scenarioCategory.Value;
                    Scenarios[scenarioCategory.Key].currentAdventuresUnlocked = Scenarios[scenarioCategory.Key].TotalUnlockedAdventureScenarios;
                }
                OnPropertyChanged(nameof(Scenarios));
            }
        }

        [System.ComponentModel.Category("Cheats")]
        [SyncReliable(false, -1, default(SyncAttribute.DirtyAttributeMode))]
        [TemplateIgnoreAttribute(false)]
        public bool DebugProgressionUnlocked { private set; get; }

        /// <summary>
        /// The time when the next rival will be available, in UTC
        /// It's the server that sets this value to inform the client.
        /// The client may already have the new timer when this setter is called.
        /// </summary>
        [TemplateIgnoreAttribute(true)]
        public RivalAvailableTimer NextRivalAvailable
        {
            get { return nextRivalAvailable; }
            set
            {
                nextRivalAvailable = value;

                // Make sure the state of the rivals menu is refreshed!
                GameObject.RaiseEvent(CheckRivalEventArgs.CheckRival,
                    new CheckRivalEventArgs {CheckOnlyTimer = true});
            }
        }

        // Deal with timer receiver
        private void OnCheckRivalHandler(EventArgs args)
        {
            // Find next timer of the next scenario that has one that is next to become available
            ScenarioToUnlock scenarioToUnlock = new ScenarioToUnlock();
            foreach (KeyValuePair<string, GenericScenariosToUnlock> pair in RivalSystem.ScenariosToUnlockList)
            {
                // Find if the scenario is in the unlocked list
                // If it is, we can proceed with the next
                bool isUnlocked = (pair.Value as ScenariosToUnlock).UnlockedScenarios.Contains(pair.Key);
                bool isPlayed = CheckMissionPlayed(int.Parse(pair.Key));
                bool isRivalReady = CheckRivalReady(int.Parse(pair.Key));

                if (isUnlocked || isPlayed || !isRivalReady)
                {
                    continue;
                }

                if (NextRivalAvailable.RivalUnlockTimer.ContainsKey(pair.Key) &&
                    NextRivalAvailable.RivalUnlockTimer[pair.Key].Scenario.Missions.Count > 0 &&
                    CheckRivalReady(int.Parse(pair.Key)))
                {
                    scenarioToUnlock = NextRivalAvailable.RivalUnlockTimer[pair.Key];
                    break;
                }
            }

            // Set next rival
            TimeSpan timeSpan = scenarioToUnlock.UnlockDateTime - DateTime.Now;
            int milliseconds = (timeSpan.TotalMilliseconds < 0 ? 0 : (int)Math.Min(timeSpan.TotalMilliseconds, int.MaxValue));

            // Handle negative or close to zero times
            if (milliseconds < 1000)
            {
                ClaimableCharacterData rc = new ClaimableCharacterData();

                foreach (string playerChampionIdx in playerChampionsOrder)
                {
                    if (PlayerChampions[playerChampionIdx].Any(x => x.Quantity < 0))
                    {
                        rc = PlayerChampions[playerChampionIdx].First(x => x.Quantity < 0);
                        break;
                    }
                }

                GameApplication.Instance.GameDefinition.GetComponent<ConversionTrackingComponent>(true).SendRivalAvailableAchievement(rc.Name);
            }
#if DEBUG
            NextRivalAvailable.DebugPrintDetails();
#endif
        }

        /// <summary>
        /// Whether the story scenario of that index was played: completed, or a mission of it won stars.
        /// </summary>
        private bool CheckMissionPlayed(int scenarioIdx)
        {
            AllScenarios.Scenario scenario = GetStoryScenario(scenarioIdx);
            return scenario != null && (scenario.Completed || scenario.Missions.Any(mission => mission.StarsCount > 0));
        }

        /// <summary>
        /// Whether the rival of the story scenario of that index may come: the scenario exists and the
        /// one before it (if any) is completed.
        /// </summary>
        private bool CheckRivalReady(int scenarioIdx)
        {
            if (GetStoryScenario(scenarioIdx) == null)
                return false;
            return scenarioIdx == 0 || GetStoryScenario(scenarioIdx - 1).Completed;
        }

        private AllScenarios.Scenario GetStoryScenario(int scenarioIdx)
        {
            AllScenarios all;
            if (!Scenarios.TryGetValue(LevelType.Story.ToString(), out all) || all == null || all.Scenarios == null)
                return null;
            return scenarioIdx >= 0 && scenarioIdx < all.Scenarios.Count ? all.Scenarios[scenarioIdx] : null;
        }

        /// <summary>
        /// Looks again for the next rival to come (as the rival timer's handler does).
        /// </summary>
        private void CheckNextRivalAvailable()
        {
            OnCheckRivalHandler(EventArgs.Empty);
        }

        public void ClearRivalCooldown(int missionIdx, bool isFromAds = false)
        {
            Log.Info("[PROGRESSION] Mission idx " + missionIdx + " clearing cooldown");

            CheckNextRivalAvailable();

            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            string strMethodName = "gameCmdLocalScenarioUnlockNow";
            string callingLevelSymbol = gamecmd.levelSymbolInvalidId;
            try
            {
                string scenename = System.IO.Path.GetFileNameWithoutExtension(World.CurrentLevelPath);
                callingLevelSymbol = scenename.Substring(0, scenename.IndexOf("_"));
            }
            catch
            {
                Log.Info("[ANALYTICS] Calling level symbol for '" + callingLevelSymbol +
                          "' set to 'Startup'");
                callingLevelSymbol = "Startup";
            }

            string strParameters = "LEVEL_TYPE_ADVENTURE," + missionIdx + ", " + -1 + ", ItemType.PAID_CURRENCY,100,1,IN_GAME," +
                                       callingLevelSymbol + ",";

            if (isFromAds)
            {
                strParameters = "viewAd";
            }
            

            gamecmd.CallReliable(strMethodName, response =>
            {
                GameCmdGenericResult resp = response as GameCmdGenericResult;
                if (resp != null)
                {
                    if (resp.result == GameCmdGenericResult.RESULT_OK)
                    {
                        Log.Info("[RivalSys] Successfully unlocked scenario idx=" + missionIdx +
                                  " forced from client=" + true + " bySpendingItem=" + !isFromAds );
                    }
                    else
                    {
                        Log.Error(string.Format("[RivalSys] UnlockRivalByAds failed {0}", resp.result));
                    }
                }
                else
                {
                    var errResp = ((response == null) ? "Server is busy error" + " - " : "Process error");
                    Log.Info("[RivalSys](Server error) UnlockRivalByAds failed " + errResp + ".");
                }
            }, strParameters, callingLevelSymbol);
        }

        public void DisableRushConfirmation(LevelType levelType)
        {
            GameApplication.Instance.GameDefinition.GetComponent<ConfirmRushComponent>().DisableRushConfirmByDevice(levelType);
        }

        #region Rival

        public event PlayerProfileComponent.NewScenarioReceivedEvent OnNewScenarioReceived;
        public event PlayerProfileComponent.NewGameModeReceivedEvent NewGameModeReceived;

        /*
         * Method for unlocking Game Modes.
         */

        private void UnlockMode(LevelType levelType)
        {
            Log.Info(string.Format("[PP CALLBACK] UnlockMode "));
            if (levelType == LevelType.Arena)
            {
                Log.Info(string.Format("[PP CALLBACK] Unlocking arena now!"));
                PopupNotificationQueue.AddPopupNotification(() =>
                    GameApplication.Instance.GameDefinition.GetComponent<MenuBottomBarComponent>(true).SetTabState(TabState.AVAILABLE,
                        LevelType.Arena));
                if (NewGameModeReceived != null) NewGameModeReceived(new NewGameModeEventArgs(levelType));
                return;
            }

            for (int i = 0; i < Scenarios[levelType.ToString()].Scenarios.Count; i++)
            {
                UnlockScenario(levelType, i);
            }

        }

        /*
         * Method for unlocking missions in a Scenario.
         */

        /// <summary>
        /// The last scenario UnlockScenario found with its first mission still locked: its name and index.
        /// </summary>
        private string name_bad_scenario;
        private int bad_scenario;

        private void UnlockScenario(LevelType levelType, int scenarioIdx, Difficulty diff = Difficulty.Normal)
        {
            AllScenarios all = Scenarios[levelType.ToString()];

            if (scenarioIdx < 0 || scenarioIdx >= all.Scenarios.Count)
            {
                Log.Error(string.Format("[PP CALLBACK] Unlock scenario failed with index bad index {0}", scenarioIdx));
                return;
            }

            AllScenarios.Scenario ssd = all.Scenarios[scenarioIdx];

            for (int j = 0; j < ssd.Missions.Count; j++)
                if (!ssd.Missions[j].MissionIsUnlocked)
                {
                    Scenarios[levelType.ToString()].Scenarios[scenarioIdx].Missions[j].MissionIsUnlocked = true;
                }

            if (ssd.Completed)
            {
                // scenario was played - player can see it
                return;
            }

            AllScenarios.Scenario.MissionData mission = ssd.Missions[0];
            if (!mission.MissionIsUnlocked)
            {
                name_bad_scenario = ssd.Name;
                bad_scenario = scenarioIdx;
            }
           
            ssd.Missions[0].MissionDifficulty = diff;
            ssd.Missions[0].MissionIsUnlocked = true;
            Scenarios[levelType.ToString()].Scenarios[scenarioIdx].Missions[0].MissionDifficulty = diff;
            Scenarios[levelType.ToString()].Scenarios[scenarioIdx].Missions[0].MissionIsUnlocked = true;

            Log.Info(string.Format("[PP CALLBACK] Unlocked mission ({0}/{1}) of scenario {2} ({3}/{4})", 0, ssd.Missions.Count,
                scenarioIdx, all.Scenarios.Count, OnNewScenarioReceived != null ? "OK" : "missing callback"));

            if (OnNewScenarioReceived != null)
                OnNewScenarioReceived(new NewScenarioEventArgs(levelType, scenarioIdx));
        }

        /// <summary>
        /// For testing, unlock a scenario with a callback, so progression can continue
        /// </summary>
        /// <param name="scenarioIdx"></param>
        public void UnlockScenarioWithCallback(LevelType levelType, int scenarioIdx, Difficulty difficulty,
            Action<UserInterfaceRequestResponse> callback)
        {
            UnlockScenario(levelType, scenarioIdx, difficulty);
            if (callback != null)
                callback(new UserInterfaceRequestResponse
                    {Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "Unlockscenario" + scenarioIdx + " DEBUG"});
        }

        /// <summary>
        /// For testing, unlock all scenarios in a mode with a callback, so progression can continue
        /// </summary>
        public void UnlockMode(LevelType levelType, Action<UserInterfaceRequestResponse> callback)
        {
            AllScenarios all = Scenarios[levelType.ToString()];
            for (int i = 0; i < all.Scenarios.Count; i++)
            {
                AllScenarios.Scenario ssd = all.Scenarios[i];

                AllScenarios.Scenario.MissionData mission = ssd.Missions[0];
                if (!mission.MissionIsUnlocked)
                    throw new IllegalFunctionAccess("PlayerProfileComponent", "UnlockScenario",
                        string.Format("0th Mission {0} of scenario {1} not unlocked", mission.MissionID, ssd.Name));

                UnlockScenario(levelType, i);
            }

            if (callback != null)
                callback(new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "Unlockmode " + levelType.ToString() + " Debug" });
        }

        /// <summary>
        /// Unlock everything - scenarios, game modes! Leave the level state to still be 'Playable'
        /// </summary>
        /// <param name="unlock"></param>
        /// <param name="callback"></param>
        public void DebugUnlockProgression(bool unlock, Action<UserInterfaceRequestResponse> callback)
        {
            Log.Info(string.Format("[DEBUG OPTION] Progression is {0}",
                DebugProgressionUnlocked ? "unlocked" : "locked"));
            if (DebugProgressionUnlocked)
            {
                foreach (var scenario in Scenarios)
                {
                    foreach (var currentScenarioData in scenario.Value.Scenarios)
                    {
                        foreach (AllScenarios.Scenario.MissionData t in currentScenarioData.Missions)
                        {
                            t.MissionIsUnlocked = false;
                            t.StarsCount = 0;
                        }

                        currentScenarioData.CurrentStarCount = 0;
                        currentScenarioData.Completed = false;
                    }

                    scenario.Value.Scenarios[0].Missions[0].MissionIsUnlocked = true;

                    LevelType levelType = LevelType.Story;

                    foreach (LevelType item in Enum.GetValues(typeof(LevelType)))
                    {
                        string itemString = item.ToString();

                        if (itemString.Equals(scenario.Key))
                        {
                            levelType = item;
                            break;
                        }
                    }

                    UnlockMode(levelType);
                }

                NextRivalAvailable.Timers.Clear();
            }

            DebugProgressionUnlocked = !DebugProgressionUnlocked;
            SynchronizeInternal();
            callback(new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "[DEBUG OPTION] SUCCESS Progression debug state " + DebugProgressionUnlocked });
        }

        /// <summary>
        /// If debug progression is activated, preferably unlock at player level up
        /// but do it only once - if progression is activated and later on a level up happens
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckRivalUnlockAtPlayerLevelUp(object sender, PlayerLevelUpEventArgs e)
        {
            if (ConfigurationModifiers.Instance != null &&
                ConfigurationModifiers.Instance.UnlockProgressionAtStep == e.NewLevel)
            {
                DebugUnlockProgression(DebugProgressionUnlocked, response =>
                {
                });
            }
        }

        /// <summary>
        /// Receive a event with the new scenario
        /// </summary>
        public event PlayerProfileComponent.NewRivalReceivedEvent NewRivalReceived;

        /// <summary>
        /// Unlock the rivals that become unlocked at the given player level
        /// Remember that this can be refactored to indicate a level id instead,
        /// so if additional levels are needed in the future, it's set up already
        /// Clients that don't understand what levelId means will still work fine
        /// </summary>
        /// <param name="playerLevel"></param>
        private void UnlockRivals(int playerLevel)
        {
            GenericScenariosToUnlock lastUnlockedScenarioPlayerLevel = null;

            foreach (KeyValuePair<string, GenericScenariosToUnlock> unlockedScenario in RivalSystem.ScenariosToUnlockList)
            {
                if ((unlockedScenario.Value as ScenariosToUnlock).TriggerPlayerLevels != null)
                {
                    foreach (int i in (unlockedScenario.Value as ScenariosToUnlock).TriggerPlayerLevels)
                    {
                        if (i == playerLevel)
                        {
                            if (((unlockedScenario.Value as ScenariosToUnlock).UnlockedScenarios.Count == 0) && ((unlockedScenario.Value as ScenariosToUnlock).TriggerPlayerLevels[0] == ConstantsSimple.TUTORIAL_FIRST_SCENARIO))
                            {
                                (unlockedScenario.Value as ScenariosToUnlock).UnlockedScenarios.Add(0);

                                lastUnlockedScenarioPlayerLevel = unlockedScenario.Value;
                            }
                            else
                            {
                                for (int j = 0; j < (unlockedScenario.Value as ScenariosToUnlock).ScenariosToBeUnlocked.Count; j++)
                                {
                                    if (j >= (unlockedScenario.Value as ScenariosToUnlock).UnlockedScenarios.Count)
                                    {
                                        (unlockedScenario.Value as ScenariosToUnlock).UnlockedScenarios.Add(0);

                                        lastUnlockedScenarioPlayerLevel = unlockedScenario.Value;
                                        break;
                                    }
                                }
                            }


                            break;
                        }
                    }
                }
            }

            if (lastUnlockedScenarioPlayerLevel != null && NewRivalReceived != null)
                NewRivalReceived(lastUnlockedScenarioPlayerLevel);
        }

        #endregion // Rival

        #region Missions

        public event StartMissionDelegate OnStartMission;

        public void StartMission(LevelType levelType, string scenario, string mission, Difficulty difficulty, List<int> currentTeamUniqueIDs, string selectedFriend, int leaderTraitIdx, Action<StartMissionResult> callback, MissionRedirection redirection, bool isFake = false, bool useSpeedStone = false, bool isAutoReplay = false)
        {
            Log.Info(string.Format("[PP CALLBACK] gameCmdLocalStartMission"));

            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            int championsCount = 0;

            foreach (var id in currentTeamUniqueIDs)
            {
                if (id >= 0)
                    championsCount++;
            }
            string strParameters = levelType + "," + scenario + "," + mission + "," + (int)difficulty + "," +
                                   CommonUtils.ConvertIntArrayToStr(currentTeamUniqueIDs.ToArray()) + "," +
                                   selectedFriend + "," + championsCount + "," + leaderTraitIdx + ",true" + "," + useSpeedStone + "," + isAutoReplay;

            string request = isFake ? "gameCmdLocalStartFakeMission" : "gameCmdLocalStartMission";
            gamecmd.CallReliableAndTransaction(request, strParameters, true, true, true, onSingleMissionCompleted: (response) =>
            {
                if (response == null)
                {
                    if (callback != null)
                        callback(new StartMissionResult { strScenario = scenario, ServerError = true, ErrorMessage = "Null callback" });

                    return;
                }

                LevelMissionStartResult resp = response as LevelMissionStartResult;

                if (resp != null && resp.Result == LevelMissionStartResult.COMPLETED)
                {
                    // The mission the player plays now, for its end and the OnStartMission listeners.
                    PreMissionState = new MissionState { PlayerLevel = Level, PlayerXp = XP, LevelType = levelType, Scenario = scenario, Mission = mission, Difficulty = difficulty, CurrentTeam = currentTeamUniqueIDs, Redirection = redirection };
                    OnStartMission?.Invoke(this, PreMissionState);
                    if (callback != null)
                        callback(new StartMissionResult
                        {
                            strMission = resp.Mission,
                            strScenario = resp.Scenario,
                            currentSpinsExhausted = resp.currentSpinsExhausted,
                            isNewSave = resp.isNewSave,
                            avoidAutoredirect = redirection == MissionRedirection.AVOID_AUTO_REDIRECT,

                        });
                }
                else if (callback != null)
                {
                    StartMissionResult errorResult = new StartMissionResult
                    {
                        ErrorMessage =
                            ((response == null) ? "Server is busy error" + " - " : "Process error") +
                            ": gameCmdLocalStartMission",
                        strScenario = scenario,
                        avoidAutoredirect = redirection == MissionRedirection.AVOID_AUTO_REDIRECT,
                    };
                    if (resp != null)
                        errorResult.currentSpinsExhausted = resp.currentSpinsExhausted;
                    callback(errorResult);
                }
            });
        }

        #region Profile update completed

        public void ClaimScenarioMission(string scenario, string mission, Difficulty diff, Action<ClaimScenarioMissionResult> callback = null)
        {
            GameCmdComponent gamecmd = GameApplication.Instance.GameDefinition.GetComponent<GameCmdComponent>();

            string strParameters = scenario + "," + mission + "," + (int)diff + ",1";
            Log.Info(string.Format("[PP CALLBACK] Claim scenario mission scenario={0} mission={1} difficulty={2}", scenario,
                mission, diff));

            gamecmd.CallReliableAndTransaction("gameCmdLocalClaimScenarioMission", strParameters, response =>
            {
                ClaimScenarioMissionResult result = response as ClaimScenarioMissionResult;

                if (callback != null)
                    callback(result);
            });
        }

        #endregion //Profile update completed

        #endregion // Missions

        #endregion

        private void NewArenaLoadoutCache(GetArenaOpponentLoadoutResult response, string fed_id)
        {
            ArenaOpponentName = response.ArenaOpponentName;
            OpponentDefenseTeamId = response.DefenseTeamId;
            ArenaSpawnInfoList = response.SpawnInfos;
        }

        [TemplateIgnoreAttribute(true)]
        public string ArenaOpponentName { get; private set; }

        [TemplateIgnoreAttribute(true)]
        public string OpponentDefenseTeamId { get; private set; }

        [TemplateIgnoreAttribute(true)]
        public LoadoutHeroCollection ArenaSpawnInfoList { get; private set; }

        public void StartArenaMission(List<int> currentTeamUniqueIDs, string oppFedId, int leaderTraitIdx, Action<StartMissionResult> callback, MissionRedirection redirection, bool isFake = false, bool isRevenge = false, int revengeId = -1)
        {
            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();

            int championsCount = 0;

            foreach (var id in currentTeamUniqueIDs)
            {
                if (id >= 0)
                    championsCount++;
            }

            string strParameters = CommonUtils.ConvertIntArrayToStr(currentTeamUniqueIDs.ToArray()) + "," +
                                   oppFedId + "," + championsCount + "," + leaderTraitIdx + "," + isRevenge + "," + revengeId;

            string request = isFake ? "gameCmdLocalStartFakeArenaMission" : "gameCmdLocalStartArenaMission";
            gamecmd.CallReliableAndTransaction(request, strParameters, true, true, true, GameApplication.Instance.Version, (response) =>
            {
                var resp = response as LevelMissionStartResult;

                if (resp != null && resp.Result == LevelMissionStartResult.COMPLETED)
                {
                    if (callback != null)
                        callback(new StartMissionResult
                        {
                            strMission = resp.Mission,
                            strScenario = resp.Scenario,
                            currentSpinsExhausted = resp.currentSpinsExhausted,
                            avoidAutoredirect = redirection == MissionRedirection.AVOID_AUTO_REDIRECT,
                            IsArena = true,
                            IsRevenge = isRevenge,
                            RevengeId = revengeId
                        });
                }
                else if (callback != null)
                {
                    StartMissionResult errorResult = new StartMissionResult
                    {
                        avoidAutoredirect = redirection == MissionRedirection.AVOID_AUTO_REDIRECT,
                        ServerError = true, ErrorMessage = ((response == null) ? "Server is busy error" + " - " : "Process error") + ": gameCmdLocalStartArenaMission"
                    };
                    if (resp != null)
                        errorResult.currentSpinsExhausted = resp.currentSpinsExhausted;
                    callback(errorResult);
                }
            });
        }

        /// <summary>
        /// The arena's opponents the last request found, and the players who attacked this one
        /// (its revenges); null before the first request.
        /// </summary>
        [TemplateIgnoreAttribute(true)]
        public List<ArenaOpponent> ArenaOpponents { get { return arenaList; } }

        [TemplateIgnoreAttribute(true)]
        public List<ArenaRevengeOpponent> ArenaRevengeOpponents { get { return revengeList; } }

        /// <summary>
        /// Asks the social profiles' matcher for the arena's opponents: the players its arena
        /// matcher (the definition's MatcherComponent: its selector and limit) finds, each an
        /// opponent of the record found.
        /// </summary>
        public async void RequestArenaOpponents(Action<RefreshArenaOpponentListResult> callback)
        {
            MatcherComponent.MatcherConfig config = GameObject.GetComponent<MatcherComponent>().ArenaMatcherConfig;
            JArray records = await Session.GetService<Ixtarex.OnlinePlatform.SocialProfileService>().SearchProfilesAsync(config.Selector, config.Limit, null);
            arenaList = records.Select(record => new ArenaOpponent(new MatcherComponent.MatcherArenaItem((JObject)record))).ToList();
            callback?.Invoke(new RefreshArenaOpponentListResult { Status = UserInterfaceRequestResponse.RequestStatus.Success });
        }

        /// <summary>
        /// Asks the social profiles' matcher for the players who attacked this one in the arena
        /// (at most the arena matcher's limit), each a revenge of the record found.
        /// </summary>
        public async void RequestArenaRevengeTargets(Action<RefreshArenaOpponentListResult> callback)
        {
            MatcherComponent.MatcherConfig config = GameObject.GetComponent<MatcherComponent>().ArenaMatcherConfig;
            string selector = new JObject { { "_dhc.ArenaRevenge", Session.FedId.FormattedCredential } }.ToString(Newtonsoft.Json.Formatting.None);
            JArray records = await Session.GetService<Ixtarex.OnlinePlatform.SocialProfileService>().SearchProfilesAsync(selector, config.Limit, null);
            revengeList = records.Select(record => new ArenaRevengeOpponent(new MatcherComponent.MatcherArenaItem((JObject)record))).ToList();
            callback?.Invoke(new RefreshArenaOpponentListResult { Status = UserInterfaceRequestResponse.RequestStatus.Success });
        }

        private ClanBonus _currentClanBonus;
        public ClanBonus CurrentClanBonus
        {
            get { return _currentClanBonus; }
        }

        private ClanBonus _selectedFriendClanBonus;
        public ClanBonus SelectedFriendClanBonus
        {
            get { return _selectedFriendClanBonus; }
        }
        
        #region Profile update completed

        public event EndMissionDelegate OnEndMission;

        #endregion
    }
}
