/*
 * Holds the client-side models for an online service's clan members, CRM configuration and in-app
 * purchase store. Json.NET fills ClanMember through its JsonProperty names, and
 * SortMembersByClanRank orders members by their rank string parsed into an enum type. Crm caches
 * one StandardCrm per session and credential, and loads it on first request. That section derives
 * from CrmSection, which stores the parsed JSON and its entity tag. The store types are built
 * top-down from a JToken: IapStoreData reads "items", and each IapStoreItem reads its own fields
 * and then builds its categories, bundle items and billing methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Collections;
using Ixtarex.Logs;
using System.Threading;

namespace Ixtarex.OnlinePlatform
{
/// <summary>
/// Json.NET can use the private setters below because each one carries a JsonProperty attribute;
/// properties without one are set only by code.
/// </summary>
public class ClanMember : ICustomProperties
{
    private Credential _Credential;
    [JsonProperty(PropertyName = "credential")]
    public Credential Credential { get { return _Credential; } private set { _Credential = value; } }

    /// <summary>
    /// FedId has no JsonProperty of its own; the private fedID setter fills it from the "fed_id"
    /// value.
    /// </summary>
    private Credential _FedId;
    public Credential FedId { get { return _FedId; } private set { _FedId = value; } }

    /// <summary>
    /// This is a write-only private member so that a plain "fed_id" string is wrapped in a
    /// Credential tagged FEDERATION_ID when the member is deserialized.
    /// </summary>
    [JsonProperty(PropertyName = "fed_id")]
    private string fedID { set { _FedId = new Credential(Credential.FEDERATION_ID, value); } }

    private string _displayName;
    [JsonProperty(PropertyName = "name")]
    public string Name { get { return _displayName; } set { _displayName = value; } }

    private int _secondsSinceLastStatusChange;
    /// <summary>
    /// With NullValueHandling.Ignore, a JSON null is skipped instead of being assigned to the int,
    /// so the value stays 0.
    /// </summary>
    [JsonProperty(PropertyName = "seconds_since_last_status_change", NullValueHandling = NullValueHandling.Ignore)]
    public int SecondsSinceLastStatusChange { get { return _secondsSinceLastStatusChange; } private set { _secondsSinceLastStatusChange = value; } }

    private string _statusLine;
    [JsonProperty(PropertyName = "status_line")]
    public string StatusLine { get { return _statusLine; } private set { _statusLine = value; } }

    private string _gameProductId;
    [JsonProperty(PropertyName = "game")]
    public string GameProductId { get { return _gameProductId; } private set { _gameProductId = value; } }

    private string _avatarUrl;
    [JsonProperty(PropertyName = "avatar")]
    public string AvatarUrl { get { return _avatarUrl; } private set { _avatarUrl = value; } }

    private bool _status;
    /// <summary>
    /// This is write-only: the received flag is stored in _status, and no getter reads it here.
    /// </summary>
    [JsonProperty(PropertyName = "online")]
    public bool Online { set { _status = value; } }

    private bool _isUnderCOPPA_GDPRRestriction;
    /// <summary>
    /// The next three properties have no JsonProperty, so only code that assigns them directly
    /// gives them values.
    /// </summary>
    public bool IsUnderCOPPA_GDPRRestriction { set { _isUnderCOPPA_GDPRRestriction = value; } }

    private bool _chat;
    public bool isChatUnlocked { set { _chat = value; } }

    private int _score;
    public int Score { set { _score = value; } }

    private string _rank;
    public string Rank { get { return _rank; } set { _rank = value; } }

    private string _state;
    /// <summary>
    /// The member's state as the service sends it: a JSON object of its values as text; null
    /// when none was sent.
    /// </summary>
    [JsonProperty(PropertyName = "state")]
    public string State { get { return _state; } private set { _state = value; } }

    /// <summary>
    /// This stays null until the internal setter assigns it; LastLogin, Level and Data check for
    /// null, but MergeClanMember does not.
    /// </summary>
    private CustomProperties customProperties;
    public CustomProperties CustomProperties
    {
        get { return customProperties; }
        internal set { customProperties = value; }
    }

    /// <summary>
    /// The member's custom properties as one JSON object (empty when it has none).
    /// </summary>
    [JsonIgnore]
    public string Data
    {
        // Each property becomes a key/value pair, so a member with only "level" = 3 gives
        // {"level":3}. A member with no custom properties gives "{}".
        get { return JsonConvert.SerializeObject(customProperties == null ? new Dictionary<string, object>() : customProperties.ToDictionary(property => property.Key, property => property.Value)); }
    }

    internal ClanMember() { }

    /// <summary>
    /// A member known only by its federation id (a clan's member list sent as bare ids).
    /// </summary>
    internal ClanMember(string fedId)
    {
        // Only FedId is set here; Credential, Name and the other fields keep their defaults until
        // something fills them.
        _FedId = new Credential(Credential.FEDERATION_ID, fedId);
    }

    /// <summary>
    /// Only custom properties, avatar, rank and game are taken from other; the credential, status
    /// line and online state keep their current values. customProperties must already be set, or
    /// the call throws NullReferenceException.
    /// </summary>
    /// <summary>
    /// The member's last login time stamp: its "_last_login" custom property (the clan's member
    /// states write it there), 0 when it has none.
    /// </summary>
    public long LastLogin
    {
        get
        {
            long lastLogin;
            // This gives 0 both when there are no custom properties and when GetValue reports that
            // it found no "_last_login" value.
            return customProperties != null && customProperties.GetValue("_last_login", out lastLogin) ? lastLogin : 0;
        }
    }

    /// <summary>
    /// The member's player level: its "level" custom property, 0 when it has none.
    /// </summary>
    [JsonIgnore]
    public int Level
    {
        get
        {
            int level;
            // This works the same way as LastLogin: a missing or unreadable "level" counts as 0.
            return customProperties != null && customProperties.GetValue("level", out level) ? level : 0;
        }
    }

    /// <summary>
    /// Avatar, rank and game are copied as they are, so a null on other overwrites a value this
    /// member already had. other must not be null.
    /// </summary>
    public void MergeClanMember(ClanMember other)
    {
        customProperties.Merge(other.CustomProperties);
        _avatarUrl = other._avatarUrl;
        _rank = other._rank;
        _gameProductId = other._gameProductId;
    }
}

public partial class SortMembersByClanRank : IComparer<ClanMember>
{
    /// <summary>
    /// clanRankType is the enum type whose member names are matched against ClanMember.Rank.
    /// </summary>
    private Type clanRankType;
    private int DefaultValue;

    public SortMembersByClanRank(Type clanRankType)
    {
        this.clanRankType = clanRankType;
    }

    /// <summary>
    /// Orders by the value the rank names in the rank type (an enum); a rank it does not name
    /// counts as DefaultValue.
    /// </summary>
    public int Compare(ClanMember x, ClanMember y)
    {
        // The sort is ascending by numeric rank value. With an enum Member = 0, Officer = 1,
        // Leader = 2, comparing a Leader to a Member gives 2.CompareTo(0) > 0, so the Leader sorts
        // after the Member.
        return RankValue(x).CompareTo(RankValue(y));
    }

    private int RankValue(ClanMember member)
    {
        object value;
        // Null members, empty ranks and unparsable ranks all fall back to DefaultValue. The parse
        // ignores case, so "officer" matches Officer, and Enum.TryParse also accepts numeric text
        // such as "2".
        if (member == null || string.IsNullOrEmpty(member.Rank) || !Enum.TryParse(clanRankType, member.Rank, true, out value))
        {
            return DefaultValue;
        }
        return Convert.ToInt32(value);
    }
}

/// <summary>
/// A Crm ties a session and credential to a single cached standard configuration section.
/// </summary>
public class Crm
{
    private Session _session;
    public Session Session { get { return _session; } private set { _session = value; } }

    private Credential _credential;
    public Credential Credential { get { return _credential; } private set { _credential = value; } }

    private StandardCrm standardConfiguration;

    /// <summary>
    /// Raised once a CRM's standard configuration is loaded for the first time.
    /// </summary>
    public static event EventHandler Initialized;

    /// <summary>
    /// The first call that loads the section keeps it (then Initialized is raised). Later calls
    /// return the kept instance and fetch again only when reload is true.
    /// </summary>
    public async Task<StandardCrm> Standard(bool reload, CancellationToken ct)
    {
        // The new section is stored only after LoadAsync finishes. If loading throws or is
        // cancelled, nothing is cached and the next call starts again with a fresh instance.
        if (standardConfiguration == null)
        {
            var standard = new StandardCrm(this);
            await standard.LoadAsync(ct);
            standardConfiguration = standard;
            // The event is static, so handlers receive every Crm as the sender, once per Crm that
            // loads.
            Initialized?.Invoke(this, EventArgs.Empty);
        }
        else if (reload)
        {
            // A reload refreshes the same instance in place, so callers already holding it see the
            // new values, and Initialized is not raised again.
            await standardConfiguration.LoadAsync(ct);
        }

        return standardConfiguration;
    }

    internal Crm(Session session, Credential credential)
    {
        _session = session;
        _credential = credential;
    }
}

/// <summary>
/// Subclasses store their loaded configuration through SetConfig or ConfigString. IsLoaded is false
/// until the first successful SetConfig.
/// </summary>
public abstract class CrmSection
{
    internal Crm Config;

    private string _selector;
    public string Selector { get { return _selector; } private set { _selector = value; } }
    /// <summary>
    /// This forwards to the owning Crm, so Config must be set before Session is read.
    /// </summary>
    public Session Session { get { return Config.Session; } }

    private bool _isLoaded;
    public bool IsLoaded { get { return _isLoaded; } protected set { _isLoaded = value; } }

    private JObject _jsonConfig;
    public JObject JsonConfig { get { return _jsonConfig; } protected set { _jsonConfig = value; } }

    private EntityTagHeaderValue _etag;
    /// <summary>
    /// The private setter means only SetConfig can change the tag.
    /// </summary>
    protected EntityTagHeaderValue Etag { get { return _etag; } private set { _etag = value; } }

    protected CrmSection(Crm crm, string selector)
    {
        this.Config = crm;
        this.Selector = selector;
        this.IsLoaded = false;
    }

    protected virtual string ConfigString
    {
        // Assigning through ConfigString always clears the stored entity tag, because it passes
        // null.
        set { SetConfig(value, null); }
    }

    protected void SetConfig(string config, EntityTagHeaderValue etag)
    {
        // Parsing comes first, so invalid or non-object JSON throws before anything is assigned.
        // JsonConfig, Etag and IsLoaded then keep their previous values.
        JsonConfig = JObject.Parse(config);
        Etag = etag;
        IsLoaded = true;
    }
}

public class IapPromoData
{
    private DateTime _endTime;
    public DateTime EndTime
    {
        get { return _endTime; }
        private set { _endTime = value; }
    }

    private string _description;
    public string Description
    {
        get { return _description; }
        private set { _description = value; }
    }

    public IapPromoData(DateTime endTime, string description)
    {
        this._endTime = endTime;
        this._description = description;
    }
}

public class IapCategory
{
    /// <summary>
    /// The category is kept as the raw token, so any JSON element type is accepted.
    /// </summary>
    private JToken _json;
    public JToken Json
    {
        get { return _json; }
        protected set { _json = value; }
    }

    public IapCategory(JToken token)
    {
        _json = token;
    }
}

public class IapBundleItem
{
    private JObject _json;
    public JObject Json
    {
        get { return _json; }
        protected set { _json = value; }
    }

    private string _item;
    public string Item
    {
        get { return _item; }
        private set { _item = value; }
    }

    private int _quantity;
    public int Quantity
    {
        get { return _quantity; }
        private set { _quantity = value; }
    }

    private int? _replacedQuantity;
    public int? ReplacedQuantity
    {
        get { return _replacedQuantity; }
        private set { _replacedQuantity = value; }
    }

    private int _bonusQuantity;
    public int BonusQuantity
    {
        get { return _bonusQuantity; }
        private set { _bonusQuantity = value; }
    }

    private float _bonusQuantityPercentage;
    public float BonusQuantityPercentage
    {
        get { return _bonusQuantityPercentage; }
        private set { _bonusQuantityPercentage = value; }
    }

    public IapBundleItem(JObject obj)
    {
        _json = obj;
        Parse();
    }

    private void Parse()
    {
        // JToken.Value returns the type's default for a missing key, so an absent "quantity" or
        // "bonusQuantity" gives 0.
        _item = _json.Value<String>("item");
        _quantity = _json.Value<int>("quantity");
        // Reading this as int? lets callers tell a missing "replacedQuantity" (null) apart from an
        // explicit 0.
        _replacedQuantity = _json.Value<int?>("replacedQuantity");
        _bonusQuantity = _json.Value<int>("bonusQuantity");
        _bonusQuantityPercentage = _json.Value<float>("bonusQuantityPercentage");
    }
}

public class IapBillingMethod
{
    private JObject _json;
    public JObject Json
    {
        get { return _json; }
        protected set { _json = value; }
    }

    private string _name;
    public string Name
    {
        get { return _name; }
        private set { _name = value; }
    }

    private string _type;
    public string Type
    {
        get { return _type; }
        private set { _type = value; }
    }

    private string _contentId;
    public string ContentId
    {
        get { return _contentId; }
        private set { _contentId = value; }
    }

    private string _replacedContentId;
    public string ReplacedContentId
    {
        get { return _replacedContentId; }
        private set { _replacedContentId = value; }
    }

    private float _price;
    public float Price
    {
        get { return _price; }
        private set { _price = value; }
    }

    private float? _replacedPrice;
    public float? ReplacedPrice
    {
        private set { _replacedPrice = value; }
        get { return _replacedPrice; }
    }

    private string _displayPrice;
    public string DisplayPrice
    {
        get { return _displayPrice; }
        private set { _displayPrice = value; }
    }

    private string _replacedDisplayPrice;
    public string ReplacedDisplayPrice
    {
        get { return _replacedDisplayPrice; }
        private set { _replacedDisplayPrice = value; }
    }

    private string _currency;
    public string Currency
    {
        get { return _currency; }
        private set { _currency = value; }
    }

    private string _currencySymbol;
    public string CurrencySymbol
    {
        get { return _currencySymbol; }
        private set { _currencySymbol = value; }
    }

    private float _multiplier;
    public float Multiplier
    {
        get { return _multiplier; }
        private set { _multiplier = value; }
    }

    private float _bonusPrice;
    public float BonusPrice
    {
        get { return _bonusPrice; }
        private set { _bonusPrice = value; }
    }

    private float _bonus;
    public float BonusPricePercentage
    {
        get { return _bonus; }
        private set { _bonus = value; }
    }

    public IapBillingMethod(JObject obj)
    {
        _json = obj;
        Parse();
    }

    /// <summary>
    /// The JSON keys mix camelCase and snake_case, and several differ from the property names. For
    /// example, "cc_code" fills Currency and "bonus_percentage" fills BonusPricePercentage.
    /// </summary>
    private void Parse()
    {
        _name = _json.Value<String>("name");
        _type = _json.Value<String>("type");
        _contentId = _json.Value<String>("contentId");
        _replacedContentId = _json.Value<String>("replacedContentId");
        _price = _json.Value<float>("price");
        // A missing "rep_price" gives null rather than 0, which keeps it distinct from a real zero
        // price. The float fields without "?" fall back to 0.
        _replacedPrice = _json.Value<float?>("rep_price");
        _displayPrice = _json.Value<String>("display_price");
        _replacedDisplayPrice = _json.Value<String>("rep_display_price");
        _currency = _json.Value<String>("cc_code");
        _currencySymbol = _json.Value<String>("cc_sign");
        _multiplier = _json.Value<float>("cc_multiplier");
        _bonusPrice = _json.Value<float>("bonus_value");
        _bonus = _json.Value<float>("bonus_percentage");
    }
}

public class IapStoreItem
{
    private JObject _json;
    public JObject Json
    {
        get { return _json; }
        protected set { _json = value; }
    }

    private string _id;
    public string Id
    {
        get { return _id; }
        protected set { _id = value; }
    }

    private string _entryId;
    public string EntryId
    {
        get { return _entryId; }
        protected set { _entryId = value; }
    }

    private string _name;
    public string Name
    {
        get { return _name; }
        protected set { _name = value; }
    }

    private string _description;
    public string Description
    {
        get { return _description; }
        protected set { _description = value; }
    }

    private int? _cid;
    public int? CID
    {
        get { return _cid; }
        protected set { _cid = value; }
    }

    private int? _sku;
    public int? SKU
    {
        get { return _sku; }
        protected set { _sku = value; }
    }

    private string _tier;
    public string Tier
    {
        get { return _tier; }
        protected set { _tier = value; }
    }

    private bool _hidden;
    public bool Hidden
    {
        get { return _hidden; }
        protected set { _hidden = value; }
    }

    private string _icon;
    public string Icon
    {
        get { return _icon; }
        protected set { _icon = value; }
    }

    private int _quantity;
    public int Quantity
    {
        get { return _quantity; }
        protected set { _quantity = value; }
    }

    private string _itemType;
    public string ItemType
    {
        get { return _itemType; }
        protected set { _itemType = value; }
    }

    private List<IapCategory> _categories;
    public List<IapCategory> Categories
    {
        get { return _categories; }
        protected set { _categories = value; }
    }

    private List<IapBundleItem> _bundleItems;
    public List<IapBundleItem> BundleItems
    {
        get { return _bundleItems; }
        protected set { _bundleItems = value; }
    }

    private List<IapBillingMethod> _billingMethods;
    public List<IapBillingMethod> BillingMethods
    {
        get { return _billingMethods; }
        protected set { _billingMethods = value; }
    }

    private IapPromoData _promoData;
    public IapPromoData PromoData
    {
        get { return _promoData; }
        private set { _promoData = value; }
    }

    public IapStoreItem(JObject obj)
    {
        _json = obj;
        Parse();
    }

    private void Parse()
    {
        _id = _json.Value<String>("id");
        _entryId = _json.Value<String>("entryId");
        _name = _json.Value<String>("name");
        _description = _json.Value<String>("description");
        // cid and sku are nullable, so their absence is kept as null; a missing "hidden" reads as
        // false.
        _cid = _json.Value<int?>("cid");
        _sku = _json.Value<int?>("sku");
        _tier = _json.Value<String>("tier");
        _hidden = _json.Value<Boolean>("hidden");
        _icon = _json.Value<String>("icon");
        // The item quantity comes from the "vc_earned" key, not from "quantity".
        _quantity = _json.Value<int>("vc_earned");
        _itemType = _json.Value<String>("type");

        // Each list is created only when its array key is present. Without the key the property
        // stays null rather than empty, so callers must check for null.
        JArray categories = _json.Value<JArray>("categories");
        if (categories != null)
        {
            _categories = new List<IapCategory>();
            foreach (JToken cat in categories)
                _categories.Add(new IapCategory(cat));
        }

        JArray bundles = _json.Value<JArray>("bundles");
        if (bundles != null)
        {
            _bundleItems = new List<IapBundleItem>();
            // Each element is cast to JObject, so a bundle entry that is not a JSON object throws
            // InvalidCastException and stops the whole item's parse.
            foreach (JObject bundle in bundles)
                _bundleItems.Add(new IapBundleItem(bundle));
        }

        JArray billingMethods = _json.Value<JArray>("billingMethods");
        if (billingMethods != null)
        {
            _billingMethods = new List<IapBillingMethod>();
            // Billing methods follow the same rule as bundles: every entry must be a JSON object.
            foreach (JObject bMethod in billingMethods)
                _billingMethods.Add(new IapBillingMethod(bMethod));
        }
    }
}

public partial class IapStoreData
{
    protected List<IapStoreItem> mItems;
    /// <summary>
    /// The list is exposed through a read-only interface, and it is the same list instance, not a
    /// copy.
    /// </summary>
    public IReadOnlyList<IapStoreItem> Items { get { return mItems; } }

    /// <summary>
    /// The query is lazy, so it is re-evaluated against the current mItems each time it is
    /// enumerated.
    /// </summary>
    public IEnumerable<IapStoreItem> AvailableItems { get { return mItems.Where(item => !item.Hidden); } }

    private IapPromoData _promoData;
    public IapPromoData PromoData { get { return _promoData; } private set { _promoData = value; } }

    public IapStoreData(JToken iapStoreConfiguration)
    {
        this.mItems = new List<IapStoreItem>();
        // The configuration must carry an "items" array; without it, Value returns null and the
        // foreach throws.
        foreach (var iapObj in iapStoreConfiguration.Value<JArray>("items"))
        {
            // The "as" cast turns a non-object element into null, and IapStoreItem then fails
            // while parsing it.
            mItems.Add(new IapStoreItem(iapObj as JObject));
        }
    }
}
}
