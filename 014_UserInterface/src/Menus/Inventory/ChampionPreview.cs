using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using Ixtarex.Aspects;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.StarComponent;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// Carries a champion and a stat-style flag to ChampionPreview. Both properties are write-only.
    /// </summary>
    public class ChampionPreviewParams
    {
        private ChampionVO _champion;
        private bool _useMobaStat;

        public ChampionVO ChampionVO
        {
            set { _champion = value; }
        }

        public bool UseMobaStat
        {
            set { _useMobaStat = value; }
        }

        /// <summary>
        /// useMobaStat defaults to false when omitted.
        /// </summary>
        public ChampionPreviewParams(ChampionVO champion, bool useMobaStat = false)
        {
            _champion = champion;
            _useMobaStat = useMobaStat;
        }
    }

    /// <summary>
    /// Fuller champion preview with title and battle rating. Several level widgets are bound but
    /// hidden in Init.
    /// </summary>
    public class ChampionPreview : PopUpMenu, IFastAccess
    {
        public ChampionVO ChampionVO
        {
            set
            {
                tf_name.Text = Strings.Instance.Get(value.Data.Name);
                mc_element.Element = value.Data.Element;
                cmp_tier.Stars = value.TierLevel;
                // Shown as current/max, e.g. "LVL 15/60".
                tf_level.Text = string.Format("LVL {0}/{1}", value.Level, value.MaxLevel);
                tf_title.Text = Strings.Instance.Get(value.Title.Localization.Name);
                // The float cast avoids integer division. Level 15 of MaxLevel 60 gives 0.25. A
                // MaxLevel of zero gives no finite value.
                cmp_levelProgression.Percent = (float)value.Level / (int)value.MaxLevel;
                // Truncated, not rounded: 0.25 gives "25%" and 0.999 gives "99%".
                tf_levelPercent.Text = ((int)(cmp_levelProgression.Percent * 100)).ToString() + "%";

                // The skills list and stats rows are refreshed from SelectedChampionId, not from
                // this value.
                RefreshData();
            }
        }

        ChampionPreviewParams _params;
        List<Game.Stats.Type> _shownStats;
        BitmapBase mc_levelBg;
        BitmapBase mc_separator;
        TextBase tf_name;
        ElementIcon mc_element;
        LinearStarComponent cmp_tier;
        TextBase tf_level;
        TextBase tf_title;
        ProgressBar cmp_levelProgression;
        TextBase tf_levelPercent;
        BattleRating mc_battleRating;

        public ChampionPreview()
            : base(UIManager.Instance, "MNU_IM_LevelPreview", 1f)
        { }

        protected override void Init()
        {
            base.Init();

            var list_stats = GetChildByName<ListView>("mc_statList");
            list_stats.ItemRenderer = typeof(SimpleStatsItem);
            list_stats.ItemDataHandler += StatsItemDataHandler;

            _shownStats = new List<Game.Stats.Type>();
            _shownStats.Add(Game.Stats.Type.DAMAGE_MAX);
            _shownStats.Add(Game.Stats.Type.HEALTH_MAX);
            _shownStats.Add(Game.Stats.Type.SUPERPOWER_COOLDOWN);
            _shownStats.Add(Game.Stats.Type.AUTO_ATTACK_COOLDOWN);
            _shownStats.Add(Game.Stats.Type.DEFENSE);
            list_stats.ItemCount = _shownStats.Count;

            // The level background, separator, level text, progress bar and percent are hidden
            // here, though the ChampionVO setter still fills them.
            mc_levelBg = GetChildByName<BitmapBase>("mc_levelBg");
            mc_levelBg.Visibility = false;
            mc_separator = GetChildByName<BitmapBase>("mc_separator");
            mc_separator.Visibility = false;
            tf_name = GetChildByName<TextBase>("tf_name");
            mc_element = GetChildByName<ElementIcon>("mc_element");
            cmp_tier = GetChildByName<LinearStarComponent>("cmp_tier");
            tf_level = GetChildByName<TextBase>("tf_level");
            tf_level.Visibility = false;
            tf_title = GetChildByName<TextBase>("tf_title");
            cmp_levelProgression = GetChildByName<ProgressBar>("cmp_levelProgression");
            cmp_levelProgression.Visibility = false;
            tf_levelPercent = GetChildByName<TextBase>("tf_levelPercent");
            tf_levelPercent.Visibility = false;
            mc_battleRating = GetChildByName<BattleRating>("mc_battleRating");
            // The battle rating is visible only when PvP is enabled in the game configs.
            MC.SetChildVisible(mc_battleRating.InstanceName, GameFlow.GameConfigs.Instance.isPvPEnabled);
        }

        protected override void Destroy()
        {
            base.Destroy();
            GetChildByName<ListView>("mc_statList").ItemDataHandler -= StatsItemDataHandler;
        }


        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            GetChildByName<Button>("bt_back").AddTouchEndListener(CloseTouchEndHandler);
        }


        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            if (MC != null)
            {
                GetChildByName<Button>("bt_back").RemoveTouchEndListener(CloseTouchEndHandler);
            }
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            var list_skills = GetChildByName<ListView>("mc_skillsList");
            list_skills.ItemRenderer = typeof(ChampionInventorySkillsItem);
            list_skills.ItemDataHandler += SkillsItemDataHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Battle rating is reloaded on every focus-in, for the currently selected champion.
            mc_battleRating.BatteRating = Game.Instance.Player.Champions.GetBattleRating(Game.Instance.Player.Champions.SelectedChampionId);

            ListView list_skills = GetChildByName<ListView>("mc_skillsList");
            List<SkillVO> skills = Game.Instance.Player.Champions.GetFullSkills(Game.Instance.Player.Champions.SelectedChampionId);
            // Reloaded on each focus so the list follows SelectedChampionId.
            list_skills.DataProvider = skills;
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        private void CloseTouchEndHandler(Object sender, TouchEventArgs touchEvent)
        {
            OnBackKeyPress();
        }

        void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // The cast assumes the SimpleStatsItem renderer set in Init. Every row gets the same
            // champion and full stat list.
            SimpleStatsItem item = e.ListViewItem as SimpleStatsItem;
            item.SetChampion(Game.Instance.Player.Champions.SelectedChampionId);
            item.DisplayedStats = _shownStats;
        }

        void SkillsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionInventorySkillsItem item = e.ListViewItem as ChampionInventorySkillsItem;
            // Inventory tooltips are turned off for skills in this preview.
            item.UseInventoryTooltip = false;
        }

        /// <summary>
        /// Free is raised before Pop, so listeners see the popup still on the stack.
        /// </summary>
        public override void OnBackKeyPress()
        {
            if(Free != null)
            {
                Free(this, EventArgs.Empty);
            }

            ParentMenu.Pop();
        }

        private void RefreshData()
        {
            List<SkillVO> skills = Game.Instance.Player.Champions.GetFullSkills(Game.Instance.Player.Champions.SelectedChampionId);
            GetChildByName<ListView>("mc_skillsList").DataProvider = skills;

            GetChildByName<ListView>("mc_statList").Refresh();
        }

        #region Fast Access Code
        /// <summary>
        /// No fast-access fields here; all tokens are ignored.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                default: break;
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion
    }
}
