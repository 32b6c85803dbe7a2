/*
 * Debug menu with linked lists of level types, difficulties, levels and missions. Init creates a
 * GameplayBridge, and Destroy releases it after the base teardown. While the menu is focused, list
 * events drive the state. Changing a level type or difficulty clears the mission selection, and
 * the reset handler returns both upper lists to their first item. Mission rows get a character
 * name when their scenario's tip is a character intro. On focus, scrolling is turned off for the
 * level-type and difficulty lists.
 */
using Game;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.StoryTips;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Util;
using System;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Debug
{
    public partial class SkipProgression : MenuBase, IFastAccess
    {
        GameplayBridge _gameplayBridge;
        ScenarioVO _tempScenario;

        LevelType _currentLevelType;

        /// <summary>
        /// Write-only; it stores the level type without touching any list.
        /// </summary>
        public LevelType CurrentLevelType
        {
            set
            {
                this._currentLevelType = value;
            }
        }

        Difficulty _currentDifficulty;

        public Difficulty CurrentDifficulty
        {
            set
            {
                this._currentDifficulty = value;
            }
        }

        SkipProgressionContent mc_content;

        #region Initialisation
        protected override void Init()
        {
            base.Init();

            _gameplayBridge = new GameplayBridge();
        }

        protected override void Destroy()
        {
            base.Destroy();
            // The bridge is released after base.Destroy; Init must have run, or _gameplayBridge is
            // still null here.
            _gameplayBridge.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            this.mc_content.mc_levelTypeList.ItemData += this.LevelTypeItemDataHandler;
            this.mc_content.mc_levelTypeList.ItemSelect += this.LevelTypeItemSelectionHandler;
            this.mc_content.mc_levelsList.ItemData += this.LevelsItemDataHandler;
            this.mc_content.mc_missionsList.ItemData += this.MissionItemDataHandler;
            this.mc_content.mc_missionsList.ItemTap += this.MissionsItemTapHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            this.mc_content.mc_levelTypeList.ItemData -= this.LevelTypeItemDataHandler;
            this.mc_content.mc_levelTypeList.ItemSelect -= this.LevelTypeItemSelectionHandler;
            this.mc_content.mc_levelTypeList.ItemTap -= this.LevelTypeItemTouchEndHandler;
            this.mc_content.mc_difficultyList.ItemData -= this.DifficultyItemDataHandler;
            this.mc_content.mc_difficultyList.ItemSelect -= this.DifficultyItemSelectionHandler;
            this.mc_content.mc_difficultyList.ItemTap -= this.DifficultyItemTouchEndHandler;
            this.mc_content.mc_levelsList.ItemData -= this.LevelsItemDataHandler;
            this.mc_content.mc_missionsList.ItemData -= this.MissionItemDataHandler;
            this.mc_content.mc_missionsList.ItemTap -= this.MissionsItemTapHandler;
        }
        #endregion Initialisation

        #region Component Event Handlers
        protected override void OnFocusIn(Object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // Scrolling stays off until LevelTypeItemTouchEndHandler turns it back on for the
            // difficulty list.
            this.mc_content.mc_difficultyList.IsScrollEnabled = false;
            this.mc_content.mc_levelTypeList.IsScrollEnabled = false;
        }
        #endregion Component Event Handlers

        #region Send Commands
        void ResetTouchEndHandler(Object sender, TouchEventArgs touchEvent)
        {
            // Returns both lists to their first item, index 0.
            this.mc_content.mc_levelTypeList.SelectedIndex = 0;
            this.mc_content.mc_difficultyList.SelectedIndex = 0;
        }
        #endregion Send Commands
        #region List Event Handlers

        void LevelTypeItemDataHandler(Object sender, ListViewItemEventArgs e)
        {
        }

        void LevelTypeItemSelectionHandler(Object sender, ListViewItemEventArgs e)
        {
            // Index -1 clears the mission selection, so no mission stays selected after the level
            // type changes.
            this.mc_content.mc_missionsList.SelectedIndex = -1;
            this.mc_content.mc_missionsList.SelectedIndex = -1;
        }

        void LevelTypeItemTouchEndHandler(Object sender, ListViewItemEventArgs e)
        {
            // Difficulty scrolling is on only when the tap reports a real item index (0 or more);
            // -1 turns it off.
            this.mc_content.mc_difficultyList.IsScrollEnabled = (e.ItemIndex > -1);
            this.mc_content.mc_missionsList.SelectedIndex = -1;
            this.mc_content.mc_missionsList.SelectedIndex = -1;
        }

        void DifficultyItemDataHandler(Object sender, ListViewItemEventArgs e)
        {
        }

        void DifficultyItemSelectionHandler(Object sender, ListViewItemEventArgs e)
        {
            // Same reset as a level type change: a new difficulty leaves no mission selected.
            this.mc_content.mc_missionsList.SelectedIndex = -1;
            this.mc_content.mc_missionsList.SelectedIndex = -1;
        }

        void DifficultyItemTouchEndHandler(Object sender, ListViewItemEventArgs e)
        {
            this.mc_content.mc_missionsList.SelectedIndex = -1;
            this.mc_content.mc_missionsList.SelectedIndex = -1;
        }

        void LevelsItemDataHandler(Object sender, ListViewItemEventArgs e)
        {
        }

        void MissionItemDataHandler(Object sender, ListViewItemEventArgs e)
        {
            // Both casts throw InvalidCastException if the list holds other row or data types.
            DebugScenarioItem ui = (DebugScenarioItem)e.DisplayItem;
            CharacterIntroTipVO cvo;

            ScenarioVO svo = (ScenarioVO)e.Data;

            // Any other tip type leaves the label alone. For a character intro the name is
            // appended after one space, so the label's earlier text is kept rather than replaced.
            if (svo.TipVO is CharacterIntroTipVO)
            {
                cvo = (CharacterIntroTipVO)svo.TipVO;
                ui.tf_scenario.Text += " " + cvo.Name;
            }
        }

        void MissionsItemTapHandler(Object sender, ListViewItemEventArgs e)
        {
        }

        void SkipProgressionCallback(Boolean success)
        {

        }
        #endregion List Event Handlers
    }
}
