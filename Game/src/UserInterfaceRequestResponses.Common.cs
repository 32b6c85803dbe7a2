/*
 * Defines the result objects that requests from the user interface return. The base class holds a
 * status, an error message, display texts and flags, and exposes the same fields under alternate
 * names (IsSuccess, Error, result, Response) for screens that read them that way; SetTimeout
 * switches a response to the Timeout state. Each subclass adds a typed sub-status and the payload
 * of one kind of request, such as shop purchases, power-ups, inbox claims, captchas or coupon
 * redeems. A new response reads as Success until something sets its status, because Success is the
 * enum's zero value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Bridges;

namespace Game
{
    public class UserInterfaceRequestResponse
    {
        /// <summary>
        /// Members take the implicit values 0, 1 and 2 in this order, which the result property
        /// exposes; reordering them changes what the screens read.
        /// </summary>
        public enum RequestStatus
        {
            Success,
            Failure,
            Timeout
        }

        /// <summary>
        /// Starts at the default, Success, so a response built with the parameterless constructor
        /// reports success until a status is set.
        /// </summary>
        private RequestStatus status;
        public RequestStatus Status { [MethodImpl(MethodImplOptions.NoInlining)] get { return status; } set { status = value; } }

        /// <summary>
        /// Shared by ErrorMessage and Error, and read by SetTimeout when it builds the timeout
        /// text.
        /// </summary>
        private string errorMessage;
        public string ErrorMessage { [MethodImpl(MethodImplOptions.NoInlining)] get { return errorMessage; } set { errorMessage = value; } }

        /// <summary>
        /// The status read as success or not (false sets Failure), and the error message under the
        /// name the research screens give it.
        /// </summary>
        public bool IsSuccess { get { return status == RequestStatus.Success; } set { status = value ? RequestStatus.Success : RequestStatus.Failure; } }
        /// <summary>
        /// Same field as ErrorMessage: writing one changes what the other returns.
        /// </summary>
        public string Error { get { return errorMessage; } set { errorMessage = value; } }

        /// <summary>
        /// A short text of the result for the interface to show (null: none), e.g. the stars of a
        /// collected clan reward.
        /// </summary>
        public string message;

        /// <summary>
        /// The server's data of the profile changed with the request: the client reloads it.
        /// </summary>
        public bool ServerOutdated { get; set; }

        /// <summary>
        /// What the interface shows of the result: a title (localization id), its colour as a hex
        /// string, and a body (localization id). Empty or null shows nothing.
        /// </summary>
        public string DisplayTitleText { get; set; }
        public string DisplayTitleColorHex { get; set; }
        public string DisplayBodyText { get; set; }

        /// <summary>
        /// The request's result code as the screens read it (Response.result): the status's
        /// number, 0 for a success.
        /// </summary>
        public int result { get { return (int)status; } }
        /// <summary>
        /// Returns the object itself, so response.Response.result and response.result read the same
        /// status.
        /// </summary>
        public UserInterfaceRequestResponse Response { get { return this; } }

        private bool timeoutHandled;
        /// <summary>
        /// The setter is private and nothing in this class calls it: only SetTimeout changes the
        /// flag, by writing the field directly.
        /// </summary>
        public bool TimeoutHandled { get { return timeoutHandled; } [MethodImpl(MethodImplOptions.NoInlining)] private set { timeoutHandled = value; } }

        /// <summary>
        /// Leaves status at Success, the error message null and CallerType at its default.
        /// </summary>
        public UserInterfaceRequestResponse()
        {
        }

        /// <summary>
        /// A response to a request that caller type asks (the enter-party-room wait the player may cancel).
        /// </summary>
        public UserInterfaceRequestResponse(ChampionSelectionProcedure.RequestMethodCallerType callerType)
        {
            // CallerType is get-only and set only here; responses built with the other
            // constructors keep its default value.
            CallerType = callerType;
        }

        public ChampionSelectionProcedure.RequestMethodCallerType CallerType { get; }

        /// <summary>
        /// A response with that error message: a Failure with one, a Success without (null).
        /// </summary>
        public UserInterfaceRequestResponse(string errorMessage)
        {
            // A non-null message marks the response as a Failure; with null the status stays
            // Success, so new UserInterfaceRequestResponse(null) reads as success.
            this.errorMessage = errorMessage;
            if (errorMessage != null)
                status = RequestStatus.Failure;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTimeout(bool timeoutHandled = false)
        {
            UserInterfaceRequestResponse response = this;
            if (response != null)
            {
                response.timeoutHandled = timeoutHandled;
                // Overwrites any earlier status, including Success or Failure.
                response.status = UserInterfaceRequestResponse.RequestStatus.Timeout;
                // Prefixes the current message: a null message gives just "Request timeout: ", and
                // calling SetTimeout twice adds the prefix twice.
                response.errorMessage = "Request timeout: " + errorMessage;
            }
        }
    }

    /// <summary>
    /// E must be a value type that implements IConvertible, which enums satisfy; SubStatus starts
    /// as default(E), an enum's zero value, until set.
    /// </summary>
    public class TransactionResponse<E> : UserInterfaceRequestResponse where E : struct, System.IConvertible
    {
        private E subStatus;
        public E SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }
    }

    /// <summary>
    /// Null until set; the list holds the names of the currencies the purchase lacked.
    /// </summary>
    public class GenericBuyTransactionResponse<E> : TransactionResponse<E> where E : struct, System.IConvertible
    {
        private List<string> missingCurrencies;
        public List<string> MissingCurrencies { [MethodImpl(MethodImplOptions.NoInlining)] get { return missingCurrencies; } set { missingCurrencies = value; } }
    }

    /// <summary>
    /// An untyped payload that the caller must cast to whatever the command returned.
    /// </summary>
    public class GameCmdResponse : UserInterfaceRequestResponse
    {
        private object responseObject;
        public object ResponseObject { [MethodImpl(MethodImplOptions.NoInlining)] get { return responseObject; } set { responseObject = value; } }
    }

    /// <summary>
    /// SubStatus starts at the enum's zero value until set.
    /// </summary>
    public class UserInterfaceRequestResponseUnequipGearStatus : UserInterfaceRequestResponse
    {
        private UnequipGearStatus subStatus;
        public UnequipGearStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }
    }

    public class BuyItemUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        /// <summary>
        /// Inside this class the name result means this private field and hides the base's int
        /// result property; code outside the class still reaches the base property, since the field
        /// is not accessible there.
        /// </summary>
        private ShopItem.BuyResult result;
        public ShopItem.BuyResult Result { [MethodImpl(MethodImplOptions.NoInlining)] get { return result; } set { result = value; } }

        private string shopId;
        public string ShopId { [MethodImpl(MethodImplOptions.NoInlining)] get { return shopId; } set { shopId = value; } }

        /// <summary>
        /// A public field, null until the handler fills it.
        /// </summary>
        public List<LevelRewardData> Rewards;

        private bool isIAP;
        public bool IsIAP { [MethodImpl(MethodImplOptions.NoInlining)] get { return isIAP; } set { isIAP = value; } }
    }

    /// <summary>
    /// Carries the same HeroDef, SkillUps and ChatInfo members as
    /// PowerUpUserInterfaceRequestResponse, but the two classes share no base class besides
    /// UserInterfaceRequestResponse, so code that handles both needs separate branches.
    /// </summary>
    public class EvolutionUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        private EvolutionStatus subStatus;
        public EvolutionStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }

        private HeroDef heroDef;
        public HeroDef HeroDef { [MethodImpl(MethodImplOptions.NoInlining)] get { return heroDef; } set { heroDef = value; } }

        /// <summary>
        /// Null until set; it lists the skills whose HUD position gained a level from the
        /// evolution.
        /// </summary>
        private List<SkillComponent.SkillHudPositionId> skillUps;
        public List<SkillComponent.SkillHudPositionId> SkillUps { [MethodImpl(MethodImplOptions.NoInlining)] get { return skillUps; } set { skillUps = value; } }

        private string chatInfo;
        public string ChatInfo { [MethodImpl(MethodImplOptions.NoInlining)] get { return chatInfo; } set { chatInfo = value; } }
    }

    /// <summary>
    /// Buy and refresh responses each carry their own black market result type in a field of the
    /// same name.
    /// </summary>
    public class BlackMarketBuyItemResponse : UserInterfaceRequestResponse
    {
        private BlackMarketOperationResult blackMarketStatus;
        public BlackMarketOperationResult BlackMarketStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return blackMarketStatus; } set { blackMarketStatus = value; } }
    }

    public class BlackMarketRefreshResponse : UserInterfaceRequestResponse
    {
        private BlackMarketRefreshResult blackMarketStatus;
        public BlackMarketRefreshResult BlackMarketStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return blackMarketStatus; } set { blackMarketStatus = value; } }
    }

    /// <summary>
    /// Adds to the evolution members the three button flags that the interface reads; all start
    /// false, so no button is requested until one is set.
    /// </summary>
    public class PowerUpUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        private PowerUpStatus subStatus;
        public PowerUpStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }

        private HeroDef heroDef;
        public HeroDef HeroDef { [MethodImpl(MethodImplOptions.NoInlining)] get { return heroDef; } set { heroDef = value; } }

        private List<SkillComponent.SkillHudPositionId> skillUps;
        public List<SkillComponent.SkillHudPositionId> SkillUps { [MethodImpl(MethodImplOptions.NoInlining)] get { return skillUps; } set { skillUps = value; } }

        private string chatInfo;
        public string ChatInfo { [MethodImpl(MethodImplOptions.NoInlining)] get { return chatInfo; } set { chatInfo = value; } }

        /// <summary>
        /// Which buttons the interface shows with the power-up's result: okay, yes/no, or the error one.
        /// </summary>
        private bool showOkayButton;
        public bool ShowOkayButton { [MethodImpl(MethodImplOptions.NoInlining)] get { return showOkayButton; } set { showOkayButton = value; } }

        private bool showYesNoButtons;
        public bool ShowYesNoButtons { [MethodImpl(MethodImplOptions.NoInlining)] get { return showYesNoButtons; } set { showYesNoButtons = value; } }

        private bool showErrorButton;
        public bool ShowErrorButton { [MethodImpl(MethodImplOptions.NoInlining)] get { return showErrorButton; } set { showErrorButton = value; } }
    }

    /// <summary>
    /// PowerUpSuccessed, NumLevelUps, NewGear and SubStats start at false, 0, null and their
    /// default until the handler sets them.
    /// </summary>
    public class GearPowerUpUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        private GearPowerUpStatus subStatus;
        public GearPowerUpStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }

        private bool powerUpSuccessed;
        public bool PowerUpSuccessed { [MethodImpl(MethodImplOptions.NoInlining)] get { return powerUpSuccessed; } set { powerUpSuccessed = value; } }

        private int numLevelUps;
        public int NumLevelUps { [MethodImpl(MethodImplOptions.NoInlining)] get { return numLevelUps; } set { numLevelUps = value; } }

        private GearInstance newGear;
        public GearInstance NewGear { [MethodImpl(MethodImplOptions.NoInlining)] get { return newGear; } set { newGear = value; } }

        private SubStats subStats;
        public SubStats SubStats { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStats; } set { subStats = value; } }

        private string chatInfo;
        public string ChatInfo { [MethodImpl(MethodImplOptions.NoInlining)] get { return chatInfo; } set { chatInfo = value; } }
    }

    /// <summary>
    /// Base of the claim and remove-all responses, so a handler typed on it accepts those as well
    /// and can read their SubStatus.
    /// </summary>
    public class InboxMessageResponse : UserInterfaceRequestResponse
    {
        private InboxMessage.ClaimResult subStatus;
        public InboxMessage.ClaimResult SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }
    }

    public class CaptchaResponse : UserInterfaceRequestResponse
    {
        private ClientCaptchaResult captcha;
        public ClientCaptchaResult Captcha { [MethodImpl(MethodImplOptions.NoInlining)] get { return captcha; } set { captcha = value; } }

        private CaptchaComponent.CaptchaSessionStatus sessionStatus;
        public CaptchaComponent.CaptchaSessionStatus SessionStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return sessionStatus; } set { sessionStatus = value; } }
    }

    public class CaptchaValidationResponse : UserInterfaceRequestResponse
    {
        private bool isValid;
        /// <summary>
        /// The public name differs from the field's; the value starts false, so an answer reads as
        /// invalid until it is set.
        /// </summary>
        public bool isValidAnswer { [MethodImpl(MethodImplOptions.NoInlining)] get { return isValid; } set { isValid = value; } }
    }

    /// <summary>
    /// Rewards is null until set; a claim-all response inherits it and SubStatus through this
    /// class.
    /// </summary>
    public class ClaimInboxMessageResponse : InboxMessageResponse
    {
        private List<LevelRewardData> rewards;
        public List<LevelRewardData> Rewards { [MethodImpl(MethodImplOptions.NoInlining)] get { return rewards; } set { rewards = value; } }
    }

    /// <summary>
    /// categoryList is null until set; its index order follows the category values, as its comment
    /// states.
    /// </summary>
    public class ClaimAllInboxMessagesResponse : ClaimInboxMessageResponse
    {
        /// <summary>
        /// What was claimed in each category, entry i for the category of value i.
        /// </summary>
        public List<CategoryClaim> categoryList;

        public class CategoryClaim
        {
            /// <summary>
            /// How many messages of the category were claimed.
            /// </summary>
            public string ClaimedMessages;
        }
    }

    /// <summary>
    /// Adds nothing to its base; it gives remove-all results a type of their own.
    /// </summary>
    public class RemoveAllReadMessagesResponse : InboxMessageResponse
    {
    }

    /// <summary>
    /// Given and mailed rewards are separate lists, both null until set.
    /// </summary>
    public class ClaimedSpendingEventMilestoneRewards : UserInterfaceRequestResponse
    {
        private List<LevelRewardData> givenRewards;
        public List<LevelRewardData> GivenRewards { [MethodImpl(MethodImplOptions.NoInlining)] get { return givenRewards; } set { givenRewards = value; } }
        private List<LevelRewardData> mailedRewards;
        public List<LevelRewardData> MailedRewards { [MethodImpl(MethodImplOptions.NoInlining)] get { return mailedRewards; } set { mailedRewards = value; } }

        /// <summary>
        /// The event the milestone rewards were claimed from.
        /// </summary>
        public string eventId;
    }

    public class DownloadIconUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        /// <summary>
        /// Null until the download sets it.
        /// </summary>
        public string IconPath;
    }

    /// <summary>
    /// NewHero is null until set.
    /// </summary>
    public class AwakeningUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        private AwakeningStatus subStatus;
        public AwakeningStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }

        private HeroDef newHero;
        public HeroDef NewHero { [MethodImpl(MethodImplOptions.NoInlining)] get { return newHero; } set { newHero = value; } }
    }

    public class ReviveRequestResponse : UserInterfaceRequestResponse
    {
        private ReviveStatus subStatus;
        public ReviveStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }
    }

    /// <summary>
    /// CurrencyType and CurrencyAmount start at null and 0 until the handler fills them.
    /// </summary>
    public class CollectSocialChestRequestResponse : UserInterfaceRequestResponse
    {
        private CollectSocialChestStatus subStatus;
        public CollectSocialChestStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }

        private string currencyType;
        public string CurrencyType { [MethodImpl(MethodImplOptions.NoInlining)] get { return currencyType; } set { currencyType = value; } }

        private int currencyAmount;
        public int CurrencyAmount { [MethodImpl(MethodImplOptions.NoInlining)] get { return currencyAmount; } set { currencyAmount = value; } }
    }

    /// <summary>
    /// The static Success and Failed properties build a new object on each access, so a caller can
    /// set itemUID on one without affecting others; neither sets itemUID, which stays 0.
    /// </summary>
    public class UnsummonRequestResponse : UserInterfaceRequestResponse
    {
        private UnsummonStatus subStatus;
        public UnsummonStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }

        /// <summary>
        /// The unique id of the unsummoned hero.
        /// </summary>
        public int itemUID;

        /// <summary>
        /// A new response that tells a done unsummon.
        /// </summary>
        public static UnsummonRequestResponse Success => new UnsummonRequestResponse { Status = RequestStatus.Success };

        /// <summary>
        /// A new response that tells a failed unsummon.
        /// </summary>
        public static UnsummonRequestResponse Failed => new UnsummonRequestResponse { Status = RequestStatus.Failure };
    }

    public class SetHeroPropertiesResponse : UserInterfaceRequestResponse
    {
        private SetHeroPropertiesStatus subStatus;
        public SetHeroPropertiesStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }
    }

    public class UpgradeOutfitResponse : UserInterfaceRequestResponse
    {
        /// <summary>
        /// Success is the zero value, so a new response's SubStatus already reads as Success before
        /// anything sets it.
        /// </summary>
        public enum UpgradeOutfitStatus
        {
            Success,
            InvalidOutfit,
            OutfitNotBought,
            AlreadyMaxLevel,
            NotEnoughCurrency,
        }

        private UpgradeOutfitStatus subStatus;
        public UpgradeOutfitStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }
    }

    public class EquipOutfitResponse : UserInterfaceRequestResponse
    {
        /// <summary>
        /// Success is the zero value, so a new response's SubStatus already reads as Success before
        /// anything sets it.
        /// </summary>
        public enum EquipOutfitStatus
        {
            Success,
            InvalidOutfit,
            InvalidHero,
            LockedOutfit,
        }
        private EquipOutfitStatus subStatus;
        public EquipOutfitStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }
    }

    /// <summary>
    /// SoftCurrency and HardCurrency start at 0 until set.
    /// </summary>
    public class IrisRedeemRequestResponse : UserInterfaceRequestResponse
    {
        private IrisRedeemStatus subStatus;
        public IrisRedeemStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }
        private int softCurrency;
        public int SoftCurrency { [MethodImpl(MethodImplOptions.NoInlining)] get { return softCurrency; } set { softCurrency = value; } }
        private int hardCurrency;
        public int HardCurrency { [MethodImpl(MethodImplOptions.NoInlining)] get { return hardCurrency; } set { hardCurrency = value; } }

        /// <summary>
        /// How a coupon's redeem ended.
        /// </summary>
        public enum IrisRedeemResult
        {
            SUCCESS,
            ERROR,
            CONNECTION_ERROR,
            INVALID_CODE,
            INVALID_DEVICE,
            ALREADY_USED,
        }

        /// <summary>
        /// Starts at SUCCESS, the enum's zero value, until set.
        /// </summary>
        public IrisRedeemResult Result { get; set; }

        /// <summary>
        /// The bundle the coupon gives; never null.
        /// </summary>
        public IrisBundleInfo BundleInfo = new IrisBundleInfo();

        /// <summary>
        /// The BundleInfo field initializer runs before either constructor's body, so both
        /// constructors leave it non-null.
        /// </summary>
        public IrisRedeemRequestResponse()
        {
        }

        /// <summary>
        /// A redeemed bundle: the coins and boosts the service answered with, and the equipable the
        /// profile's bundle gives (its IrisBundleItemId / IrisBundleRarityKey / IrisBundleLevelKey).
        /// </summary>
        public IrisRedeemRequestResponse(PlayerProfileComponent profile, int petCoins, int boosts, int freeCoins)
        {
            // The profile is dereferenced below, so a null profile makes this constructor throw.
            BundleInfo.PetCoins = petCoins;
            BundleInfo.Boosts = boosts;
            BundleInfo.FreeCoins = freeCoins;
            BundleInfo.ItemId = profile.IrisBundleItemId;
            BundleInfo.RarityKey = profile.IrisBundleRarityKey;
            BundleInfo.LevelKey = profile.IrisBundleLevelKey;
            // Built from the three fields just copied, so it must follow those assignments;
            // changing the profile later does not change it.
            BundleInfo.EquipableId = new EquipableId(BundleInfo.ItemId, BundleInfo.RarityKey, BundleInfo.LevelKey);
        }

        /// <summary>
        /// Item and Rewards stay null until set, while RewardCodes starts as an empty queue that is
        /// filled and read first in, first out.
        /// </summary>
        public class IrisBundleInfo
        {
            public int PetCoins;
            public int Boosts;
            public int FreeCoins;
            public string ItemId;
            public string RarityKey;
            public int LevelKey;
            public EquipableId EquipableId;

            /// <summary>
            /// The equipable given, once the profile's data of it is found.
            /// </summary>
            public Equipable Item;

            /// <summary>
            /// The coupon and the codes of its rewards, in the order redeemed.
            /// </summary>
            public Queue<string> RewardCodes = new Queue<string>();

            public LevelRewardData[] Rewards;
        }
    }

    public class TwitchRedeemRequestResponse : UserInterfaceRequestResponse
    {
        private TwitchRedeemStatus subStatus;
        public TwitchRedeemStatus SubStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return subStatus; } set { subStatus = value; } }
        /// <summary>
        /// A public field, null until the handler fills it.
        /// </summary>
        public List<LevelRewardData> Rewards;

        /// <summary>
        /// The bundle redeemed; never null.
        /// </summary>
        public TwitchBundleInfo BundleInfo = new TwitchBundleInfo();

        /// <summary>
        /// ScriptCode is null until set.
        /// </summary>
        public class TwitchBundleInfo
        {
            /// <summary>
            /// The coupon the bundle was redeemed with.
            /// </summary>
            public string ScriptCode;
        }
    }
}
