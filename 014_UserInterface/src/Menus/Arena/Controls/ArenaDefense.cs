using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.OnlinePlatform;

using Game.State;

using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortrait;
using UserInterface.Managers;
using UserInterface.Data;
using UserInterface.Controls.ChampionPortraitItem;
using static Game.PlayerProfileComponent;

namespace UserInterface.Menus.Arena.Controls
{
    [FastAccessProvider]
    public partial class ArenaDefense : ContainerBase
    {
        /// <summary>
        /// This is assigned in Init. The DefenseLoadout setter reads it, so Init sets it before
        /// assigning the loadout.
        /// </summary>
        private InventoryBridge _inventoryBridge;

        #region Mediator Display
        /// <summary>
        /// Fills the team slots from a saved loadout. The leader goes in the slot with ID 5.
        /// Non-empty tiles take slots 1, 2, 3 and so on, in tile order.
        /// </summary>
        public Game.PlayerProfileComponent.Loadout DefenseLoadout
        {
            set
            {
                int defenseIndex = 0;
                Loadout loadout = value;

                var championList = _inventoryBridge.GetChampionCollection(ChampionFilter.ID_DESC);

                if (loadout.Leader != null && loadout.Leader.ContentId > 0)
                {
                    var championVO = championList.Find(x => x.ChampionID == loadout.Leader.ContentId);
                    if (championVO != null)
                    {
                        var teamItem = mc_leaderHolder.GetChildByID<ChampionPortraitTeamItem>(5);
                        teamItem.Visible = true;
                        if (teamItem != null)
                            teamItem.ChampionVO = championVO;
                    }

                    // TeamLeaderIndex holds the leader's champion ID, not a list position.
                    TeamLeaderIndex = loadout.Leader.ContentId;
                    RefreshLeaderSkill();
                }

                for (int i = 0; i < loadout.Tile.Length; i++)
                {
                    if (loadout.Tile[i] != null && loadout.Tile[i].ContentId > 0)
                    {
                        // The counter moves on for every non-empty tile, even one whose champion
                        // is not in the collection. So a missing champion leaves its slot empty
                        // and does not shift the champions after it.
                        defenseIndex++;
                        var championVO = championList.Find(x => x.ChampionID == loadout.Tile[i].ContentId);
                        if (championVO != null)
                        {
                            var teamItem = mc_leaderHolder.GetChildByID<ChampionPortraitTeamItem>(defenseIndex);
                            PreChooseItem(championVO, teamItem);
                            if (teamItem != null)
                            {
                                teamItem.ChampionVO = championVO;
                            }
                        }
                    }
                }

                RefreshButtonState();
            }
        }
        #endregion

        /// <summary>
        /// Both selection lists are cleared, because positions from the old filter order would
        /// point to other champions.
        /// </summary>
        public ChampionFilter Filter
        {
            set
            {
                SelectedIDs.Clear();
                SelectedIndexes.Clear();
                _championFilter = value;
                RefreshDisplay();
            }
        }

        public List<ChampionVO> Champions { get; private set; }

        /// <summary>
        /// The leader's champion ID. -1 means no leader is chosen, and it keeps the save button
        /// disabled.
        /// </summary>
        public int TeamLeaderIndex { get; private set; }

        public int TotalLeaders { get; private set; }

        private List<int> _selectedIndexes;

        private List<int> _selectedIDs;

        private ChampionFilter _championFilter;

        private List<ChampionVO> _userChampionList;
        /// <summary>
        /// Saved through PlayerData once the defense is stored on the server.
        /// </summary>
        private int _preservedSelectedTroopIndex;
        private int _preservedChampionIndex;

        // Containers
        private Sprite mc_leaderHolder;
        // TextFields
        private TextBase tf_leaderSkillLabel;
        private TextBase tf_leaderSkillValue;

        public ArenaDefense() : base()
        {
            #region Container

            this.mc_leaderHolder.Cast<Sprite>();

            #endregion

            #region Text Field

            this.tf_leaderSkillLabel.Cast<TextBase>().SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL));
            this.tf_leaderSkillValue.Cast<TextBase>();

            #endregion
        }

        /// <summary>
        /// Order matters: the bridge first, then the loadout (its setter uses the bridge), then the
        /// leader limit, then the listeners.
        /// </summary>
        protected override void Init()
        {
            _inventoryBridge = Root.BridgeController.InventoryBridge;

            var configLoadout = Root.BridgeController.PlayerProfile.CurrentPlayer.GetDefenseLoadout(Root.BridgeController.GameState);
            DefenseLoadout = configLoadout;
            TotalLeaders = Root.BridgeController.AsyncPVPBridge.GetArenaMaxLeadersCount();
            RegisterEventListeners();
        }

        protected override void Destroy()
        {
            UnregisterEventListeners();
        }

        protected override void RegisterEventListeners()
        {
            var btn_Defense = GetChildByName("btn_Defense") as ButtonBase;
            btn_Defense.AddEventListener(TouchEvent.Tap, new TouchInputEvent.TouchInputDelegate(SetDefenseTouchEndHandler), false, 0);

            #region TileList
            var list_Champions = GetChildByName("list_Champions") as TileList;
            list_Champions.AddEventListener(ListViewEvent.DataRequested, new ListViewEvent.ListViewDataDelegate(this.ChampionsItemDataHandler), false);
            list_Champions.AddEventListener(ListViewEvent.SelectedItem, new ListViewEvent.ListViewDataDelegate(this.ChampionsItemSelectHandler), false);
            list_Champions.AddEventListener(ListViewEvent.DeselectedItem, new ListViewEvent.ListViewDataDelegate(this.ChampionsItemDeselectHandler), false);
            list_Champions.AddEventListener(ListViewEvent.HoldItem, new ListViewEvent.ListViewDataDelegate(this.ChampionsItemHoldHandler), false);
            // The champion list is sized from the current filter's item count.
            list_Champions.DataCount = _championFilter.GetItemCount();

            var list_Team = GetChildByName("list_Team") as TileList;
            list_Team.AddEventListener(ListViewEvent.TouchEndItem, this.TeamItemTouchEndHandler, false);
            list_Team.AddEventListener(ListViewEvent.DataRequested, this.TeamItemDataHandler, false, 0);
            list_Team.AddEventListener(ListViewEvent.HoldItem, new ListViewEvent.ListViewDataDelegate(this.TeamItemHoldHandler), false);
            // The team list's count is rounded by NumberToNextPowerOf2 rather than set to
            // MaxTileCount directly.
            list_Team.DataCount = TileListController.NumberToNextPowerOf2(MaxTileCount);
            #endregion

            #region Utility
            // The leader picker opens on touch begin of the holder, not on release.
            this.mc_leaderHolder.Cast<Sprite>().AddEventListener("touchBegin", this.LeaderTouchEndHandler, false, 0);
            #endregion
        }

        /// <summary>
        /// Each listener added in RegisterEventListeners is removed here. Fresh delegates to the
        /// same methods on this instance compare equal.
        /// </summary>
        protected override void UnregisterEventListeners()
        {
            ((ButtonBase)this.GetChildByName("btn_Defense")).RemoveEventListener(TouchEvent.Tap, new TouchInputEvent.TouchInputDelegate(this.SetDefenseTouchEndHandler));

            var list_Champions = this.GetChildByName<TileList>("list_Champions");
            list_Champions.RemoveEventListener(ListViewEvent.DataRequested, this.ChampionsItemDataHandler);
            list_Champions.RemoveEventListener(ListViewEvent.SelectedItem, this.ChampionsItemSelectHandler);
            list_Champions.RemoveEventListener(ListViewEvent.DeselectedItem, this.ChampionsItemDeselectHandler);
            list_Champions.RemoveEventListener(ListViewEvent.HoldItem, this.ChampionsItemHoldHandler);

            var list_Team = this.GetChildByName<TileList>("list_Team");
            list_Team.RemoveEventListener(ListViewEvent.TouchEndItem, this.TeamItemTouchEndHandler);
            list_Team.RemoveEventListener(ListViewEvent.DataRequested, this.TeamItemDataHandler);
            list_Team.RemoveEventListener(ListViewEvent.HoldItem, new ListViewEvent.ListViewDataDelegate(this.TeamItemHoldHandler));

            this.mc_leaderHolder.Cast<Sprite>().RemoveEventListener("touchBegin", this.LeaderTouchEndHandler);
        }

        private void SetDefenseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var bridgeController = Root.BridgeController;
            var inventoryBridge = bridgeController.InventoryBridge;
            // Champions locked for the tutorial are left out before champion IDs are turned into
            // character IDs.
            var playerChampions = inventoryBridge.GetChampionCollection(ChampionFilter.ID_DESC).Where(x => !x.LockedForTutorial).ToList();
            List<int> leadersE = new List<int>();
            leadersE.Add(PlayerProfileHelper.GetCharacterIDForChampion(playerChampions, TeamLeaderIndex));
            var championFrames = new List<int>();
            // The leader is sent only in the leader list and is skipped from the troop list. For
            // example, selection {7, 3, 9} with leader 3 sends leaders [3] and troops [7, 9], as
            // character IDs.
            foreach (int id in SelectedIDs)
            {
                if (id != TeamLeaderIndex)
                {
                    championFrames.Add((int)PlayerProfileHelper.GetCharacterIDForChampion(playerChampions, id));
                }
            }

            // The request runs as a coroutine. Nothing is saved locally until SetDefenseCallback
            // runs.
            Root.GameController.StartCoroutine(bridgeController.AsyncPVPBridge.SetArenaDefenseOp(
                leadersE, championFrames, SetDefenseCallback));
        }

        private void SetDefenseCallback(ArenaDefenseResponse obj)
        {
            // Order: save the slot id, pop the screen, then replace the local arena loadout with
            // the team just sent.
            PlayerData.SaveArenaDefencePlayerTeamID(_preservedSelectedTroopIndex);
            Root.BridgeController.GameController.EventDispatcher.DispatchEvent(EventId.SCREEN_POPPED);
            Root.BridgeController.PlayerProfile.CurrentPlayer.GetLoadouts()[ConstantsBM.ARENA_LOADOUT_INDEX] = GetActualTeamFormat();
        }

        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var itemIndex = e.ItemIndex;
            var championsItem = (ChampionPortraitItem)e.DisplayItem;
            // The tile index is used directly as an index into Champions.
            var championVO = Champions[(int)itemIndex];
            championsItem.ChampionVO = championVO;

            var selectedIndex = SelectedIndexes.IndexOf((int)itemIndex);

            if (selectedIndex != -1)
            {
                championsItem.SetSelected(true);
                // The selection badge is 1-based. The champion at position 0 of SelectedIndexes
                // shows 1.
                championsItem.SelectedNum = selectedIndex + 1;
            }
        }

        /// <summary>
        /// A hold adds a champion to the team. The first pick becomes leader with badge 0. Later
        /// picks go into team slot N, where N is the new selection count, up to MaxTiles. Holds
        /// beyond that limit are ignored.
        /// </summary>
        private void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            var itemIndex = e.ItemIndex;
            var championsItem = (ChampionPortraitItem)e.DisplayItem;
            var championVO = Champions[(int)itemIndex];
            championsItem.ChampionVO = championVO;

            PreChooseItem(championVO, championsItem);

            if (SelectedIDs.Count == 0)
            {
                TeamLeaderIndex = championVO.ChampionID;
                SelectedIDs.Add(championVO.ChampionID);
                RefreshLeaderSkill();
                championsItem.SetSelected(true);
                // The leader's badge is 0, and the leader gets no numbered team slot here.
                championsItem.SelectedNum = 0;
            }
            else
            {
                if (SelectedIDs.Count < MaxTiles)
                {
                    SelectedIDs.Add(championVO.ChampionID);

                    var teamItem = mc_leaderHolder.GetChildByID<ChampionPortraitTeamItem>(SelectedIDs.Count);
                    if (teamItem != null)
                    {
                        teamItem.Visible = true;
                        teamItem.ChampionVO = championVO;
                    }

                    championsItem.SetSelected(true);
                    championsItem.SelectedNum = SelectedIDs.Count;
                }
            }
            RefreshButtonState();
        }

        private void TeamItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            // The team item's TagID is used as its item index in list_Champions.
            var championsItem = ((TileList)GetChildByName("list_Champions")).GetListItemAt((uint)e.DisplayItem.TagID) as ChampionPortraitItem;
            if (championsItem != null)
            {
                var teamItem = e.DisplayItem as ChampionPortraitTeamItem;
                teamItem.ChampionVO = null;
                // The team list position is taken as the position in SelectedIDs, so the remaining
                // IDs shift down by one.
                SelectedIDs.RemoveAt((int)e.ItemIndex);
                championsItem.SetSelected(false);
                championsItem.SelectedNum = -1;

                for (int i = 0; i < SelectedIDs.Count; i++)
                {
                    var index = SelectedIndexes.IndexOf(SelectedIDs[i]);
                    championsItem = ((TileList)this.GetChildByName("list_Champions")).GetListItemAt((uint)index) as ChampionPortraitItem;
                    championsItem.SelectedNum = i;
                    teamItem = (ChampionPortraitTeamItem)GameComponent.FindDisplayObjectById(mc_leaderHolder, i + 1);
                    teamItem.ChampionVO = _userChampionList[SelectedIndexes[i]];
                }

                // Removing any member clears the leader. The save button stays disabled until a
                // leader is picked again.
                TeamLeaderIndex = -1;
                if (SelectedIDs.Count == 0)
                {
                    tf_leaderSkillValue.SetText("");
                }
                else
                {
                    // With no leader chosen, RefreshLeaderSkill falls back to the first selected
                    // champion.
                    RefreshLeaderSkill();
                }
            }
            RefreshButtonState();
        }

        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void TeamItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void LeaderTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The picker opens only when at least one champion is selected. It receives the
            // current selection.
            if (SelectedIDs.Count > 0)
            {
                var state = Root.BridgeController.GameState;
                var popupState = new PickALeaderPopupState(SelectedIDs, OnStatusMessage: ChooseLeaderCallback);
                var stateCommand = new GameStateCommand(Commands.PushPopup, popupState, true);
                state.Execute(stateCommand);
            }
        }

        private void ChooseLeaderCallback(int result)
        {
            // The result is a position in SelectedIDs. A negative result leaves the leader
            // unchanged.
            if (result >= 0)
            {
                TeamLeaderIndex = SelectedIDs[result];
                RefreshLeaderSkill();
            }
        }

        /// <summary>
        /// Loads the champion list for the current filter. RefreshLeaderSkill and
        /// CheckReplaceLeaderSkill look champions up in this list.
        /// </summary>
        public void InitData()
        {
            _userChampionList = _inventoryBridge.GetChampionCollection(_championFilter.Id);

            ((ButtonBase)this.GetChildByName("btn_Defense")).SetEnabled(true);
        }

        private void RefreshButtonState()
        {
            var btn_Defense = GetChildByName("btn_Defense") as ButtonBase;
            // Saving is allowed only with every slot filled, no -1 placeholder in the selection
            // and a leader chosen.
            if (SelectedIDs.Count == MaxTiles && !SelectedIDs.Contains(-1) && TeamLeaderIndex != -1)
            {
                btn_Defense.SetEnabled(true);
            }
            else
            {
                btn_Defense.SetEnabled(false);
            }
        }

        /// <summary>
        /// Requires a non-empty SelectedIDs, since it reads SelectedIDs[0]. The shown champion is
        /// the leader when it is in the selection, otherwise the first selected champion.
        /// </summary>
        private void RefreshLeaderSkill()
        {
            // Five passes, matching the slot names mc_Troop1 to mc_Troop5.
            for (int i = 0; i < 5; i++)
            {
                var championPortraitTeamItem = ((ChampionPortraitTeamItem)this.mc_leaderHolder.GetChildByName("mc_Troop" + (i + 1)));
                championPortraitTeamItem.IsLeader = false;
            }
            TileList tileList = GetChildByName("list_Champions") as TileList;
            var leaderID = SelectedIDs[0]; // Default to first selected leader
            if (tileList != null)
            {
                foreach (int Id in SelectedIDs)
                {
                    if (Id == TeamLeaderIndex)
                    {
                        leaderID = Id;
                        break;
                    }
                }
            }
            ChampionVO championVO = _userChampionList.Find(item => item.ChampionID == leaderID);
            if (championVO != null)
            {
                for (int i = 0; i < SelectedIDs.Count; i++)
                {
                    // Selection position i marks slot mc_Troop(i + 1). For example, a leader at
                    // position 2 marks mc_Troop3.
                    if (SelectedIDs[i] == TeamLeaderIndex)
                    {
                        ((ChampionPortraitTeamItem)this.mc_leaderHolder.GetChildByName("mc_Troop" + (i + 1))).IsLeader = true;
                        break;
                    }
                }

                // The skill text shows only for the leader itself or a champion with its leader
                // skill unlocked.
                if (championVO.ChampionID == TeamLeaderIndex || championVO.LeaderSkillUnlocked)
                {
                    // The localization key is LEADER_SKILL with the champion's ID appended.
                    tf_leaderSkillValue.SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL + championVO.ID));
                }
                else
                {
                    tf_leaderSkillValue.SetText("");
                }
            }
            else
            {
                tf_leaderSkillValue.SetText("");
            }
        }

        /// <summary>
        /// Team index 0 uses the champion passed in. Other indexes use the champion at that
        /// selection position, and an index past the selection clears the skill text.
        /// </summary>
        private void CheckReplaceLeaderSkill(ChampionVO championVO, int teamIndex)
        {
            if (teamIndex == 0)
            {
                int index = championVO.ChampionID;
                ChampionVO ChampionVO = _userChampionList.Find(item => item.ChampionID == index);
                if (ChampionVO != null)
                {
                    // The flag is set whenever the champion is found, whether or not its skill
                    // text ends up shown.
                    TempPlayerData[TempLeaderSkillKey] = true;
                    if (ChampionVO.ChampionID == TeamLeaderIndex || ChampionVO.LeaderSkillUnlocked)
                    {
                        tf_leaderSkillValue.SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL + ChampionVO.ID));
                    }
                    else
                    {
                        tf_leaderSkillValue.SetText("");
                    }
                }
                else
                {
                    tf_leaderSkillValue.SetText("");
                }
            }
            else
            {
                if (teamIndex < SelectedIDs.Count)
                {
                    int index = SelectedIDs[teamIndex];
                    ChampionVO ChampionVO = _userChampionList.Find(item => item.ChampionID == index);
                    tf_leaderSkillLabel.SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL));
                    if (ChampionVO != null)
                    {
                        TempPlayerData[TempLeaderSkillKey] = true;
                        if (ChampionVO.ChampionID == TeamLeaderIndex || ChampionVO.LeaderSkillUnlocked)
                        {
                            tf_leaderSkillValue.SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL + ChampionVO.ID));
                        }
                        else
                        {
                            tf_leaderSkillValue.SetText("");
                        }
                    }
                    else
                    {
                        tf_leaderSkillValue.SetText("");
                    }
                }
                else
                {
                    tf_leaderSkillValue.SetText("");
                }
            }
        }
    }
}
