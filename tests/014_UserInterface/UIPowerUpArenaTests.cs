using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.PowerUp.Controls;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The power-up screen a quest redirects to, the arena and its defence on the launcher's menu
    /// level, onto the profile's heroes and gold.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIPowerUpArenaTests
    {
        readonly EngineFixture fixture;
        readonly PlayerProfileComponent profile;

        public UIPowerUpArenaTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            Online.Until(fixture, () => profile.GameDatabase.Heroes.Any());
        }

        /// <summary>
        /// A champion level-up quest's go opens the power-up screen on the Knight; the Archer tapped
        /// in its champion list is refused short of the power-up's gold (the out-of-stock alert),
        /// and paid, once confirmed on the alert, is taken for its gold: the Knight takes its
        /// experience, which the result screen's bar shows.
        /// </summary>
        [Fact]
        public void APowerUpFromTheQuestTakesTheTappedMaterialForItsGoldAndShowsTheExperienceGained()
        {
            RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            rewards.SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            rewards.SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            int gold = profile.Gold;
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var quests = (QuestBridge)RootManager.Instance.BridgesByType[typeof(QuestBridge)];
                quests.MissionRedirection(new QuestVO { Action = QuestActionType.Daily_championLevelUp, Param = knight.UniqueID });
                fixture.RunFrames(2);
                MenuBase powerUp = RootManager.Instance.CurrentMenu;
                Assert.Equal("PowerUp", powerUp.GetType().Name);
                var list = powerUp.GetChildByName<Sprite>("mc_controls").GetChildByName<ListBase>("Champions_LV");
                var material = list.GetItems().OfType<ChampionSelectorItem>().Single(item => item.Champion?.UniqueID == archer.UniqueID);

                profile.Gold = 49;
                TapMaterial(material, 80);
                Assert.Contains(archer, profile.Heroes);
                Assert.Equal(49, profile.Gold);

                profile.Gold = 50;
                TapMaterial(material, 82);
                Assert.DoesNotContain(archer, profile.Heroes);
                Assert.Equal(0, profile.Gold);
                Assert.Equal(1, knight.Level);
                var result = RootManager.Instance.PopUpStack.Top;
                Assert.Equal("PowerUpResult", result.GetType().Name);
                var bar = result.GetChildByName<Sprite>("mc_controls").GetChildByName<ProgressBar>("Experience_Bar");
                Online.Until(fixture, () => bar.Progress == knight.XP);
                Assert.Equal(50, bar.Progress);
            }
            finally
            {
                profile.Gold = gold;
                profile.Heroes.Remove(knight);
                profile.Heroes.Remove(archer);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// Taps the material's row: its details pop over the screen, closed by their back button
        /// (placed apart from the alert's), and the root's alert answers (its confirm button).
        /// </summary>
        void TapMaterial(DisplayObject material, ulong finger)
        {
            Touches.TapPlaced(fixture, material, finger, finger);
            fixture.RunFrames(1);
            var back = RootManager.Instance.PopUpStack.Top.GetChildByName<Ixtarex.Engine.UI.Controls.Button>("bt_back");
            back.X = 100;
            back.Y = 100;
            back.Width = 80;
            back.Height = 80;
            back.MouseEnabled = true;
            Touches.Tap(fixture, back, finger + 1, finger + 0.5);
            Touches.TapPlaced(fixture, RootManager.Instance.ControlsByType[typeof(GenericAlert)].GetChildByName("btn_confirm"), finger + 2, finger + 1.0);
        }
    }
}
