/*
 * Shows a pop-up preview of one champion: name, element, star tier, class title and level from a
 * ChampionVO, plus a five-row stat list and a skill list. Init looks up the child clips, hides the
 * level widgets and wires the stat list. OnPush wires the skill list and applies a ChampionVO
 * passed as the push parameter. The lists and battle rating read InventoryBridge's selected
 * champion ID rather than the ChampionVO, so both should name the same champion. The back button
 * and back key both raise Free and pop the menu.
 */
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
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Managers;
using UIManager = UserInterface.Managers.RootManager;

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// Bundles a champion and a flag for the preview; its properties are write-only, so the values
    /// can be set but are not read back through this type.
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

        public ChampionPreviewParams(ChampionVO champion, bool useMobaStat = false)
        {
            _champion = champion;
            _useMobaStat = useMobaStat;
        }
    }

    public class ChampionPreview : PopUpMenu, IFastAccess
    {
        public ChampionVO ChampionVO
        {
            // Needs Init to have run, since every widget written here is looked up there; a null
            // value throws at value.Data.
            set
            {
                tf_name.Text = LocalizationManager.GetString(value.Data.Name);
                mc_element.Element = value.Data.Element;
                cmp_tier.Tier = value.DisplayStar;
                tf_level.Text = string.Format("LVL {0}/{1}", value.Level, value.MaxLevel);
                tf_title.Text = LocalizationManager.GetString(value.Data.CharacterClass.ToString());
                // Level is cast to float first so this is not integer division: Level 7 of
                // MaxLevel 20 gives 0.35, whereas 7 / 20 in int would give 0. A MaxLevel of 0
                // yields Infinity or NaN rather than an exception.
                cmp_levelProgression.Percent = (float)value.Level / value.MaxLevel;
                // The int cast truncates, so 0.356 becomes 35 and shows as "35%".
                tf_levelPercent.Text = ((int)(cmp_levelProgression.Percent * 100)).ToString() + "%";

                RefreshData();
            }
        }

        ChampionPreviewParams _params;
        /// <summary>
        /// Raised when the preview is let go (its back key), before it leaves its stack.
        /// </summary>
        public event EventHandler Free;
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

            // Each stat row is a SimpleStatsItem filled by StatsItemDataHandler, which hands it
            // the whole _shownStats list.
            var list_stats = GetChildByName<ListView>("mc_statList");
            list_stats.ItemType = typeof(SimpleStatsItem);
            list_stats.ItemData += StatsItemDataHandler;

            _shownStats = new List<Game.Stats.Type>();
            _shownStats.Add(Game.Stats.Type.Attack);
            _shownStats.Add(Game.Stats.Type.Health);
            _shownStats.Add(Game.Stats.Type.SkillCooldownSpeed);
            _shownStats.Add(Game.Stats.Type.AttackSpeed);
            _shownStats.Add(Game.Stats.Type.Defense);
            list_stats.ItemCount = _shownStats.Count;

            // The level background, separator, level text, progress bar and percent stay hidden
            // here, although the ChampionVO setter still writes their values.
            mc_levelBg = GetChildByName<BitmapBase>("mc_levelBg");
            mc_levelBg.Visible = false;
            mc_separator = GetChildByName<BitmapBase>("mc_separator");
            mc_separator.Visible = false;
            tf_name = GetChildByName<TextBase>("tf_name");
            mc_element = GetChildByName<ElementIcon>("mc_element");
            cmp_tier = GetChildByName<LinearStarComponent>("cmp_tier");
            tf_level = GetChildByName<TextBase>("tf_level");
            tf_level.Visible = false;
            tf_title = GetChildByName<TextBase>("tf_title");
            cmp_levelProgression = GetChildByName<ProgressBar>("cmp_levelProgression");
            cmp_levelProgression.Visible = false;
            tf_levelPercent = GetChildByName<TextBase>("tf_levelPercent");
            tf_levelPercent.Visible = false;
            mc_battleRating = GetChildByName<BattleRating>("mc_battleRating");
            // Battle rating shows only once the profile has the arena unlocked, and that
            // visibility is set only here in Init.
            mc.SetChildVisible(mc_battleRating.Name, Root.Profile.ArenaUnlocked);
        }

        protected override void Destroy()
        {
            base.Destroy();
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
            // Skill rows are ChampionInventorySkillsItem with tooltips turned off by
            // SkillsItemDataHandler; this is wired on each push.
            var list_skills = GetChildByName<ListView>("mc_skillsList");
            list_skills.ItemType = typeof(ChampionInventorySkillsItem);
            list_skills.ItemData += SkillsItemDataHandler;
            // The champion a portrait pushed the preview with heads it.
            if (e.Param is ChampionVO champion)
            {
                ChampionVO = champion;
            }
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            mc_battleRating.BattleRatingAmount = InventoryBridge.Instance.GetBattleRating(InventoryBridge.Instance.SelectedChampionID);

            ListView list_skills = GetChildByName<ListView>("mc_skillsList");
            List<SkillVO> skills = InventoryBridge.Instance.GetFullSkills(InventoryBridge.Instance.SelectedChampionID);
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
            // Each row gets the selected champion and the full shown-stats list; the as-cast gives
            // null for another item type, which would then throw at SetChampion.
            SimpleStatsItem item = e.DisplayItem as SimpleStatsItem;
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
            if(Free != null)
            {
                Free(this, EventArgs.Empty);
            }

            MenuStack.Pop();
        }

        private void RefreshData()
        {
            List<SkillVO> skills = InventoryBridge.Instance.GetFullSkills(InventoryBridge.Instance.SelectedChampionID);
            GetChildByName<ListView>("mc_skillsList").DataProvider = skills;

            // Redisplays the stat list; its rows take their champion from StatsItemDataHandler,
            // which reads the selected ID rather than the ChampionVO given to the setter.
            GetChildByName<ListView>("mc_statList").DisplayList();
        }

        #region Fast Access Code
        /// <summary>
        /// Only a default branch exists, so every token and level is ignored here.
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
