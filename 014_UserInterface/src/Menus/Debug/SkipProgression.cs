using Game;
using UserInterface.Bridges.Gameplay;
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

        Sprite mc_content;

        #region Initialisation
        protected override void Init()
        {
            base.Init();

            _gameplayBridge = new GameplayBridge();
        }

        protected override void Destroy()
        {
            base.Destroy();
            _gameplayBridge.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            AddObjectListener(this.mc_content.mc_levelTypeList, EventHandler.DATA_INIT, this.LevelTypeItemDataHandler);
            AddObjectListener(this.mc_content.mc_levelTypeList, EventHandler.SELECTED, this.LevelTypeItemSelectionHandler);
            AddObjectListener(this.mc_content.mc_levelsList, EventHandler.DATA_INIT, this.LevelsItemDataHandler);
            AddObjectListener(this.mc_content.mc_missionsList, EventHandler.DATA_INIT, this.MissionItemDataHandler);
            AddObjectListener(this.mc_content.mc_missionsList, EventHandler.ITEM_TAP, this.MissionsItemTapHandler);
        }

        protected override void UnregisterFocusedListeners()
        {
            RemoveObjectListener(this.mc_content.mc_levelTypeList, EventHandler.DATA_INIT, this.LevelTypeItemDataHandler);
            RemoveObjectListener(this.mc_content.mc_levelTypeList, EventHandler.SELECTED, this.LevelTypeItemSelectionHandler);
            RemoveObjectListener(this.mc_content.mc_levelTypeList, EventHandler.TAP, this.LevelTypeItemTapHandler);
            RemoveObjectListener(this.mc_content.mc_difficultyList, EventHandler.DATA_INIT, this.DifficultyItemDataHandler);
            RemoveObjectListener(this.mc_content.mc_difficultyList, EventHandler.SELECTED, this.DifficultyItemSelectionHandler);
            RemoveObjectListener(this.mc_content.mc_difficultyList, EventHandler.TAP, this.DifficultyItemTapHandler);
            RemoveObjectListener(this.mc_content.mc_levelsList, EventHandler.DATA_INIT, this.LevelsItemDataHandler);
            RemoveObjectListener(this.mc_content.mc_missionsList, EventHandler.DATA_INIT, this.MissionItemDataHandler);
            RemoveObjectListener(this.mc_content.mc_missionsList, EventHandler.ITEM_TAP, this.MissionsItemTapHandler);
        }
        #endregion Initialisation

        #region Component Event Handlers
        protected override void OnFocusIn(Object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            this.mc_content.mc_difficultyList.isScrollEnabled = false;
            this.mc_content.mc_levelTypeList.isScrollEnabled = false;
        }
        #endregion Component Event Handlers

        #region Send Commands
        void ResetTouchEndHandler(Object sender, TouchEventArgs touchEvent)
        {
            this.mc_content.mc_levelTypeList.selectedIndex = 0;
            this.mc_content.mc_difficultyList.selectedIndex = 0;
        }
        #endregion Send Commands
        #region List Event Handlers

        void LevelTypeItemDataHandler(Object sender, ListViewItemEventArgs e)
        {
        }

        void LevelTypeItemSelectionHandler(Object sender, ListViewItemEventArgs e)
        {
            this.mc_content.mc_missionsList.selectedIndex = -1;
            this.mc_content.mc_missionsList.selectedIndex = -1;
        }

        void LevelTypeItemTouchEndHandler(Object sender, ListViewItemEventArgs e)
        {
            this.mc_content.mc_difficultyList.isScrollEnabled = (e.selectedIndex > -1);
            this.mc_content.mc_missionsList.selectedIndex = -1;
            this.mc_content.mc_missionsList.selectedIndex = -1;
        }

        void DifficultyItemDataHandler(Object sender, ListViewItemEventArgs e)
        {
        }

        void DifficultyItemSelectionHandler(Object sender, ListViewItemEventArgs e)
        {
            this.mc_content.mc_missionsList.selectedIndex = -1;
            this.mc_content.mc_missionsList.selectedIndex = -1;
        }

        void DifficultyItemTouchEndHandler(Object sender, ListViewItemEventArgs e)
        {
            this.mc_content.mc_missionsList.selectedIndex = -1;
            this.mc_content.mc_missionsList.selectedIndex = -1;
        }

        void LevelsItemDataHandler(Object sender, ListViewItemEventArgs e)
        {
        }

        void MissionItemDataHandler(Object sender, ListViewItemEventArgs e)
        {
            DebugScenarioItem ui = (DebugScenarioItem)e.itemObject;
            CharacterIntroTipVO cvo;

            ScenarioVO svo = (ScenarioVO)e.itemData;

            if (svo.TipVO is CharacterIntroTipVO)
            {
                cvo = (CharacterIntroTipVO)svo.TipVO;
                ui.tf_scenario.Text += " " + cvo.name;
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
