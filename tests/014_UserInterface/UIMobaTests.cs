using System;
using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Managers;
using UserInterface.Menus.MOBA;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The MOBA's screens on the launcher's menu level, against the services stand-in's matchmaker: the
    /// game-mode screen, its matchmaking and the multiplayer bridge's requests.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIMobaTests
    {
        readonly EngineFixture fixture;

        public UIMobaTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// A PVP quest's redirect opens the game-mode screen; a tap on its MOBA button sends the player's
        /// party to the matchmaker through the game's client (a room of the matchmaking's server type).
        /// </summary>
        [Fact]
        public void APvpQuestsRedirectOpensTheGameModeScreenWhoseMobaButtonSendsThePartyToTheMatchmaker()
        {
            var matchmaking = GameJoin.Game(fixture).GetComponent<GameMatchmakingComponent>();
            string shippedType = matchmaking.ServerType;
            string serverType = matchmaking.ServerType = "moba-" + Guid.NewGuid().ToString("N");
            Online.Session(fixture);
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                QuestBridge.Instance.MissionRedirection(new QuestVO { Action = QuestActionType.Pvp_battle }, false);
                fixture.RunFrames(2);
                var modes = Assert.IsType<MobaModeSelection>(RootManager.Instance.MenuStack.Top);
                Assert.True(modes.IsFocused);

                var panel = (Sprite)((Sprite)modes.GetChildByName("mc_contentHolder")).GetChildByName("mc_selectionPanel");
                Touches.TapPlaced(fixture, ((Sprite)panel.GetChildByName("mc_moba")).GetChildByName("directionBtn"), 51, 70.0);
                var matchmaker = Online.Session(fixture).GetService<Ixtarex.OnlinePlatform.MatchmakerService>();
                Online.Until(fixture, () => Online.Run(fixture, matchmaker.GetRooms(serverType)).Count == 1);

                Assert.True(MultiplayerBridge.Instance.IsLaunchingGame);
            }
            finally
            {
                matchmaking.ServerType = shippedType;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
