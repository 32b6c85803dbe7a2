/*
 * A pop-up for choosing a team leader from a list of champions, which reports the choice through a
 * callback. OnPush takes a PickALeaderPopupState, looks each of its IDs up in the inventory, and
 * turns every champion into a PlayerVO that holds its team place. It then filters the list through
 * RefreshData and renders it. Selecting an item unlocks confirm and shows that champion's leader
 * skill, deselecting locks confirm again, and holding an item opens the champion's preview.
 * Confirm sends either the champion's unique ID to the co-op callback or a team index to the index
 * callback, then closes. Listeners are added and removed in matching pairs as focus changes.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Newtonsoft.Json;
using UserInterface.Menus.TeamSelection.Controls;
// A champion list's item shows its entry of the list's data (a ChampionVO).
using ListItemChampionSimple = Ixtarex.Engine.UI.Controls.List.FdkItemRenderer;
using UserInterface.Controls.SkillIcon;
using UserInterface.Managers;

namespace UserInterface.Menus.TeamSelection
{
    /// <summary>
    /// Callers fill its state through the write-only setters. RefreshData or RefreshCoopData then
    /// builds the list that is shown.
    /// </summary>
    public class SetTeamLeader : PopUpMenu, IFastAccess
    {
        string _coopLeaderFedId = null;
        
        TextBase tf_title;
        TextBase tf_description;
        TextBase tf_championsLabel;
        SkillIcon mc_leaderSkill;
        TextBase tf_leaderSkillLabel;
        TextBase tf_leaderSkillValue;
        ButtonBase btn_close;
        ButtonBase btn_confirm;
        ListViewV2ChampionTeamLeader mc_simpleList;

        /// <summary>
        /// The list shown and picked from: the available champions, from which RefreshData removes
        /// the current leader.
        /// </summary>
        List<ChampionVO> _championslst = new List<ChampionVO>();
        /// <summary>
        /// The source list, read only by RefreshData, which keeps just its available entries.
        /// </summary>
        List<ChampionVO> _rawchampionslst = new List<ChampionVO>();

        /// <summary>
        /// The team members, in which slot 0 is the current leader. RefreshData drops members that
        /// have no champion or whose champion is not available.
        /// </summary>
        List<PlayerVO> _players;

        public List<ChampionVO> RawChampions { set { _rawchampionslst = value; } }

        public List<ChampionVO> Champions
        {
            get { return _championslst; }
            private set { _championslst = value; }
        }

        public List<PlayerVO> Players { set { _players = value; } }

        Action<int> _clbk;

        /// <summary>
        /// When set, it takes precedence over the index callback on confirm and receives the
        /// champion's UniqueID as text.
        /// </summary>
        Action<string> _coopLeaderClbk;

        /// <summary>
        /// The current leader's position in the list; the view starts one item earlier. For
        /// example, a leader found at 3 gives StartPosition 2.
        /// </summary>
        int _originalIndex;

        public Action<int> Callback { set { _clbk = value; } }

        public Action<string> CoopLeaderCallback { set { _coopLeaderClbk = value; } }

        public int OriginalIndex { set { _originalIndex = value; } }

        public SetTeamLeader()
            : base()
        {
        }

        /// <summary>
        /// Looks up the child elements by path, where the "mc_box." prefix reaches into the nested
        /// box, and sets their localized texts.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            tf_title = mc_content.GetElement<TextBase>("tf_title");
            tf_description = mc_content.GetElement<TextBase>("tf_description");
            mc_simpleList = mc_content.GetElement<ListViewV2ChampionTeamLeader>("mc_simpleList");
            btn_confirm = mc_content.GetElement<ButtonBase>("btn_confirm");
            tf_championsLabel = mc_content.GetElement<TextBase>("mc_box.tf_championsLabel");
            mc_leaderSkill = mc_content.GetElement<SkillIcon>("mc_box.mc_leaderSkill");
            tf_leaderSkillLabel = mc_content.GetElement<TextBase>("mc_box.tf_leaderSkillLabel");
            tf_leaderSkillValue = mc_content.GetElement<TextBase>("mc_box.tf_leaderSkillValue");

            tf_title.SetText(LocalizationManager.GetString(ConstantsLoc.SKILLS_TITLE));
            tf_description.SetText(LocalizationManager.GetString(ConstantsLoc.SET_LEADER_DESCRIPTION));
            btn_confirm.SetText(LocalizationManager.GetString(ConstantsLoc.CONFIRM));
            tf_championsLabel.SetText(LocalizationManager.GetString(ConstantsLoc.CHAMPIONS));
            tf_leaderSkillLabel.SetText(LocalizationManager.GetString(ConstantsLoc.LEADER_SKILL));
            
            // The list is rendered here only if champions are already loaded; OnPush also renders
            // it after refreshing.
            if (_championslst.Count == 0)
            {
                Ixtarex.Log.Error("Champions setCache is null");
            }
            else
            {
                mc_simpleList.Champions = _championslst;
                mc_simpleList.StartPosition = _originalIndex - 1;
                mc_simpleList.Render();
            }
        }

        /// <summary>
        /// Each subscription has a matching removal in UnregisterFocusedListeners, so regaining
        /// focus does not attach the handlers twice and run each one twice.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            btn_close.TouchEnd += CloseTouchEndHandler;
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;

            var listView = mc_simpleList;

            listView.ItemSelect += ChampionsItemSelectHandler;
            listView.ItemDeselect += ChampionsItemDeselectHandler;
            listView.ItemHold += ChampionsItemHoldHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;

            var listView = mc_simpleList;

            listView.ItemSelect -= ChampionsItemSelectHandler;
            listView.ItemDeselect -= ChampionsItemDeselectHandler;
            listView.ItemHold -= ChampionsItemHoldHandler;

            // Resets the leader skill icon's flags with SetFlags(0, …), the same value the confirm
            // handler compares against when no item is selected.
            mc_leaderSkill.Flags = SkillIcon.SetFlags(0, mc_leaderSkill.Flags);
        }

        /// <summary>
        /// Only champion items react. The preview type is resolved by name and gets the held
        /// champion as its parameter.
        /// </summary>
        void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            if (e.DisplayItem is ListItemChampionSimple)
            {
                var itemE = e.DisplayItem as ListItemChampionSimple;
                
                // The champion's card (its preview) opens over this pop-up, so closing the card
                // returns to it.
                RootManager.Instance.PopUpStack.Push(Type.GetType("UserInterface.Menus.Inventory.ChampionPreview"), (ChampionVO)itemE.Data);
            }
        }

        void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // A missing or locked button ignores the touch.
            if (null != btn_close && !btn_close.IsLocked)
            {
                Close();
            }
        }

        void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (null != btn_confirm && !btn_confirm.IsLocked)
            {
                // With no champion selected, control falls to the leader-skill flag check below.
                if (null != (mc_simpleList.SelectedItem as ListItemChampionSimple))
                {
                    var selectedItem = mc_simpleList.SelectedItem as ListItemChampionSimple;
                    // Co-op mode reports the champion's ID instead of a team index.
                    if (null != _coopLeaderClbk)
                    {
                        _coopLeaderClbk(((ChampionVO)selectedItem.Data).UniqueID.ToString());
                    }
                    else
                    {
                        // Any exception from the lookup or the callback is logged here, and Close
                        // still runs afterwards.
                        try
                        {
                            // The item's data is the team member whose champion it shows.
                            _clbk(PlayerOf(selectedItem) != null || (int)PlayerOf(selectedItem) < 0
                                       ? ((PlayerVO)PlayerOf(selectedItem)).Index
                                       : _originalIndex);
                        }
                        catch (Exception ex)
                        {
                            Ixtarex.Log.Error("<color=red>Exception:</color>[<color=magenta>Champions Teams</color>] " + ex.Message + "\n" + ex.StackTrace);
                        }
                    }
                    Close();
                }
                else if(mc_leaderSkill.Flags == SkillIcon.SetFlags(0,mc_leaderSkill.Flags))
                {
                    // With no item selected and the icon flags reset, the co-op callback gets null
                    // instead of an ID.
                    _coopLeaderClbk(null);
                    Close();
                }
            }
        }

        void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            // Confirm is unlocked while an item is selected and locked again on deselect.
            btn_confirm.IsLocked = false;
            RefreshLeaderSkill();
        }

        void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            btn_confirm.IsLocked = true;
        }

        /// <summary>
        /// Keeps the available raw champions, prunes the team, and then takes the leader out of the
        /// list when the leader is not already first.
        /// </summary>
        public void RefreshData()
        {
            Champions = _rawchampionslst.FindAll(r => r.IsAvailable);

            // After RemoveAt, i-- makes the next member, which has shifted into slot i, get
            // checked. For example, with [A(no champion), B, C], A is removed, i becomes -1 and
            // then 0, so B is checked next.
            for (int i = 0; i < _players.Count; i++)
            {
                var isSelected = false;
                isSelected = _players[i].SelectedChampionVo == null;
                var cid = 0;
                if (!isSelected)
                {
                    cid = _players[i].SelectedChampionVo.UniqueID;
                }
                else
                {
                    _players.RemoveAt(i);
                    i--;
                    continue;
                }

                if (!_championslst.Exists(r => r.UniqueID == cid))
                {
                    _players.RemoveAt(i);
                    i--;
                }

            }

            // Matches the leader on UniqueID, Star, Level and SkillOverride together, so an entry
            // that differs only in level or stars does not count.
            int Index = _championslst.FindIndex(r => r.UniqueID == _players[0].SelectedChampionVo.UniqueID && r.Star == _players[0].SelectedChampionVo.Star && r.Level == _players[0].SelectedChampionVo.Level && r.SkillOverride == _players[0].SelectedChampionVo.SkillOverride);

            // At index 0 or when not found (-1), the list and _originalIndex stay unchanged.
            if (Index >= 1)
            {
                _originalIndex = Index;
                deletechampion(_players[0].SelectedChampionVo);
            }
            
        }

        /// <summary>
        /// Filters the current list rather than the raw one. It removes only those members whose
        /// champion is missing from it; members without a champion stay.
        /// </summary>
        public void RefreshCoopData(List<PlayerVO> players)
        {
            Champions = _championslst.FindAll(r => r.IsAvailable);

            for (int i = 0; i < players.Count; i++)
            {
                var isSelected = false;
                isSelected = players[i].SelectedChampionVo == null;
                var cid = 0;
                if (!isSelected)
                {
                    cid = players[i].SelectedChampionVo.UniqueID;

                    if (!_championslst.Exists(r => r.UniqueID == cid))
                    {
                        players.RemoveAt(i);
                        i--;
                        isSelected = true;
                    }
                }
            }

            int index = _championslst.FindIndex(r => r.UniqueID == players[0].SelectedChampionVo.UniqueID && r.Star == players[0].SelectedChampionVo.Star && r.Level == players[0].SelectedChampionVo.Level && r.SkillOverride == players[0].SelectedChampionVo.SkillOverride);

            // Moves the leader to the front. For example, [X, Y, L, Z] becomes [L, X, Y, Z] after
            // every entry with L's ID is removed and L's own object is inserted at 0.
            if (index >= 1)
            {
                deletechampion(players[0].SelectedChampionVo);
                _championslst.Insert(0, players[0].SelectedChampionVo);
                mc_simpleList.Champions = _championslst;
            }
        }

        /// <summary>
        /// Shows the selected champion's leader skill: the icon takes the string ID and the text
        /// takes its localized value. Nothing changes when no item is selected.
        /// </summary>
        void RefreshLeaderSkill()
        {
            var item = mc_simpleList.SelectedItem as ListItemChampionSimple;
            if(null != item)
            {
                mc_leaderSkill.Value = ((ChampionVO)item.Data).LeaderSkillDescStrId;
                mc_leaderSkill.Type = SkillIcon.SkillType.LEADER_SKILL;
                mc_leaderSkill.Flags = SkillIcon.SkillFlag.SKILL_HOLD_TO_TOOLTIPE;
                tf_leaderSkillValue.SetText(LocalizationManager.GetString(((ChampionVO)item.Data).LeaderSkillDescStrId));
            }
        }

        /// <summary>
        /// Pushed by the arena's defence with the team it builds: each of its champions is a team
        /// member at its place (the first the leader so far), and the place of the one confirmed
        /// goes to the state's callback.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            PickALeaderPopupState state = e.Param as PickALeaderPopupState;
            if (state != null)
            {
                // The team keeps the order of state.SelectedIDs, so a champion's position in it is
                // its team place.
                List<ChampionVO> team = state.SelectedIDs.ConvertAll(id => InventoryBridge.Instance.GetChampions().Find(champion => champion.UniqueID == id));
                RawChampions = team;
                // IndexOf gives each champion's first position. For example, IDs [7, 4, 9] give
                // places 0, 1 and 2.
                Players = team.ConvertAll(champion => new PlayerVO { Index = team.IndexOf(champion), SelectedChampionVo = champion });
                Callback = state.OnStatusMessage;
                // RefreshData sets _originalIndex before the list is rendered from it.
                RefreshData();
                mc_simpleList.Champions = _championslst;
                mc_simpleList.StartPosition = _originalIndex - 1;
                mc_simpleList.Render();
            }
        }

        /// <summary>
        /// The item's data as a team member: the player whose champion the item shows; null when
        /// none has it.
        /// </summary>
        object PlayerOf(ListItemChampionSimple item)
        {
            // Since item.Data is compared as an object, the match is by reference: only the very
            // ChampionVO instance held by a member counts.
            return _players.Find(player => player.SelectedChampionVo == item.Data);
        }

        /// <summary>
        /// Takes the champion out of the list to pick from.
        /// </summary>
        void deletechampion(ChampionVO champion)
        {
            // Removes every entry with this ID, not just one instance.
            _championslst.RemoveAll(r => r.UniqueID == champion.UniqueID);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
