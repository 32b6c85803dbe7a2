using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Game;
using Game.Data;

using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;

using Random = System.Random;

namespace Game
{
    /// <summary>
    /// On start, reads one scripted request from the player profile and performs it.
    /// </summary>
    [Component("Game Specific/Tests/Bot Test", false)]
    class BotTestComponent : Component
    {
        /// <summary>
        /// 5 * 60 * 1000 = 300000 ms, that is five minutes.
        /// </summary>
        private int maxDuration = 5 * 60 * 1000;
        private int duration = 0;

        private Random random = new Random();

        private PlayerProfileComponent profile;

        private bool testInProgress = false;

        /// <summary>
        /// Values are stored as int in the profile property BalanceTestTaskRequest, so keep the
        /// numbers. LastBotTaskRequest, FakeInterrupt and any unknown value fall to default and do
        /// nothing.
        /// </summary>
        public enum BotTaskRequest
        {
            PowerUpHeroTask = 0,
            StartGachaTask = 1,
            StartMissionTask = 2,
            FakeInterrupt = 3, // This means we do nothing.

            LastBotTaskRequest = 4,
            StartDebugAddCurrencyTask = 5,
            StartDebugAddEnergyTask = 6,
            EndMissionSatck = 7,
        }

        Stack<BotTaskRequest> pendingTransaction =
            new Stack<BotTaskRequest>();

        // Delay in seconds
        int transactionMinWaitingTime = 100;
        int transactionMaxWaitingTime = 300;

        int missionMinWaitingTime = 30;
        int missionMaxWaitingTime = 120;

        string gachaId;

        private bool withFakeInterrupt;

        private int MidInterruptPCT;

        private int FastInterruptPCT;

        private BotTaskRequest currentBotTaskRequest;

        public override void OnStart()
        {

            appInfo.UseTelemetrics = false;

            // First check what task is in the pipeline.
            // Do something based on the results
            int taskResponse = 
                MonoBehaviourExtensions.FindObjectOfType<PlayerProfileComponent>().GetProperty<int>("BalanceTestTaskRequest");

            switch (taskResponse)
            {
                case (int)BotTaskRequest.PowerUpHeroTask:

                    Ixtarex.Log.Info("TEST_TASK: Powering Up A Hero");

                    // The power-up task never rewrites the request, so it runs again on every
                    // start.
                    TimerSystem.For(
                        (Timer response) =>
                        {
                            var compatibleHeroes = 
                                GameDatabase.Instance.GetPlayerProfileComponent().GetAllCompatibleHeroesForPowerUp();

                            var heroes = GetComponent<PlayerProfileComponent>().HeroComponent.GetAllVisibleHeroesWithKeyDuplicated();

                            PowerUpUserInterfaceRequestResponse powerUpResponse = new PowerUpUserInterfaceRequestResponse();

                            powerUpResponse.ShowOkayButton = false;
                            powerUpResponse.ShowYesNoButtons = false;
                            powerUpResponse.ShowErrorButton = false;

                            // The result callback is empty; failure shows only as ShowErrorButton
                            // when RequestPowerUp returns false.
                            if (!HeroManager.RequestPowerUp(heroes[(int)PowerUpHeroes.RequestedHero], (int)PowerUpHeroes.HeroUsedForPoweringUp,
                                compatibleHeroes[heroes[(int)PowerUpHeroes.RequestedHero]],
                                (result) =>
                                {

                                }))
                            {
                                powerUpResponse.ShowErrorButton = true;
                            }

                            PowerUpHeroTaskResultHandler(powerUpResponse);

                        },
                        random.Next(transactionMinWaitingTime, transactionMaxWaitingTime));
                    

                    break;

                case (int)BotTaskRequest.StartGachaTask:
                    Ixtarex.Log.Info("TEST_TASK: Starting The Gacha Task");

                    TimerSystem.After(
                        (Timer response) =>
                        {
                            if (profile == null)
                                profile = GameDatabase.Instance.GetPlayerProfileComponent();

                            // After 30 s the request is set to LastBotTaskRequest, so the next
                            // start performs no task.
                            profile.SetProperty<int>("BalanceTestTaskRequest", (int)BotTaskRequest.LastBotTaskRequest);
                        }, 30.0f);

                    break;

                case (int)BotTaskRequest.StartMissionTask:
                    Ixtarex.Log.Info("TEST_TASK: Doing A Mission");                    

                    // Set Action Type
                    GameDatabase.Instance.gamemode = (int)eActionType.ACTION_TYPE_PVE;

                    if (profile == null)
                        profile = GameDatabase.Instance.GetPlayerProfileComponent();

                    profile.SetProperty<int>("BalanceTestTaskRequest", (int)BotTaskRequest.LastBotTaskRequest);
                    break;

                case (int)BotTaskRequest.StartDebugAddCurrencyTask:
                    Ixtarex.Log.Info("TEST_TASK: ADding Currency For Debug");

                    // This amount is above int.MaxValue, so the currency parameter takes a 64-bit
                    // value.
                    GameDatabase.Instance.GetPlayerProfileComponent().DebugSetAndSaveCurrency((int)eCurrencyType.PEARL, 9999999999999);
                    GameDatabase.Instance.GetPlayerProfileComponent().DebugSetAndSaveCurrency((int)eCurrencyType.GC, 9999999);
                    GameDatabase.Instance.GetPlayerProfileComponent().DebugSetAndSaveCurrency((int)eCurrencyType.XP, 200000);
                    GameDatabase.Instance.GetPlayerProfileComponent().DebugSetAndSaveCurrency((int)eCurrencyType.LIKE_POINTS, 200000);
                    GameDatabase.Instance.GetPlayerProfileComponent().DebugSetAndSaveCurrency((int)eCurrencyType.PUZZLE_PIECE_RARE, 200000);
                    GameDatabase.Instance.GetPlayerProfileComponent().DebugSetAndSaveCurrency((int)eCurrencyType.PUZZLE_PIECE_EPIC, 200000);
                    GameDatabase.Instance.GetPlayerProfileComponent().DebugSetAndSaveCurrency((int)eCurrencyType.COMMON_EGG, 20000000);

                    if (profile == null)
                        profile = GameDatabase.Instance.GetPlayerProfileComponent();

                    profile.SetProperty<int>("BalanceTestTaskRequest", (int)BotTaskRequest.LastBotTaskRequest);
                    break;

                case (int)BotTaskRequest.StartDebugAddEnergyTask:
                    Ixtarex.Log.Info("TEST_TASK: ADding Energy For Debug");

                    GameDatabase.Instance.GetPlayerProfileComponent().DebugSetAndSaveCurrency((int)eCurrencyType.ENERGY, 20000000);

                    if (profile == null)
                        profile = GameDatabase.Instance.GetPlayerProfileComponent();

                    profile.SetProperty<int>("BalanceTestTaskRequest", (int)BotTaskRequest.LastBotTaskRequest);
                    break;

                default:
                    break;
            }
        }

        void StartMissionResultHandler(StartMissionResult obj)
        {
        }

        void GenericResultHandler(UserInterfaceRequestResponse obj)
        {
        }

        void EvolveHeroTaskResultHandler(EvolutionUserInterfaceRequestResponse obj)
        {
        }

        void PowerUpHeroTaskResultHandler(PowerUpUserInterfaceRequestResponse obj)
        {
        }

        /// <summary>
        /// Pop and the reset of testInProgress happen only when both the response and its hero are
        /// present. Pop on an empty stack throws InvalidOperationException.
        /// </summary>
        void StartGachaTaskResultHandler(GachaUserInterfaceRequestResponse obj)
        {
            // Don't make this a ternary it's unreadable when stacked on top of each other
            if (obj == null)
            {
                Log("Null response received", LogSystem.BalanceTest, LogLevel.ERROR);
            }
            else if (obj.Hero == null)
            {
                Log("Null hero received", LogSystem.BalanceTest, LogLevel.ERROR);
            }
            else
            {
                pendingTransaction.Pop();
                Log("Perform gacha has returned!", LogSystem.BalanceTest, LogLevel.INFO);
                Log("task response id " + obj.Id, LogSystem.BalanceTest, LogLevel.INFO);
                Log("task response type " + obj.Type, LogSystem.BalanceTest, LogLevel.INFO);
                Log("task response hero id " + obj.Hero.Id, LogSystem.BalanceTest, LogLevel.INFO);
                Log("task response hero name " + obj.Hero.Name, LogSystem.BalanceTest, LogLevel.INFO);
                testInProgress = false;
            }
        }

        /// <summary>
        /// Registers the same autosave file as the balance test before any start logic runs.
        /// </summary>
        public BotTestComponent()
        {
            Game.PersistencyManager.RegisterAutoSaveFile(new BalanceTestPersistency());
        }

        /// <summary>
        /// Logs the start on construction and the elapsed wall-clock milliseconds on Dispose; meant
        /// for a using block.
        /// </summary>
        private class ScopedTest : IDisposable
        {
            private string name;
            private DateTime start;

            public ScopedTest(string name)
            {
                this.name = name;
                this.start = DateTime.Now;
                LogInfo("[[{0}]] started.", name);
            }

            public void Dispose()
            {
                LogInfo(
                    "{0} finished in {1} ms.",
                    name, (DateTime.Now - start).TotalMilliseconds);
            }
        }
    }
}
