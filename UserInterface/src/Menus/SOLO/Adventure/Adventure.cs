using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Media;
using System.Collections.Generic;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.SOLO.Adventure.Controls;


namespace UserInterface.Menus.SOLO.Adventure{
    /// <summary>
    /// Tagged with the SOLO aspect, as are the other adventure menu types.
    /// </summary>
    [Aspect(Aspects.SOLO)]
    public class Adventure : MenuBase
    {
        /// <summary>
        /// This is internal rather than private, so other types in this assembly can read or change
        /// the menu state directly.
        /// </summary>
        internal AdventureMenuState _currentState;
        private ScenarioVO _currentScenarioVo;
        private List<ScenarioVO> _scenarioList;
        private GameplayBridge _gameplayBridge;
        private MissionBridge _missionBridge;
        private PlayerProfileBridge _playerBridge;
        private Difficulty _difficulty;
        /// <summary>
        /// Reference fields default to null, so each of these display parts is null until something
        /// assigns it.
        /// </summary>
        private AdventureMissionPopUp mc_missionPopUp;
        private WorldDisplay mc_vfxHolder;
        private AdventureMap mc_currentScenario;
        private ChampionAdvertisement mc_championAds;
        private Sprite mc_title;
        private TextBase tf_title;
        private BitmapBase mc_icon;
        private SimpleTooltip mc_tooltip;
        private UnlockBoardVfx mc_unlockBoardVfx;

        /// <summary>
        /// The adventure opens on the story's current scenario (the first one not played to its
        /// end, else the last): its map shows the scenario's missions, and the current mission's
        /// node opens the mission pop-up.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            _gameplayBridge = AttachBridge<GameplayBridge>();
            _missionBridge = AttachBridge<MissionBridge>();
            _playerBridge = AttachBridge<PlayerProfileBridge>();
            _difficulty = Difficulty.Normal;

            List<AllScenarios.Scenario> story = _playerBridge.PlayerProfile.GetScenarios(LevelType.Story).Scenarios;
            _scenarioList = story.ConvertAll(scenario => _missionBridge.GetScenarioVO(scenario.Name));
            int current = story.FindIndex(scenario => !scenario.Completed);
            _currentScenarioVo = _scenarioList[current < 0 ? story.Count - 1 : current];

            mc_currentScenario.ScenarioVO = _currentScenarioVo;
            mc_currentScenario.Difficulty = _difficulty;
            mc_currentScenario.UpdateMenuState = ShowMissionPopUpHandler;
            mc_currentScenario.Show();
            // The mission pop-up waits hidden for a node to give it its mission.
            mc_missionPopUp.Hide();
        }

        /// <summary>
        /// The current mission's node was tapped: the mission pop-up shows that mission (the first
        /// one unlocked and not completed at the adventure's difficulty).
        /// </summary>
        private void ShowMissionPopUpHandler()
        {
            mc_missionPopUp.TitleStr = _currentScenarioVo.ScenarioID;
            mc_missionPopUp.MissionVo = System.Array.Find(_currentScenarioVo.Missions, mission => mission.Unlocked[(int)_difficulty] && !mission.IsCompleted[(int)_difficulty]);
            mc_missionPopUp.Show();
        }
    }
}
