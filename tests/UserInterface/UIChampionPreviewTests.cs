using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Managers;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Main;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The champion preview and the collection on the launcher's menu level, onto the profile's heroes
    /// and the champions table.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIChampionPreviewTests
    {
        readonly EngineFixture fixture;
        readonly PlayerProfileComponent profile;

        public UIChampionPreviewTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            Online.Until(fixture, () => profile.GameDatabase.Heroes.Any());
        }

        /// <summary>
        /// A hero's portrait tapped on the hub opens the champion preview pop-up with that hero's
        /// stats and skills from the tables: the Knight's, then the Archer's.
        /// </summary>
        [Fact]
        public void APortraitTappedOpensThePreviewOfItsHero()
        {
            RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            rewards.SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            rewards.SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(Main));
                fixture.RunFrames(1);
                Menu hub = RootManager.Instance.MenuStack.Top;

                Assert.Equal(new[] { "1200", "80", "Slash", "Whirlwind" }, PreviewOf(hub, knight, 70));
                Assert.Equal(new[] { "900", "110", "Volley" }, PreviewOf(hub, archer, 72));
            }
            finally
            {
                profile.Heroes.Remove(knight);
                profile.Heroes.Remove(archer);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The portrait of a hero the profile doesn't own (a friend's) opens no preview.
        /// </summary>
        [Fact]
        public void APortraitOfAHeroNotOwnedOpensNoPreview()
        {
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                Assert.DoesNotContain(profile.Heroes, hero => hero.HeroID == "KnightAwakened");
                var portrait = (ChampionPortraitView)Library.CreateInstance(typeof(ChampionPortraitView).FullName, null);
                portrait.ChampionVO = new UserInterface.Bridges.PlayerProfile.VO.ChampionVO { HeroID = "KnightAwakened" };
                portrait.UseTouchTap = true;
                RootManager.Instance.AddChild(portrait);
                Touches.TapPlaced(fixture, portrait, 74, 74);
                fixture.RunFrames(1);
                Assert.Null(RootManager.Instance.PopUpStack.Top);
            }
            finally
            {
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// Taps the hero's portrait on the hub (a portrait that opens its hero's details on a tap),
        /// then reads the preview: its health and attack rows and its skills; the preview is closed by
        /// its back button after.
        /// </summary>
        string[] PreviewOf(Menu hub, HeroDef hero, ulong finger)
        {
            var portrait = (ChampionPortraitView)Library.CreateInstance(typeof(ChampionPortraitView).FullName, null);
            portrait.ChampionVO = InventoryBridge.Instance.GetChampions().Single(c => c.UniqueID == hero.UniqueID);
            portrait.UseTouchTap = true;
            hub.AddChild(portrait);
            Touches.TapPlaced(fixture, portrait, finger, finger);
            fixture.RunFrames(1);

            var preview = Assert.IsType<ChampionPreview>(RootManager.Instance.PopUpStack.Top);
            var rows = (DisplayObjectContainer)((DisplayObjectContainer)preview.GetChildByName("mc_statList")).GetChildAt(0);
            var skills = (DisplayObjectContainer)((DisplayObjectContainer)preview.GetChildByName("mc_skillsList")).GetChildAt(0);
            var shown = new List<string>();
            foreach (int row in new[] { 1, 0 })
                shown.Add(((TextBase)((DisplayObjectContainer)rows.GetChildAt(row)).GetChildByName("tf_statValue")).Text);
            for (int i = 0; i < skills.NumChildren; i++)
                shown.Add(((ChampionInventorySkillsItem)skills.GetChildAt(i)).SkillVO.Data.SkillID);

            Touches.TapPlaced(fixture, preview.GetChildByName("bt_back"), finger + 1, finger + 1);
            Assert.Null(RootManager.Instance.PopUpStack.Top);
            hub.RemoveChild(portrait);
            return shown.ToArray();
        }
    }
}
