/*
 * Builds the player's arena defence team. The player holds champions in list_Champions to pick up
 * to five, the first pick becoming the leader, and the picks appear in the mc_Troop1 to mc_Troop5
 * slots inside mc_leaderHolder. The chosen unique ids live in SelectedIDs, their list places in
 * SelectedIndexes and the leader's id in TeamLeaderIndex; the handlers update these, then call
 * RefreshButtonState and RefreshLeaderSkill. Init prepares the bridge and champion data before it
 * applies the saved defence loadout and registers listeners. Pressing btn_Defense sends the team,
 * leader first, through AsyncPVPBridge.SetDefense, and only its callback saves the team locally
 * and closes the menu.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.OnlinePlatform;


using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Data;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Menus.TeamSelection;
using static Game.PlayerProfileComponent;
using static UserInterface.Data.PlayerData;
// The team's slots are team-selection portraits; the champion and team lists are the UI's list views.
using ChampionPortraitTeamItem = UserInterface.Menus.TeamSelection.Controls.TeamSelectionChampionPortrait;
using ChampionPortraitItem = UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem;
using TileList = Ixtarex.Engine.UI.Controls.ListView;
using TileListController = Ixtarex.Engine.UI.Controls.ListView;

namespace UserInterface.Menus.Arena.Controls
{
    [FastAccessProvider]
    public partial class ArenaDefense : ContainerBase
    {
        /// <summary>
        /// Set in Init; the DefenseLoadout setter and RegisterEventListeners call through it, so
        /// both need Init to have run.
        /// </summary>
        private InventoryBridge _inventoryBridge;

        #region Mediator Display
        public Game.PlayerProfileComponent.Loadout DefenseLoadout
        {
            set
            {
                // Reads champions in ChampionFilter.ID_DESC order whatever the current filter is,
                // and adds to SelectedIDs without clearing it first.
                int defenseIndex = 0;
                Loadout loadout = value;

                var championList = _inventoryBridge.GetChampionCollection(ChampionFilter.ID_DESC);

                // The loadout's leader is its hero at LeaderTraitIdx; its tiles are the others.
                int? leader = loadout.LeaderTraitIdx >= 0 && loadout.LeaderTraitIdx < loadout.TeamIds.Count ? loadout.TeamIds[loadout.LeaderTraitIdx] : (int?)null;
                int[] tile = loadout.TeamIds.Where((id, index) => index != loadout.LeaderTraitIdx).ToArray();

                // For example, TeamIds [11, 0, 12, 13] with LeaderTraitIdx 0 gives leader 11 and
                // tiles [0, 12, 13]; an index outside the list gives no leader, and a leader id of
                // 0 or less is skipped.
                if (leader != null && leader > 0)
                {
                    var championVO = championList.Find(x => x.UniqueID == leader);
                    if (championVO != null)
                    {
                        // The leader's portrait goes into slot mc_Troop5, while the other
                        // champions fill slots from mc_Troop1 upward.
                        var teamItem = mc_leaderHolder.GetChildByName<ChampionPortraitTeamItem>("mc_Troop" + 5);
                        teamItem.Visible = true;
                        if (teamItem != null)
                            teamItem.ChampionVO = championVO;
                    }

                    // TeamLeaderIndex holds the leader's champion ID, not a list position. The
                    // saved leader is the team's first pick again, as a held one is.
                    TeamLeaderIndex = leader.Value;
                    SelectedIDs.Add(leader.Value);
                    RefreshLeaderSkill();
                }

                for (int i = 0; i < tile.Length; i++)
                {
                    if (tile[i] > 0)
                    {
                        // defenseIndex counts only positive ids, so in the example above 12 fills
                        // mc_Troop1 and 13 fills mc_Troop2; an id with no matching champion still
                        // uses up a slot number.
                        defenseIndex++;
                        var championVO = championList.Find(x => x.UniqueID == tile[i]);
                        if (championVO != null)
                        {
                            var teamItem = mc_leaderHolder.GetChildByName<ChampionPortraitTeamItem>("mc_Troop" + defenseIndex);
                            // The team slot is passed as a ChampionPortraitItem, so it is marked
                            // selected as well as given the champion.
                            PreChooseItem(championVO, teamItem);
                            SelectedIDs.Add(championVO.UniqueID);
                            if (teamItem != null)
                            {
                                teamItem.ChampionVO = championVO;
                            }
                        }
                    }
                }

                // Only ids are recorded for the loaded team; SelectedIndexes stays as it was, so
                // the numbering in list_Champions comes from holds alone.
                RefreshButtonState();
            }
        }
        #endregion

        public ChampionFilter Filter
        {
            set
            {
                // Changing the filter drops the chosen ids and places, since the places refer to
                // positions in the old list; TeamLeaderIndex keeps its value.
                SelectedIDs.Clear();
                SelectedIndexes.Clear();
                _championFilter = value;
                RefreshDisplay();
            }
        }

        /// <summary>
        /// The champions shown in list_Champions, indexed by tile position; RegisterEventListeners
        /// and RefreshDisplay replace the list.
        /// </summary>
        public List<ChampionVO> Champions { get; private set; }

        /// <summary>
        /// Set to -1 when a team slot is removed, which keeps btn_Defense disabled until a leader
        /// is chosen again.
        /// </summary>
        public int TeamLeaderIndex { get; private set; }

        /// <summary>
        /// The bridge's maximum leader count, set in Init.
        /// </summary>
        public int TotalLeaders { get; private set; }

        private List<int> _selectedIndexes;

        private List<int> _selectedIDs;

        /// <summary>
        /// The places in the champion list of the champions chosen for the team.
        /// </summary>
        private List<int> SelectedIndexes { get { return _selectedIndexes ??= new List<int>(); } }

        /// <summary>
        /// The ids of the champions chosen for the team, in the order they were picked: the first
        /// one picked is the leader.
        /// </summary>
        private List<int> SelectedIDs { get { return _selectedIDs ??= new List<int>(); } }

        /// <summary>
        /// A defence team has five champions (the slots mc_Troop1 to mc_Troop5).
        /// </summary>
        private const int MaxTiles = 5;

        /// <summary>
        /// Filter for Champions and _userChampionList; it holds the enum's default value until
        /// Filter is set.
        /// </summary>
        private ChampionFilter _championFilter;

        /// <summary>
        /// Champions for the filter at the time InitData ran, used to turn selected ids into
        /// champions for the leader skill and the team slots.
        /// </summary>
        private List<ChampionVO> _userChampionList;
        /// <summary>
        /// Saved as the arena defence team id when SetDefenseCallback runs.
        /// </summary>
        private int _preservedSelectedTroopIndex;
        private int _preservedChampionIndex;

        // Containers
        private Sprite mc_leaderHolder;
        // TextFields
        private TextBase tf_leaderSkillLabel;
        /// <summary>
        /// Shows the leader's skill text, or is emptied when there is no leader to show.
        /// </summary>
        private TextBase tf_leaderSkillValue;

        public ArenaDefense() : base()
        {
            InitSymbols();

            #region Container

            this.mc_leaderHolder.Cast<Sprite>();

            #endregion

            #region Text Field

            // The label's text is set here and set again by CheckReplaceLeaderSkill.
            this.tf_leaderSkillLabel.Cast<TextBase>().SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL));
            this.tf_leaderSkillValue.Cast<TextBase>();

            #endregion
        }

        protected override void Init()
        {
            // Must come first, because InitData and the DefenseLoadout setter both call through
            // this bridge.
            _inventoryBridge = InventoryBridge.Instance;
            // The saved leader's skill is looked up in the champion list.
            InitData();

            var configLoadout = Root.Profile.GetDefenseLoadout();
            // The saved loadout fills SelectedIDs and the slots before the list handlers are
            // registered.
            DefenseLoadout = configLoadout;
            TotalLeaders = AsyncPVPBridge.Instance.GetArenaMaxLeadersCount();
            RegisterEventListeners();
        }

        protected override void Destroy()
        {
            // Detaches what RegisterEventListeners attached.
            UnregisterEventListeners();
        }

        protected override void RegisterEventListeners()
        {
            // Init registers the listeners too, after which the view's own registration comes: each
            // touch handler is taken off before it is added, so it listens once.
            var btn_Defense = GetChildByName<ButtonBase>("btn_Defense");
            btn_Defense.TouchTap -= SetDefenseTouchEndHandler;
            btn_Defense.TouchTap += SetDefenseTouchEndHandler;

            #region TileList
            var list_Champions = GetChildByName<TileList>("list_Champions");
            // The champion list's tiles are champion portraits, the team's the team's portraits.
            list_Champions.ItemType = typeof(ChampionPortraitItem);
            list_Champions.ItemData += this.ChampionsItemDataHandler;
            list_Champions.ItemSelect += this.ChampionsItemSelectHandler;
            list_Champions.ItemDeselect += this.ChampionsItemDeselectHandler;
            list_Champions.ItemHold += this.ChampionsItemHoldHandler;
            // The champion list is sized from the current filter's item count, its tiles showing
            // that filter's champions.
            Champions = _inventoryBridge.GetChampionCollection(_championFilter);
            list_Champions.ItemCount = Champions.Count;

            var list_Team = GetChildByName<TileList>("list_Team");
            list_Team.ItemType = typeof(ChampionPortraitTeamItem);
            list_Team.ItemTouchEnd += this.TeamItemTouchEndHandler;
            list_Team.ItemData += this.TeamItemDataHandler;
            list_Team.ItemHold += this.TeamItemHoldHandler;
            // The team list's count is rounded by NumberToNextPowerOf2 rather than set to
            // MaxTiles directly.
            list_Team.ItemCount = TileListController.NumberToNextPowerOf2(MaxTiles);
            #endregion

            #region Utility
            this.mc_leaderHolder.Cast<Sprite>().TouchBegin -= this.LeaderTouchEndHandler;
            // Bound to TouchBegin although the handler's name says touch end, so pressing the
            // leader area opens the leader popup.
            this.mc_leaderHolder.Cast<Sprite>().TouchBegin += this.LeaderTouchEndHandler;
            #endregion
        }

        protected override void UnregisterEventListeners()
        {
            // Mirrors RegisterEventListeners; the lists' ItemType and ItemCount are left as they
            // were set.
            this.GetChildByName<ButtonBase>("btn_Defense").TouchTap -= this.SetDefenseTouchEndHandler;

            var list_Champions = this.GetChildByName<TileList>("list_Champions");
            list_Champions.ItemData -= this.ChampionsItemDataHandler;
            list_Champions.ItemSelect -= this.ChampionsItemSelectHandler;
            list_Champions.ItemDeselect -= this.ChampionsItemDeselectHandler;
            list_Champions.ItemHold -= this.ChampionsItemHoldHandler;

            var list_Team = this.GetChildByName<TileList>("list_Team");
            list_Team.ItemTouchEnd -= this.TeamItemTouchEndHandler;
            list_Team.ItemData -= this.TeamItemDataHandler;
            list_Team.ItemHold -= this.TeamItemHoldHandler;

            this.mc_leaderHolder.Cast<Sprite>().TouchBegin -= this.LeaderTouchEndHandler;
        }

        private void SetDefenseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var inventoryBridge = InventoryBridge.Instance;
            // Champions locked for the tutorial are left out of the list the ids are mapped
            // against.
            var playerChampions = inventoryBridge.GetChampionCollection(ChampionFilter.ID_DESC).Where(x => !x.LockedForTutorial).ToList();
            List<int> leadersE = new List<int>();
            // Each chosen unique id is turned into a character id through PlayerProfileHelper; the
            // leader is mapped first and kept apart.
            leadersE.Add(PlayerProfileHelper.GetCharacterIDForChampion(playerChampions, TeamLeaderIndex));
            var championFrames = new List<int>();
            // For example, SelectedIDs [7, 3, 9, 4, 5] with leader 9 sends the character ids of 9,
            // 7, 3, 4, 5 in that order.
            foreach (int id in SelectedIDs)
            {
                if (id != TeamLeaderIndex)
                {
                    championFrames.Add(PlayerProfileHelper.GetCharacterIDForChampion(playerChampions, id));
                }
            }

            // The leader goes first, so its index in the team is 0. Nothing is saved locally until
            // SetDefenseCallback runs.
            AsyncPVPBridge.Instance.SetDefense(
                leadersE.Concat(championFrames).ToList(), 0, SetDefenseCallback);
        }

        private void SetDefenseCallback(ArenaDefenseResponse obj)
        {
            // The response is not read: the callback saves the team number, closes this menu and
            // stores the loadout.
            PlayerData.SaveArenaDefencePlayerTeamID(_preservedSelectedTroopIndex);
            Root.MenuStack.Pop();
            // Stored under ArenaDefenseLoadoutParamName after the menu is popped.
            Root.Profile.LoadoutInfos[ArenaDefenseLoadoutParamName] = GetActualTeamFormat();
        }

        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var itemIndex = e.ItemIndex;
            var championsItem = (ChampionPortraitItem)e.DisplayItem;
            var championVO = Champions[itemIndex];
            championsItem.ChampionVO = championVO;

            // A tile whose place is in SelectedIndexes is marked with its pick number counting
            // from 1; for example SelectedIndexes [4, 2] numbers tile 4 as 1 and tile 2 as 2.
            // Other tiles are left as they are.
            var selectedIndex = SelectedIndexes.IndexOf(itemIndex);

            if (selectedIndex != -1)
            {
                championsItem.IsSelected = true;
                championsItem.SelectedNum = selectedIndex + 1;
            }
        }

        private void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            var itemIndex = e.ItemIndex;
            var championsItem = (ChampionPortraitItem)e.DisplayItem;
            var championVO = Champions[itemIndex];
            championsItem.ChampionVO = championVO;

            // The held tile is marked selected before the checks below, so a hold on a full team
            // still marks the tile.
            PreChooseItem(championVO, championsItem);

            // An empty team takes the held champion as leader, numbered 0 on its tile; no team
            // slot is filled for it here.
            if (SelectedIDs.Count == 0)
            {
                TeamLeaderIndex = championVO.UniqueID;
                SelectedIDs.Add(championVO.UniqueID);
                SelectedIndexes.Add(itemIndex);
                RefreshLeaderSkill();
                championsItem.IsSelected = true;
                championsItem.SelectedNum = 0;
            }
            else
            {
                // A later pick takes slot mc_Troop{n} and number n, where n is the team size after
                // adding it, so the third pick goes to mc_Troop3 numbered 3. Holds past five
                // change only the tile, and a champion already chosen is added again.
                if (SelectedIDs.Count < MaxTiles)
                {
                    SelectedIDs.Add(championVO.UniqueID);
                    SelectedIndexes.Add(itemIndex);

                    var teamItem = mc_leaderHolder.GetChildByName<ChampionPortraitTeamItem>("mc_Troop" + SelectedIDs.Count);
                    if (teamItem != null)
                    {
                        teamItem.Visible = true;
                        teamItem.ChampionVO = championVO;
                    }

                    championsItem.IsSelected = true;
                    championsItem.SelectedNum = SelectedIDs.Count;
                }
            }
            RefreshButtonState();
        }

        private void TeamItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            // The team item's champion is found in list_Champions at its place in the selection.
            var championsItem = GetChildByName<TileList>("list_Champions").GetItemAt(SelectedIndexes[e.ItemIndex]) as ChampionPortraitItem;
            if (championsItem != null)
            {
                // The team slot is emptied and the id at that position is removed; SelectedIndexes
                // keeps its entry.
                var teamItem = GetChildByName<TileList>("list_Team").GetItemAt(e.ItemIndex) as ChampionPortraitTeamItem;
                teamItem.ChampionVO = null;
                SelectedIDs.RemoveAt(e.ItemIndex);
                championsItem.IsSelected = false;
                championsItem.SelectedNum = -1;

                // The remaining picks are renumbered from 0, and their slots are refilled from
                // mc_Troop1 in order using _userChampionList at the stored list places.
                for (int i = 0; i < SelectedIDs.Count; i++)
                {
                    var index = SelectedIndexes.IndexOf(SelectedIDs[i]);
                    championsItem = this.GetChildByName<TileList>("list_Champions").GetItemAt(index) as ChampionPortraitItem;
                    championsItem.SelectedNum = i;
                    teamItem = mc_leaderHolder.GetChildByName<ChampionPortraitTeamItem>("mc_Troop" + (i + 1));
                    teamItem.ChampionVO = _userChampionList[SelectedIndexes[i]];
                }

                // Removing any slot clears the leader, so btn_Defense stays disabled until the
                // leader popup picks one.
                TeamLeaderIndex = -1;
                if (SelectedIDs.Count == 0)
                {
                    // With no picks left, RefreshLeaderSkill would have no id to read, so the text
                    // is emptied directly.
                    tf_leaderSkillValue.SetText("");
                }
                else
                {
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
            // The popup opens only when something is chosen; it gets the selection itself and
            // returns a position in it.
            if (SelectedIDs.Count > 0)
            {
                var popupState = new PickALeaderPopupState(SelectedIDs, OnStatusMessage: ChooseLeaderCallback);
                Root.PopUpStack.Push(typeof(SetTeamLeader), popupState);
            }
        }

        private void ChooseLeaderCallback(int result)
        {
            // A negative result leaves the leader unchanged; a valid result is a position, so
            // result 2 with SelectedIDs [7, 3, 9] makes 9 the leader.
            if (result >= 0)
            {
                TeamLeaderIndex = SelectedIDs[result];
                RefreshLeaderSkill();
            }
        }

        /// <summary>
        /// Shows the champions of the current filter in the champion list, one tile each.
        /// </summary>
        private void RefreshDisplay()
        {
            // The cached _userChampionList is not refreshed for the new filter here.
            Champions = InventoryBridge.Instance.GetChampionCollection(_championFilter);
            GetChildByName<TileList>("list_Champions").ItemCount = Champions.Count;
        }

        /// <summary>
        /// The tile (a team slot, or the champion's tile in the list) shows the champion chosen
        /// for the team.
        /// </summary>
        private void PreChooseItem(ChampionVO championVO, ChampionPortraitItem item)
        {
            if (item != null)
            {
                item.ChampionVO = championVO;
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// The team as it was sent, as the profile keeps a loadout: the leader first (its index,
        /// 0), then the others in the order they were picked.
        /// </summary>
        private Loadout GetActualTeamFormat()
        {
            // The ids here are champion unique ids, while SetDefense was given character ids; for
            // example, SelectedIDs [7, 3, 9] with leader 9 gives TeamIds [9, 7, 3].
            List<int> team = new List<int> { TeamLeaderIndex };
            team.AddRange(SelectedIDs.Where(id => id != TeamLeaderIndex));
            return new Loadout { TeamIds = team, LeaderTraitIdx = 0 };
        }

        public void InitData()
        {
            // Reads with the current filter and must run before the leader skill and team slot
            // lookups that search this list.
            _userChampionList = _inventoryBridge.GetChampionCollection(_championFilter);

            // Enabled here; the RefreshButtonState call made when Init then applies the loadout
            // may disable it again.
            this.GetChildByName<ButtonBase>("btn_Defense").SetEnabled(true);
        }

        private void RefreshButtonState()
        {
            var btn_Defense = GetChildByName<ButtonBase>("btn_Defense");
            // All three must hold: exactly five ids, none of them -1, and a leader set. Four
            // picks, or five after a slot removal cleared the leader, leave the button disabled.
            if (SelectedIDs.Count == MaxTiles && !SelectedIDs.Contains(-1) && TeamLeaderIndex != -1)
            {
                btn_Defense.SetEnabled(true);
            }
            else
            {
                btn_Defense.SetEnabled(false);
            }
        }

        private void RefreshLeaderSkill()
        {
            // Clears the leader mark on all five slots, the same count as MaxTiles, before marking
            // one.
            for (int i = 0; i < 5; i++)
            {
                var championPortraitTeamItem = this.mc_leaderHolder.GetChildByName<ChampionPortraitTeamItem>("mc_Troop" + (i + 1));
                championPortraitTeamItem.IsLeader = false;
            }
            TileList tileList = GetChildByName<TileList>("list_Champions");
            // Needs at least one id; each caller adds one first or checks for an empty team.
            var leaderID = SelectedIDs[0]; // Default to first selected leader
            if (tileList != null)
            {
                // If TeamLeaderIndex is among the picks it takes priority over the first pick;
                // with TeamLeaderIndex -1 the first pick is used.
                foreach (int Id in SelectedIDs)
                {
                    if (Id == TeamLeaderIndex)
                    {
                        leaderID = Id;
                        break;
                    }
                }
            }
            ChampionVO championVO = _userChampionList.Find(item => item.UniqueID == leaderID);
            if (championVO != null)
            {
                // Marks the slot at the leader's position in the selection, so SelectedIDs [7, 3,
                // 9] with leader 9 marks mc_Troop3.
                for (int i = 0; i < SelectedIDs.Count; i++)
                {
                    if (SelectedIDs[i] == TeamLeaderIndex)
                    {
                        this.mc_leaderHolder.GetChildByName<ChampionPortraitTeamItem>("mc_Troop" + (i + 1)).IsLeader = true;
                        break;
                    }
                }

                // The text shows for the leader itself, or for the fallback champion only when it
                // has a leader skill.
                if (championVO.UniqueID == TeamLeaderIndex || championVO.HasLeaderSkill)
                {
                    // The localization key is LEADER_SKILL with the champion's hero ID appended.
                    tf_leaderSkillValue.SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL + championVO.HeroID));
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
        /// Shows the leader skill for a team position. Position 0 uses the champion passed in, any
        /// other position uses the pick at that position, and a position past the selection empties
        /// the text. Each champion found also sets TempLeaderSkillKey in TempPlayerData to true.
        /// </summary>
        private void CheckReplaceLeaderSkill(ChampionVO championVO, int teamIndex)
        {
            if (teamIndex == 0)
            {
                int index = championVO.UniqueID;
                ChampionVO ChampionVO = _userChampionList.Find(item => item.UniqueID == index);
                if (ChampionVO != null)
                {
                    TempPlayerData[TempLeaderSkillKey] = true;
                    if (ChampionVO.UniqueID == TeamLeaderIndex || ChampionVO.HasLeaderSkill)
                    {
                        tf_leaderSkillValue.SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL + ChampionVO.HeroID));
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
                    ChampionVO ChampionVO = _userChampionList.Find(item => item.UniqueID == index);
                    // Only this branch resets the label text.
                    tf_leaderSkillLabel.SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL));
                    if (ChampionVO != null)
                    {
                        TempPlayerData[TempLeaderSkillKey] = true;
                        if (ChampionVO.UniqueID == TeamLeaderIndex || ChampionVO.HasLeaderSkill)
                        {
                            tf_leaderSkillValue.SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL + ChampionVO.HeroID));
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
