/*
 * Checks the MOBA progression panel against the player's achievements. The constructor joins the
 * game and waits until the achievement component has loaded the daily MOBA achievement. The test
 * records a MOBA win so the daily chest becomes claimable, loads the menu level, pushes the main
 * menu and adds a progression panel to it. It then checks the daily bar, the three reward-path
 * rows, and that a tap on the chest claims it for 30 soft currency. The finally block resets daily
 * and weekly achievements and destroys the level, so the win and the claim do not carry into later
 * tests.
 */
using System.Linq;
using Game;
using Game.Tests;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.MOBA.Controls;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The MOBA progression panel on the launcher's menu level, over the shipped MOBA achievements.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIMobaHudTests
    {
        readonly EngineFixture fixture;
        readonly PlayerProfileComponent profile;

        public UIMobaHudTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            // Waits until MOBA_DAILY has a progress of zero or more; before that the list may lack
            // it, and the Single call at the test's start would throw.
            Online.Until(fixture, () => AchievementComponent.Instance != null && AchievementComponent.Instance.achievements.Any(a => a.Id == "MOBA_DAILY" && a.progress >= 0));
        }

        /// <summary>
        /// After a MOBA win the panel lists the daily chest's progress and the three weekly tiers,
        /// and a tap on the daily chest claims it: its reward goes to the player.
        /// </summary>
        [Fact]
        public void TheProgressionListsTheMobaRewardsAndATapClaimsTheDailyChest()
        {
            AchievementComponent achievements = AchievementComponent.Instance;
            AchievementData daily = achievements.achievements.Single(a => a.Id == "MOBA_DAILY");
            // One win fills the daily chest, so the bar reads 1 and the status is CLAIMABLE, which
            // the chest tap needs.
            profile.InvokeGenericAchievement("MobaWin");
            Assert.Equal(AchievementStatus.CLAIMABLE, daily.status);
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(UserInterface.Menus.Main.Main));
                fixture.RunFrames(1);
                // The panel is built from its library symbol and added to the current menu by
                // hand; RefreshData then fills it from the achievements.
                var progression = (MobaProgression)Library.CreateInstance(typeof(MobaProgression).FullName, null);
                RootManager.Instance.CurrentMenu.AddChild(progression);
                progression.RefreshData();

                Assert.Equal(1f, ((ProgressBar)progression.GetChildByName("mc_dailyProgressBar")).Progress);
                var path = (ListView)progression.GetChildByName("lv_progressionRewardPath");
                Assert.Equal(3, path.ItemCount);
                for (int i = 0; i < path.ItemCount; i++)
                    Assert.Equal("MOBA_DAILY_COUNT_VICTORIES", ((TextBase)((DisplayObjectContainer)path.GetItemAt(i)).GetChildByName("tf_count")).Text);

                // Reading the gold just before the tap makes the +30 check hold whatever amount
                // earlier tests left.
                int gold = profile.GetCurrencyAmount(Currencies.Soft);
                Touches.TapPlaced(fixture, progression.GetChildByName("mc_chest"), 71, 120.0);
                Assert.Equal(AchievementStatus.CLAIMED, daily.status);
                Assert.Equal(gold + 30, profile.GetCurrencyAmount(Currencies.Soft));
            }
            finally
            {
                achievements.ResetAchievements(Game.AchievementType.Daily);
                achievements.ResetAchievements(Game.AchievementType.Weekly);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
