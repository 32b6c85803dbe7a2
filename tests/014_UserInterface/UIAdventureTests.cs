using System.Linq;
using System.Threading;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using UserInterface.Bridges.Mission;
using UserInterface.Managers;
using UserInterface.Menus.SOLO.Adventure;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The adventure (issue 33 job 1): the world map of a scenario shows its missions with the state
    /// the profile holds them in.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIAdventureTests
    {
        readonly EngineFixture fixture;

        public UIAdventureTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void TheAdventureMapShowsAScenariosMissionsFromTheProfileCompletedCurrentAndLocked()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            string saved = null;
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                JObject section = JObject.Parse(Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)));
                section["Scenarios"] = JObject.Parse("{ 'Story': { 'Scenarios': [ { 'Name': 'scenario1', 'Missions': [ { 'MissionID': 'mission1', 'MissionIsUnlocked': true, 'StarsCount': 2 }, " +
                    "{ 'MissionID': 'mission2', 'MissionIsUnlocked': true, 'StarsCount': 0 }, { 'MissionID': 'mission3', 'MissionIsUnlocked': false, 'StarsCount': 0 } ] } ] } }");
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, section.ToString(), null, profile.Session.Credential, CancellationToken.None));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
                fixture.RunFrames(2);

                // The map as the adventure holds it (a blank symbol: no art), given the scenario through the mission bridge.
                var map = new AdventureMap { ScenarioVO = new MissionBridge().GetScenarioVO("scenario1"), Difficulty = Difficulty.Normal, IsBlankSymbol = true };
                RootManager.Instance.AddChild(map);
                map.Show();

                var nodes = map.GetChildByName<Sprite>("mc_nodesHolder");
                var states = Enumerable.Range(0, nodes.NumChildren).Select(i => Assert.IsType<AdventureMapNode>(nodes.GetChildAt(i)))
                    .Select(node => (node.MissionVO.IsCompleted[0], node.IsUnlockedMission, node.IsCurrentMission));
                Assert.Equal(new[] { (true, true, false), (false, true, true), (false, false, false) }, states);
            }
            finally
            {
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
