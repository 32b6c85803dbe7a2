using System.Collections.Generic;
using System.Threading;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The fight's results: at the fight's end the mission ends on the game server, then the HUD is told
    /// to show the victory or defeat screen (a give-up, the debug menu's lose, is a defeat).
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIResultsTests
    {
        readonly EngineFixture fixture;

        public UIResultsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WinningOrGivingUpTheFightOfTheHudLevelAsksTheHudForTheVictoryOrDefeatScreen(bool win)
        {
            // The HUD's level, with its fight (its manager and the player's side).
            GameObject level = Load("HudFight.level");
            // The fight is the mission the player started: its end goes to the game server first.
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
            string saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None));
            try
            {
                StartMissionResult started = null;
                profile.StartMission(LevelType.Story, "scenario1", "mission1", Difficulty.Normal, new List<int> { 0, -1, -1 }, "", 0,
                    r => started = r, MissionRedirection.AVOID_AUTO_REDIRECT);
                Online.Until(fixture, () => started != null);
                fixture.RunFrames(2);
                HudComponent.ResultScreenEventArgs shown = null;
                HudComponent.Get().ShowResultScreenEvent += (sender, e) => shown = e;

                fixture.World.Context.Post(_ => { if (win) GameplayComponent.WinCurrentLevel(); else GameplayComponent.LoseCurrentLevel(); }, null);
                Online.Until(fixture, () => shown != null);
                Assert.Equal(win ? HudComponent.ResultScreenEventArgs.Result.Victory : HudComponent.ResultScreenEventArgs.Result.Defeat, shown.GameResult);
                Assert.Equal(win ? MissionResult.Status.Success : MissionResult.Status.Failed, shown.MissionStatus);
            }
            finally
            {
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved, null, profile.Session.Credential, CancellationToken.None));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        GameObject Load(string name)
        {
            string file = GameApplication.FindDataFile(name);
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                return fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
        }
    }
}
