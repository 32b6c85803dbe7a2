/*
 * Test component that tracks a MobaState and logs matchmaking, player and match events. Only
 * World_LoadedScene moves the state, to Loaded, and it posts that change to the world's context
 * instead of applying it in the event handler.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Random = System.Random;

namespace Game
{
    [Component("Game Specific/Tests/Moba Test")]
    class MobaTestComponent : Component
    {
        enum MobaState
        {
            Invalid,
            SettingsRead,
            TestInProgress,
            Loaded,
            MatchStarted
        }

        private Random random;
        private PlayerProfileComponent profile;
        private GameMatchmakingComponent gameMatchmakingComponent;
        private MultiplayerComponent multiplayerCmp;
        private GameClientComponent gameClient;
        private FightManagerComponent fightManager;
        private string heroId = null;
        private int GameCount;
        private int PlayerCount;
        /// <summary>
        /// Starts as Invalid; the handlers here move it only to Loaded.
        /// </summary>
        private MobaState mobaState = MobaState.Invalid;

        public override void OnStart()
        {
        }

        private void World_LoadedScene(object source, EventArgs e)
        {
            // Post queues the lambda on the world's context with a null state, so the log and the
            // state change run when that context processes it.
            World.Context.Post(_ =>
                {
                    Ixtarex.Log.Info("Torn world loaded");
                    mobaState = MobaState.Loaded;
                }
                , null);
        }

        void OnPlayerReady(object sender, EventArgs e)
        {
            Ixtarex.Log.Info("OnPlayerReady");

        }

        void OnMobaGameFinished(object sender, FightOverEventArgs e)
        {
            Ixtarex.Log.Info("OnMobaGameFinished");
        }

        void OnMatchmakingComplete(object sender, GameClientComponent.UIRoomInfo e)
        {
            Ixtarex.Log.Info("MobaTest cot");
            AppPreferences.SetPreference("gm.player.CharacterName", "Tester");
        }
    }
}
