/*
 * Performs one bot task, chosen by the integer BalanceTestTaskRequest in the player profile, when
 * the component starts. Most tasks write LastBotTaskRequest back to the profile, either at once or
 * after a delay, so the next read of that value falls to the do-nothing default case. Delayed work
 * waits on Task.Delay and is then posted to World.Context. Only StartGachaTaskResultHandler
 * touches the pending-transaction stack, and ScopedTest times a block between its construction and
 * disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    [Component("Game Specific/Tests/Bot Test", false)]
    class BotTestComponent : Component
    {
        /// <summary>
        /// 5 * 60 * 1000 = 300000 ms, five minutes.
        /// </summary>
        private int maxDuration = 5 * 60 * 1000;
        private int duration = 0;

        private Random random = new Random();

        private PlayerProfileComponent profile;

        private bool testInProgress = false;

        /// <summary>
        /// Values are read from the profile as ints. The switch handles 0, 1, 2, 5 and 6, while
        /// FakeInterrupt, LastBotTaskRequest and EndMissionSatck reach default.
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

        /// <summary>
        /// Popped by a successful gacha result. Pop needs an entry on the stack, since an empty
        /// stack makes it throw InvalidOperationException.
        /// </summary>
        Stack<BotTaskRequest> pendingTransaction =
            new Stack<BotTaskRequest>();

        // Delay in seconds
        int transactionMinWaitingTime = 100;
        /// <summary>
        /// The power-up delay is random.Next(100, 300) seconds, so 100 to 299 s, because the upper
        /// bound is exclusive.
        /// </summary>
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

            // Tracking is turned off for the bot when a TrackingComponent exists.
            var tracking = World.Root.GetComponent<TrackingComponent>(true);
            if (tracking != null)
                tracking.Enabled = false;

            // First check what task is in the pipeline.
            // Do something based on the results
            int taskResponse = 
                PlayerProfileComponent.Instance.Get<int>("BalanceTestTaskRequest");

            switch (taskResponse)
            {
                case (int)BotTaskRequest.PowerUpHeroTask:

                    Ixtarex.Log.Info("TEST_TASK: Powering Up A Hero");

                    // ContinueWith may run off the world's thread, so the callback is posted to
                    // World.Context. There it builds a response with all three button kinds hidden
                    // and passes it to PowerUpHeroTaskResultHandler.
                    Task.Delay(TimeSpan.FromSeconds(random.Next(transactionMinWaitingTime, transactionMaxWaitingTime))).ContinueWith(delay => World.Context.Post(
                        (object response) =>
                        {
                            PowerUpUserInterfaceRequestResponse powerUpResponse = new PowerUpUserInterfaceRequestResponse();

                            powerUpResponse.ShowOkayButton = false;
                            powerUpResponse.ShowYesNoButtons = false;
                            powerUpResponse.ShowErrorButton = false;

                            PowerUpHeroTaskResultHandler(powerUpResponse);

                        }, null));
                    

                    break;

                case (int)BotTaskRequest.StartGachaTask:
                    Ixtarex.Log.Info("TEST_TASK: Starting The Gacha Task");

                    // After 30 s the profile's request becomes LastBotTaskRequest. The profile is
                    // cached on first use, as in the cases below.
                    Task.Delay(TimeSpan.FromSeconds(30.0f)).ContinueWith(delay => World.Context.Post(
                        (object response) =>
                        {
                            if (profile == null)
                                profile = PlayerProfileComponent.Instance;

                            profile.Set("BalanceTestTaskRequest", (int)BotTaskRequest.LastBotTaskRequest);
                        }, null));

                    break;

                case (int)BotTaskRequest.StartMissionTask:
                    Ixtarex.Log.Info("TEST_TASK: Doing A Mission");                    

                    // Set Action Type
                    GameManager.GameMode = GameMode.Scenario;

                    if (profile == null)
                        profile = PlayerProfileComponent.Instance;

                    profile.Set("BalanceTestTaskRequest", (int)BotTaskRequest.LastBotTaskRequest);
                    break;

                case (int)BotTaskRequest.StartDebugAddCurrencyTask:
                    Ixtarex.Log.Info("TEST_TASK: ADding Currency For Debug");

                    if (profile == null)
                        profile = PlayerProfileComponent.Instance;

                    profile.Set("BalanceTestTaskRequest", (int)BotTaskRequest.LastBotTaskRequest);
                    break;

                case (int)BotTaskRequest.StartDebugAddEnergyTask:
                    Ixtarex.Log.Info("TEST_TASK: ADding Energy For Debug");

                    // Adds 20000000 play energy through the profile's debug call before the
                    // request is reset.
                    PlayerProfileComponent.Instance.DebugAddEnergy(Tracking.Currency.PLAY_ENERGY.ToString(), 20000000);

                    if (profile == null)
                        profile = PlayerProfileComponent.Instance;

                    profile.Set("BalanceTestTaskRequest", (int)BotTaskRequest.LastBotTaskRequest);
                    break;

                // Any value not listed above, including 4, leaves the profile unchanged.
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

        void StartGachaTaskResultHandler(GachaUserInterfaceRequestResponse obj)
        {
            // Don't make this a ternary it's unreadable when stacked on top of each other
            if (obj == null)
            {
                Log.Error("Null response received", "BalanceTest");
            }
            else if (!(obj.RewardData is HeroReward))
            {
                Log.Error("Null hero received", "BalanceTest");
            }
            else
            {
                // A HeroReward pops one pending transaction and logs its ids. It also logs the
                // matching hero's name from GameDatabase, which is null-safe when no hero matches,
                // and then clears testInProgress.
                pendingTransaction.Pop();
                Log.Info("Perform gacha has returned!", "BalanceTest");
                Log.Info("task response id " + (obj.RewardData as LevelRewardData).Id, "BalanceTest");
                Log.Info("task response type " + (obj.RewardData as LevelRewardData).type, "BalanceTest");
                Log.Info("task response hero id " + (obj.RewardData as HeroReward).Id, "BalanceTest");
                Log.Info("task response hero name " + GameDatabase.Instance.Heroes.FirstOrDefault(hero => hero.HeroID == (obj.RewardData as HeroReward).Id)?.Name, "BalanceTest");
                testInProgress = false;
            }
        }

        /// <summary>
        /// In a using block, the constructor logs the start and Dispose logs the milliseconds
        /// elapsed since then, measured with DateTime.Now.
        /// </summary>
        private class ScopedTest : IDisposable
        {
            private string name;
            private DateTime start;

            public ScopedTest(string name)
            {
                this.name = name;
                this.start = DateTime.Now;
                Ixtarex.Log.Info(string.Format("[[{0}]] started.", name));
            }

            public void Dispose()
            {
                Ixtarex.Log.Info(string.Format(
                    "{0} finished in {1} ms.",
                    name, (DateTime.Now - start).TotalMilliseconds));
            }
        }
    }
}
