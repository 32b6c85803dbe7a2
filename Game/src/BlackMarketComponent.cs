/*
 * Loads the black market tables into slot upgrade costs, a refresh cost and per-definition loot
 * tables, and sends open, buy-item and buy-slot commands to the game server. OnCreate subscribes
 * to the loader before loading and then parses the current database once, so later table changes
 * re-run the same parse; OnDestroy unloads it. All three public requests go through
 * SendBlackMarketCommand, which turns a missing command component or an unreadable reply into the
 * failure result its caller builds. Data types for slots and results sit alongside the component.
 */
using System;
using System.Collections.Generic;
using Game.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Open result that also carries a refresh result in SubResult.
    /// </summary>
    public class OpenBlackMarketResult : TransactionResult
    {
        private BlackMarketRefreshResult subResult;
        public BlackMarketRefreshResult SubResult
        {
            get { return subResult; }
            set { subResult = value; }
        }
    }

    //===================================
    public class BlackMarketSlot
    {
        private bool available;
        public bool Available
        {
            get { return available; }
            set { available = value; }
        }

        private int sellPrice;
        public int SellPrice
        {
            get { return sellPrice; }
            set { sellPrice = value; }
        }

        private LevelRewardData item;
        public LevelRewardData Item
        {
            get { return item; }
            set { item = value; }
        }
    }

    //===========================
    public class BlackMarketBuySlotResponse : UserInterfaceRequestResponse
    {
        /// <summary>
        /// Write-only property: it can be set, for example by ToObject when a reply is read as this
        /// type, but nothing outside the class can read it.
        /// </summary>
        private BuyBlackMarketSlotResult subStatus;
        public BuyBlackMarketSlotResult SubStatus
        {
            set
            {
                subStatus = value;
            }
        }
    }

    //===================================
    [Component("Meta/BlackMarket")]
    public class BlackMarketComponent : Component, IFastAccess
    {

        /// <summary>
        /// Per-currency amounts for one slot upgrade; Cost is write-only and filled from the
        /// table's int dictionary.
        /// </summary>
        public class SlotCost
        {
            Dictionary<string, int> cost;
            public Dictionary<string, int> Cost
            {
                set { cost = value; }
            }
        }
        //----------------------
        List<SlotCost> blackMarketSlotUpgradeCost = new List<SlotCost>();
        public List<SlotCost> BlackMarketSlotUpgradeCost
        {
            get { return blackMarketSlotUpgradeCost; }
        }

        /// <summary>
        /// Private setter, so only table parsing assigns it; it keeps its previous value when no
        /// row past index 1 is read.
        /// </summary>
        [TemplateIgnore(true)]
        public CurrencyCost RefreshCost { get; private set; }

        //----------------------------------

        public class BlackMarketDef
        {
            /// <summary>
            /// Each definition comes from one subtable: MaxLevel from its first row, loot entries
            /// from the rest.
            /// </summary>
            int maxLevel;
            public int MaxLevel
            {
                set { maxLevel = value; }
            }

            List<LootTableData> lootTable;
            public List<LootTableData> LootTable
            {
                set { lootTable = value; }
            }

            LootTableData test;
            public LootTableData Test
            {
                set { test = value; }
            }
        }
        //--------------------------

        List<BlackMarketDef> blackMarketDefinitions;
        /// <summary>
        /// Holds the loaded database; OnDestroy releases its data through it.
        /// </summary>
        DatabaseLoader blackMarketDatabaseLoader;

        //-----------------------------------
        protected override void OnCreate()
        {
            blackMarketDatabaseLoader = new DatabaseLoader();
            // Subscribed before Load so table changes the loader reports re-run the parse.
            blackMarketDatabaseLoader.TablesChanged += BlackMarketDatabaseChanged;
            blackMarketDatabaseLoader.Load("Meta/BlackMarket", World);
            // Parses once with whatever database Load left; the handler ignores null, so a failed
            // load keeps the defaults.
            BlackMarketDatabaseChanged(blackMarketDatabaseLoader.Database);
        }
        //----------------------------------
        protected override void OnDestroy()
        {
            Database blackMarketDatabase = blackMarketDatabaseLoader.Database;
            // The database is unloaded and the loader reference dropped only when a database
            // exists; otherwise the reference stays.
            if (blackMarketDatabase != null)
            {
                blackMarketDatabase.ReleaseAndUnloadData();
                blackMarketDatabaseLoader = null;
            }
        }

        //-------------------------------------

        void BlackMarketDatabaseChanged(Database database)
        {
            // A null database leaves all previously parsed data untouched.
            if (database == null)
                return;

            // Cleared first so a reload replaces the slot costs instead of appending to them.
            BlackMarketSlotUpgradeCost.Clear();
            SlotCost currentSlotCost = new SlotCost();
            // Row 0 is never read, and parsing stops at the first empty row, so rows after it are
            // ignored.
            for (int i = 1; i < database.Rows.Count; i++)
            {
                if (database.Rows[i].IsEmpty())
                    break;

                // Every row from index 2 on overwrites RefreshCost, so the last non-empty one
                // wins; with rows 1 to 3 filled, row 3's column 1 becomes the refresh cost.
                if (i > 1)
                {
                    RefreshCost = CurrencyCost.Parse((string)database.Rows[i][1]);
                }
                else
                {
                    // Row 1 column 1 is split with ';' and ':' into a string-to-int dictionary;
                    // only this single SlotCost is added, so the list holds at most one entry.
                    currentSlotCost.Cost = Utility.ParseIntDictionary(database.Rows[i][1], ';', ':');
                    BlackMarketSlotUpgradeCost.Add(currentSlotCost);
                }
            }
            // Definitions are rebuilt only when subtables exist; otherwise the earlier list is
            // kept.
            if (database.SubTables != null)
            {
                blackMarketDefinitions = new List<BlackMarketDef>();
                foreach (var asd in database.SubTables)
                {
                    BlackMarketDef tempDef = new BlackMarketDef();
                    List<LootTableData> lootEntries = new List<LootTableData>();
                    // Assigned before filling; the same list object receives the entries added
                    // below.
                    tempDef.LootTable = lootEntries;
                    Database.SubTable table = asd.Value;
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            // Unboxing cast: the cell must hold exactly a boxed int, or an
                            // InvalidCastException is thrown.
                            tempDef.MaxLevel = (int)table.Rows[i]["value"];
                        }
                        else
                        {
                            LootTableData newLootTable = new GenericLootTableData();
                            // The cell must be a boxed sbyte, which is then converted to the enum;
                            // any other stored type throws InvalidCastException.
                            newLootTable.Category = (LootTableDataCategory)(sbyte)table.Rows[i]["category"];
                            newLootTable.Type = (string)table.Rows[i]["type"];
                            newLootTable.Id = (string)table.Rows[i]["id"];
                            newLootTable.Count = (int)table.Rows[i]["count"];
                            newLootTable.Probability = (int)table.Rows[i]["probability"];
                            newLootTable.Weight = (int)table.Rows[i]["weight"];
                            lootEntries.Add(newLootTable);
                        }
                    }
                    blackMarketDefinitions.Add(tempDef);
                }
            }
        }
        /// <summary>
        /// Asks the game server to open the black market, refreshing its offers when forceRefresh (game command
        /// gameCmdLocalOpenBlackMarket, parameter 1 or 0); callback gets the reply as an OpenBlackMarketResult, a
        /// server error when no reply came.
        /// </summary>
        public void OpenBlackMarket(bool forceRefresh, Action<OpenBlackMarketResult> callback = null)
        {
            SendBlackMarketCommand<OpenBlackMarketResult>("gameCmdLocalOpenBlackMarket", forceRefresh ? "1" : "0", callback,
                () => new OpenBlackMarketResult { ServerError = true, ErrorMessage = "Null response" });
        }

        /// <summary>
        /// Asks the game server to buy the black market's offer at index (game command gameCmdLocalBuyBlackMarketItem);
        /// callback gets the reply, a failure when no reply came.
        /// </summary>
        public void BuyBlackMarketItem(int index, Action<UserInterfaceRequestResponse> callback = null)
        {
            SendBlackMarketCommand<UserInterfaceRequestResponse>("gameCmdLocalBuyBlackMarketItem", index.ToString(), callback,
                () => new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "Null response" });
        }

        /// <summary>
        /// Asks the game server to buy one more black market slot (game command gameCmdLocalBuyBlackMarketSlot);
        /// callback gets the reply as a BlackMarketBuySlotResponse, a failure when no reply came.
        /// </summary>
        public void BuyBlackMarketSlot(Action<UserInterfaceRequestResponse> callback = null)
        {
            // An Action<UserInterfaceRequestResponse> is accepted where
            // Action<BlackMarketBuySlotResponse> is expected because Action is contravariant, so
            // the reply is read as the slot response type.
            SendBlackMarketCommand<BlackMarketBuySlotResponse>("gameCmdLocalBuyBlackMarketSlot", null, callback,
                () => new BlackMarketBuySlotResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "Null response" });
        }

        /// <summary>
        /// Sends a black market command through the game definition's GameCmdComponent (RULING 5) and hands the
        /// callback its reply read as T (by the result's property names), else failed().
        /// </summary>
        void SendBlackMarketCommand<T>(string command, string parameters, Action<T> callback, Func<T> failed) where T : class
        {
            // Null-conditional chain: a missing application, game definition or component all lead
            // to the failure path below.
            GameCmdComponent gamecmd = GameApplication.Instance?.GameDefinition?.GetComponent<GameCmdComponent>(true);
            if (gamecmd == null)
            {
                // Failure is reported synchronously, before this method returns.
                callback?.Invoke(failed());
                return;
            }
            // A null parameter string is replaced by the component's strGameCmdResponseInvalidId
            // value.
            gamecmd.CallReliableAndTransaction(command, parameters ?? gamecmd.strGameCmdResponseInvalidId, response =>
            {
                // Without a callback the command is still sent and its reply dropped.
                if (callback == null)
                    return;
                T result = response as T;
                // When the reply is not already a T, a GameCmdResponse holding a JToken is
                // converted with ToObject; anything else ends in failed().
                if (result == null && response is GameCmdResponse reply && reply.ResponseObject is JToken token)
                    result = token.ToObject<T>();
                callback(result ?? failed());
            });
        }

        /// <summary>
        /// Every token is accepted and ignored: both branches only break, so no state changes.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0:
                    break;

                default:
                    break;
            }
        }
    }
}
