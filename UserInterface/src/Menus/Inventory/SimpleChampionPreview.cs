/*
 * A lighter champion pop-up: name, element, star tier and plain level from a ChampionVO, a
 * five-row stat list of FullStatsItem rows and a skill list. Init looks up the widgets and wires
 * stats, OnPush wires the skill list, and OnFocusIn and the ChampionVO setter reload skills for
 * InventoryBridge's selected champion. Unlike ChampionPreview it has no battle rating or level
 * bar, and OnPush ignores the push parameter, so the caller sets ChampionVO itself. The back
 * button and back key raise Free, then pop the menu.
 */
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.StarComponent;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Managers;
using UIManager = UserInterface.Managers.RootManager;

namespace UserInterface.Menus.Inventory
{
    public class SimpleChampionPreview : PopUpMenu, IFastAccess
    {

        /// <summary>
        /// Stats shown, in row order; the count fixes the stat list's row count in Init.
        /// </summary>
        List<Game.Stats.Type> _shownStats;

        TextBase tf_name;
        ElementIcon mc_element;
        LinearStarComponent cmp_tier;
        TextBase tf_level;

        /// <summary>
        /// Raised when the preview is let go (its back key), before it leaves its stack.
        /// </summary>
        public event EventHandler Free;

        public ChampionVO ChampionVO
        {
            // Needs Init to have run; a null value throws at value.Data. Level 12 shows as "LVL
            // 12" with no maximum.
            set
            {
                tf_name.Text = LocalizationManager.GetString(value.Data.Name);
                tf_level.Text = string.Format("LVL {0}", value.Level);
                mc_element.Element = value.Data.Element;
                cmp_tier.Tier = value.DisplayStar;
                // Reloads skills and redisplays stats keyed on the selected champion ID, not on
                // value.
                RefreshData();
            }
        }

        public SimpleChampionPreview() : base(UIManager.Instance, "MNU_IM_LevelPreview", 1f) { }

        protected override void Init()
        {
            base.Init();

            var list_stats = GetChildByName<ListView>("mc_statList");
            // Rows here are FullStatsItem, each given the selected champion and the full
            // _shownStats list by StatsItemDataHandler.
            list_stats.ItemType = typeof(FullStatsItem);
            list_stats.ItemData += StatsItemDataHandler;

            _shownStats = new List<Game.Stats.Type>();
            _shownStats.Add(Game.Stats.Type.Attack);
            _shownStats.Add(Game.Stats.Type.Health);
            _shownStats.Add(Game.Stats.Type.SkillCooldownSpeed);
            _shownStats.Add(Game.Stats.Type.AttackSpeed);
            _shownStats.Add(Game.Stats.Type.Defense);
            list_stats.ItemCount = _shownStats.Count;

            tf_name = GetChildByName<TextBase>("tf_name");
            mc_element = GetChildByName<ElementIcon>("mc_element");
            cmp_tier = GetChildByName<LinearStarComponent>("cmp_tier");
            tf_level = GetChildByName<TextBase>("tf_level");
        }

        protected override void Destroy()
        {
            base.Destroy();
            // Unhooks the Init subscription so the stat list stops calling into this menu.
            GetChildByName<ListView>("mc_statList").ItemData -= StatsItemDataHandler;
        }


        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            GetChildByName<Button>("bt_back").TouchEnd += CloseTouchEndHandler;
        }


        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            // bt_back is only looked up while the clip still exists.
            if (mc != null)
            {
                GetChildByName<Button>("bt_back").TouchEnd -= CloseTouchEndHandler;
            }
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            var list_skills = GetChildByName<ListView>("mc_skillsList");
            list_skills.ItemType = typeof(ChampionInventorySkillsItem);
            // Skill rows have their inventory tooltip turned off in SkillsItemDataHandler; this is
            // wired on each push.
            list_skills.ItemData += SkillsItemDataHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            ListView list_skills = GetChildByName<ListView>("mc_skillsList");
            // Re-read on every focus so the list follows the bridge's current selection.
            List<SkillVO> skills = InventoryBridge.Instance.GetFullSkills(InventoryBridge.Instance.SelectedChampionID);
            list_skills.DataProvider = skills;
        }


        private void CloseTouchEndHandler(Object sender, TouchEventArgs touchEvent)
        {
            // Shares the back-key path so both raise Free before popping.
            OnBackKeyPress();
        }

        void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // The as-cast gives null for any other item type, which would then throw at
            // SetChampion.
            FullStatsItem item = e.DisplayItem as FullStatsItem;
            item.SetChampion(InventoryBridge.Instance.SelectedChampionID);
            item.DisplayedStats = _shownStats;
        }

        void SkillsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionInventorySkillsItem item = e.DisplayItem as ChampionInventorySkillsItem;
            item.UseInventoryTooltip = false;
        }

        public override void OnBackKeyPress()
        {
            if (Free != null)
            {
                Free(this, EventArgs.Empty);
            }

            MenuStack.Pop();
        }

        private void RefreshData()
        {
            List<SkillVO> skills = InventoryBridge.Instance.GetFullSkills(InventoryBridge.Instance.SelectedChampionID);
            GetChildByName<ListView>("mc_skillsList").DataProvider = skills;

            GetChildByName<ListView>("mc_statList").DisplayList();
        }

        #region Fast Access Code
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                // Only a default branch, so every token and level is ignored.
                default: break;
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion
    }
}
