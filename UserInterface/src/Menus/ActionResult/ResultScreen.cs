using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.Gameplay;
using UserInterface.Loading;
using UserInterface.Managers;

namespace UserInterface.Menus.ActionResult
{
    /// <summary>
    /// What the result screens share: the mission's rewards handed to the screen, the result's
    /// message and stars.
    /// </summary>
    internal static class ResultScreen
    {
        /// <summary>
        /// The victory screen takes the rewards the game server gave for the mission (none for a
        /// fight not won): the player's experience, the heroes' experience, the rewards shown one a
        /// line (currencies, energy, shards) and the others; then the loading screen that waited
        /// for them hides.
        /// </summary>
        public static void HandleMissionRewards(Victory victory, bool isWin, LoadingScreen loadingScreen)
        {
            ResultScreenParams args = victory.ResultScreenArgs;
            List<LevelRewardData> rewards = isWin ? args?.MissionResult?.Rewards ?? new List<LevelRewardData>() : new List<LevelRewardData>();
            victory.AwardedXP = rewards.OfType<ExpReward>().Sum(reward => reward.Amount);
            victory.ChampionXP = rewards.OfType<HeroExpReward>().FirstOrDefault();
            victory.BasicRewards = rewards.Where(reward => reward is CurrencyReward || reward is EnergyReward || reward is ShardReward).ToList();
            victory.MiscRewards = rewards.Where(reward => !(reward is ExpReward || reward is HeroExpReward || reward is CurrencyReward || reward is EnergyReward || reward is ShardReward)).ToList();
            MissionState state = RootManager.Instance?.Profile?.PreMissionState;
            if (state != null)
            {
                victory.MissionName = LocalizationManager.GetString(state.Mission);
                victory.CurrentLevel = new LevelDescriptor { LevelType = state.LevelType, Scenario = state.Scenario, Mission = state.Mission, Difficulty = state.Difficulty };
            }
            loadingScreen?.HideLoadingScreen();
        }

        /// <summary>
        /// The result's message (victory or defeat) and its stars, those the fight earned; a friend's
        /// champion in the team changes neither.
        /// </summary>
        public static void ResultScreenHandlingEquation(Victory victory, ResultScreenParams args, bool hasFriendChampion, out string resultMessage, out int starNum)
        {
            resultMessage = LocalizationManager.GetString(args.IsWinner ? "IDS_RESULT_VICTORY" : "IDS_RESULT_DEFEAT");
            starNum = args.IsWinner ? args.Stars : 0;
        }
    }
}
