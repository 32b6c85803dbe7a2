using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Newtonsoft.Json;
using UserInterface.Controls.ActionButton;
using UserInterface.Controls.ListView;
using UserInterface.Controls.SkillIcon;

namespace UserInterface.Menus.TeamSelection
{
    /// <summary>
    /// Pop-up for choosing a team leader. On confirm, the selected champion goes to the co-op
    /// callback if one is set; otherwise the plain callback is used.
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

        List<ChampionVO> _championslst = new List<ChampionVO>();
        List<ChampionVO> _rawchampionslst = new List<ChampionVO>();

        List<PlayerVO> _players;

        public List<ChampionVO> RawChampions { set { _rawchampionslst = value; } }

        public List<ChampionVO> Champions
        {
            private set { _championslst = value; }
        }

        public List<PlayerVO> Players { set { _players = value; } }

        Action<int> _clbk;

        Action<string> _coopLeaderClbk;

        int _originalIndex;

        public Action<int> Callback { set { _clbk = value; } }

        public Action<string> CoopLeaderCallback { set { _coopLeaderClbk = value; } }

        public int OriginalIndex { set { _originalIndex = value; } }

        public SetTeamLeader()
            : base()
        {
        }

        protected override void Init()
        {
            base.Init();

            tf_title = ShowTextComponent("tf_title");
            tf_description = ShowTextComponent("tf_description");
            mc_simpleList = ShowListViewComponent("mc_simpleList");
            btn_confirm = ShowActionButtonComponent("btn_confirm");
            tf_championsLabel = ShowTextComponent("mc_box/tf_championsLabel");
            mc_leaderSkill = ShowSkillIconComponent("mc_box/mc_leaderSkill");
            tf_leaderSkillLabel = ShowTextComponent("mc_box/tf_leaderSkillLabel");
            tf_leaderSkillValue = ShowTextComponent("mc_box/tf_leaderSkillValue");

            tf_title.SetText(BridgeManager.Instance.localizationBridge.GetText(SKILLS_TITLE.KEY));
            tf_description.SetText(BridgeManager.Instance.localizationBridge.GetText(TEAM_SELECTION.SET_LEADER_DESCRIPTION));
            btn_confirm.SetLabel(BridgeManager.Instance.localizationBridge.GetText(GENERIC.CONFIRM));
            tf_championsLabel.SetText(BridgeManager.Instance.localizationBridge.GetText(CHAMPION.CHAMPIONS));
            tf_leaderSkillLabel.SetText(BridgeManager.Instance.localizationBridge.GetText(CHAMPION.LEADER_SKILL));
            
            // The champion list is filled only by RefreshData or RefreshCoopData, so one of them
            // must run before Init. Otherwise this branch is taken and nothing is rendered.
            if (_championslst.Count == 0)
            {
                HFDebug.LogError("Champions setCache is null");
            }
            else
            {
                mc_simpleList.Champions = _championslst;
                // The start position is one below the stored index, e.g. _originalIndex 3 gives
                // StartPosition 2.
                mc_simpleList.StartPosition = _originalIndex - 1;
                mc_simpleList.Render();
            }
        }

        protected override void RegisterFocusedListeners()
        {
            btn_close.TouchEnd += CloseTouchEndHandler;
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;

            // mc_simpleList must be a ListViewV2ChampionTeamLeader. Otherwise listView is null and
            // the subscriptions below throw.
            var listView = mc_simpleList as ListViewV2ChampionTeamLeader;

            listView.ItemSelect += ChampionsItemSelectHandler;
            listView.ItemDeselect += ChampionsItemDeselectHandler;
            listView.ItemHold += ChampionsItemHoldHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;

            var listView = mc_simpleList as ListViewV2ChampionTeamLeader;

            listView.ItemSelect -= ChampionsItemSelectHandler;
            listView.ItemDeselect -= ChampionsItemDeselectHandler;
            listView.ItemHold -= ChampionsItemHoldHandler;

            mc_leaderSkill.Flags = SkillIcon.SetFlags(0, mc_leaderSkill.Flags);
        }

        void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            if (e.DisplayItem is ListItemChampionSimple)
            {
                var itemE = e.DisplayItem as ListItemChampionSimple;
                
                var pop = setManager.getPopup("ChampionTeamInfo");
                // Back navigation targets "setTeamLeader", so closing the info card returns to
                // this pop-up.
                pop.setBackNavigation("setTeamLeader", true);
                var championInfo = pop as ChampionTeamInfo;
                championInfo.ChampionVO = itemE.ItemData.Champion; 
                championInfo.HiddeUnarmedButtons = false;
        
                setManager.Show(pop, true, true, true, PopupPriority.FORCED, PopupManager.PopUpChampionCardInfoID);
            }
        }

        void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (null != btn_close && !btn_close.IsLocked)
            {
                setManager.close();
            }
        }

        void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (null != btn_confirm && !btn_confirm.IsLocked)
            {
                // Confirm acts on a selection only when it is a ListItemChampionSimple.
                if (null != (mc_simpleList.SelectedItem as ListItemChampionSimple))
                {
                    var selectedItem = mc_simpleList.SelectedItem as ListItemChampionSimple;
                    if (null != _coopLeaderClbk)
                    {
                        _coopLeaderClbk(selectedItem.ItemData.Champion.pId);
                    }
                    else
                    {
                        // Exceptions from the casts or the callback are only logged, and the
                        // pop-up still closes below.
                        try
                        {
                            _clbk(selectedItem.GetData() != null || (int)selectedItem.GetData() < 0
                                       ? ((PlayerVO)selectedItem.GetData()).pLocalPlayerID
                                       : _originalIndex);
                        }
                        catch (Exception ex)
                        {
                            HFDebug.LogError("<color=red>Exception:</color>[<color=magenta>Champions Teams</color>] " + ex.Message + "\n" + ex.StackTrace);
                        }
                    }
                    setManager.doCallBackAndClose();
                }
                else if(mc_leaderSkill.Flags == SkillIcon.SetFlags(0,mc_leaderSkill.Flags))
                {
                    _coopLeaderClbk(null);
                    setManager.doCallBackAndClose();
                }
            }
        }

        void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            // Selecting unlocks confirm and deselecting locks it. The confirm handler ignores taps
            // while locked.
            btn_confirm.IsLocked = false;
            RefreshLeaderSkill();
        }

        void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            btn_confirm.IsLocked = true;
        }

        /// <summary>
        /// Keeps champions with pAvailable == 1 and drops every player whose champion is null or
        /// not in that list.
        /// </summary>
        public void RefreshData()
        {
            Champions = _rawchampionslst.FindAll(r => r.pAvailable == 1);

            for (int i = 0; i < _players.Count; i++)
            {
                var isSelected = false;
                isSelected = _players[i].pChampion == null;
                var cid = 0;
                if (!isSelected)
                {
                    cid = _players[i].pChampion.pId;
                }
                else
                {
                    _players.RemoveAt(i);
                    // Stepping back after RemoveAt stops the loop from skipping the item that
                    // moved into slot i. E.g. removing index 1 of 3 puts the old third item at
                    // index 1.
                    i--;
                    continue;
                }

                if (!_championslst.Exists(r => r.pId == cid))
                {
                    _players.RemoveAt(i);
                    i--;
                }

            }

            // The filtering must leave at least one player, since _players[0] is read here. A
            // match needs id, stars, enhance level and skill customization all equal.
            int Index = _championslst.FindIndex(r => r.pId == _players[0].pChampion.pId && r.pStars == _players[0].pChampion.pStars && r.pEnhanceLevel == _players[0].pChampion.pEnhanceLevel && r.pDynamicSkillCustomization == _players[0].pChampion.pDynamicSkillCustomization);

            // Index 0 means the leader is already first, so the list is left as is.
            if (Index >= 1)
            {
                _originalIndex = Index;
                deletechampion(_players[0].pChampion);
            }
            
        }

        /// <summary>
        /// Filters the current champion list rather than the raw one. The caller's players list is
        /// changed in place.
        /// </summary>
        public void RefreshCoopData(List<PlayerVO> players)
        {
            Champions = _championslst.FindAll(r => r.pAvailable == 1);

            // Players with a null champion stay in the list here. Players whose champion is
            // missing from the list are removed.
            for (int i = 0; i < players.Count; i++)
            {
                var isSelected = false;
                isSelected = players[i].pChampion == null;
                var cid = 0;
                if (!isSelected)
                {
                    cid = players[i].pChampion.pId;

                    if (!_championslst.Exists(r => r.pId == cid))
                    {
                        players.RemoveAt(i);
                        i--;
                        isSelected = true;
                    }
                }
            }

            // players[0] must have a non-null champion.
            int index = _championslst.FindIndex(r => r.pId == players[0].pChampion.pId && r.pStars == players[0].pChampion.pStars && r.pEnhanceLevel == players[0].pChampion.pEnhanceLevel && r.pDynamicSkillCustomization == players[0].pChampion.pDynamicSkillCustomization);

            // Moves the leader to the front. It is removed via deletechampion, inserted at 0 and
            // pushed to the view. E.g. a leader found at index 2 ends up at index 0.
            if (index >= 1)
            {
                deletechampion(players[0].pChampion);
                _championslst.Insert(0, players[0].pChampion);
                mc_simpleList.Champions = _championslst;
            }
        }

        void RefreshLeaderSkill()
        {
            var item = mc_simpleList.SelectedItem as ListItemChampionSimple;
            // A selection that is not a champion item leaves the previously shown skill unchanged.
            if(null != item)
            {
                mc_leaderSkill.Value = item.ItemData.Champion.pLeaderSkill;
                mc_leaderSkill.Type = SkillIcon.SkillType.LEADER_SKILL;
                mc_leaderSkill.Tooltip = SetManager.CreatePopupListComponent;
                mc_leaderSkill.Flags = SkillIcon.SkillFlag.SKILL_HOLD_TO_TOOLTIPE;
                tf_leaderSkillValue.SetText(item.ItemData.Champion.pLeaderSkill.pName);
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
