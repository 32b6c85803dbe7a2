using System.Threading;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.SOLO.Adventure.Controls;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// Views shown again and lists let go of, on the launcher's menu level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class S18OTests
    {
        readonly EngineFixture fixture;

        public S18OTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        StorageService Storage => PlayerProfileComponent.Instance.Session.GetService<StorageService>();

        /// <summary>
        /// The mission pop-up, closed with its close button, shows again on the next tap of the
        /// current mission's node.
        /// </summary>
        [Fact]
        public void TheMissionPopUpClosedShowsAgainOnTheNextTapOfTheCurrentMissionsNode()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            string saved = null;
            try { saved = Online.Run(fixture, Storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                JObject section = JObject.Parse(Online.Run(fixture, Storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)));
                section["Scenarios"] = JObject.Parse("{ 'Story': { 'Scenarios': [ { 'Name': 'scenario1', 'Missions': [ { 'MissionID': 'mission1', 'MissionIsUnlocked': true, 'StarsCount': 0 } ] } ] } }");
                Online.Run(fixture, Storage.setPlistEntry(Profile.GameSectionName, section.ToString(), null, profile.Session.Credential, CancellationToken.None));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(Adventure));
                fixture.RunFrames(1);
                var adventure = (Adventure)RootManager.Instance.MenuStack.Top;
                var node = (AdventureMapNode)adventure.GetChildByName<AdventureMap>("mc_currentScenario").GetChildByName<Sprite>("mc_nodesHolder").GetChildAt(0);
                (node.X, node.Y, node.Width, node.Height, node.MouseEnabled) = (600, 300, 80, 80, true);
                var popUp = adventure.GetChildByName<AdventureMissionPopUp>("mc_missionPopUp");
                Touches.Tap(fixture, node, 181, 180.0);
                Assert.True(popUp.Visible);

                Touches.TapPlaced(fixture, popUp.GetChildByName("mc_buttons/btn_close"), 182, 181.0);
                Assert.False(popUp.Visible);

                Touches.Tap(fixture, node, 183, 182.0);
                Assert.True(popUp.Visible);
            }
            finally
            {
                Online.Run(fixture, Storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The achievements page, popped, lets go of the rows its list showed.
        /// </summary>
        [Fact]
        public void TheAchievementsPagePoppedLetsGoOfTheRowsItsListShowed()
        {
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                root.MenuStack.Push(typeof(RootMeta).Assembly.GetType("UserInterface.Menus.ActivityJournal.Achievements"));
                fixture.RunFrames(1);
                var list = (ListBase)root.MenuStack.Top.GetChildByName("dataList_List");
                Assert.NotEmpty(list.GetItems());

                root.MenuStack.Pop();
                fixture.RunFrames(1);
                Assert.Empty(list.GetItems());
            }
            finally
            {
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
