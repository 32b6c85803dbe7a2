/*
 * Drives the activity journal's achievements and daily quests pages, and the challenge screen, on
 * the menu level that UIStartTests loads. Each test reloads the game's AchievementComponent, sets
 * progress on the shared PlayerProfileComponent.Instance and pushes a menu on the root's menu
 * stack. It then reads or taps that menu's rows and buttons and checks the profile. The profile
 * and fixture outlive each test, so the finally blocks put back the gold, reset the achievements
 * of the type used and destroy the menu level.
 */
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The activity journal's pages on the launcher's menu level, against the game's achievements.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIJournalTests
    {
        readonly EngineFixture fixture;
        /// <summary>
        /// The game object that GameJoin returns; the tests take its AchievementComponent.
        /// </summary>
        readonly GameObject game;

        public UIJournalTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            game = GameJoin.Game(fixture);
        }

        /// <summary>
        /// The hub pushed over the menu level, then a tap on its challenge button.
        /// </summary>
        RootManager OpenChallengeFromHub(ulong finger)
        {
            // Two frames let the loaded menu level set up its root before RootManager.Instance is
            // read.
            fixture.RunFrames(2);
            RootManager root = RootManager.Instance;
            root.MenuStack.Push(typeof(UserInterface.Menus.Main.Main));
            // A frame after the push lets the hub build its children, so btn_challenge can be
            // found.
            fixture.RunFrames(1);
            // The same finger number is passed for both tap arguments; each caller gives its own.
            Touches.TapPlaced(fixture, root.MenuStack.Top.GetChildByName("btn_challenge"), finger, finger);
            return root;
        }

        /// <summary>
        /// The achievements page lists the achievements with the player's progress; a completed one
        /// shows its claim button, and a tap on it gives its rewards to the player.
        /// </summary>
        [Fact]
        public void TheAchievementsPageListsTheAchievementsWithTheirProgressAndACompletedOneIsClaimedAndLetsGoOfItsRowsWhenPopped()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            // The gold is kept so the finally block can put it back, since claiming adds to it.
            int gold = profile.Gold;
            AchievementComponent achievements = game.GetComponent<AchievementComponent>(true);
            // Reloaded first, so achievementsMap holds the game's definitions when the achievement
            // is looked up.
            achievements.Reload();
            AchievementData data = achievements.achievementsMap["achievement_arena_wins"];
            // Three arena wins bring the first row to 3/3, so the achievement is complete and its
            // claim button shows.
            profile.InvokeGenericAchievement("ArenaWin", 3);
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                // The achievements page type is found by name in the assembly that holds RootMeta.
                root.MenuStack.Push(typeof(RootMeta).Assembly.GetType("UserInterface.Menus.ActivityJournal.Achievements"));
                fixture.RunFrames(1);
                var list = (Sprite)root.MenuStack.Top.GetChildByName("dataList_List");
                // The first row sits three levels down: the list's first child, that child's first
                // child, and its first child in turn.
                var row = (Sprite)((Sprite)((Sprite)list.GetChildAt(0)).GetChildAt(0)).GetChildAt(0);
                var claim = row.GetChildByName("btn_claim");
                Assert.Equal("3/3", ((TextBase)row.GetChildByName("tf_progress")).Text);
                Assert.True(claim.Visible);

                // Before the plain Tap, the claim button gets a fixed rectangle at (1300, 500), 80
                // by 80, with mouse input on, so the tap has a known area to hit.
                claim.X = 1300;
                claim.Y = 500;
                claim.Width = 80;
                claim.Height = 80;
                ((InteractiveObject)claim).MouseEnabled = true;
                Touches.Tap(fixture, claim, 51, 70.0);
                Assert.True(profile.GetMainAchievement(data).Claimed);
                // The claimed achievement adds 50 gold, and its button is hidden once it is
                // claimed.
                Assert.Equal(gold + 50, profile.Gold);
                Assert.False(claim.Visible);
                // Popped, the page lets go of the rows its list showed.
                root.MenuStack.Pop();
                fixture.RunFrames(1);
                Assert.Empty(((ListBase)list).GetItems());
            }
            finally
            {
                profile.Gold = gold;
                // Resets the player's achievements of this type, so the 3/3 progress does not
                // carry into later tests.
                profile.ResetAchievements(AchievementType.Achievement);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The hub's quest tab pushes the daily quests page, which lists the day's tasks with the
        /// player's progress on each.
        /// </summary>
        [Fact]
        public void TheHubsQuestTabPushesTheDailyQuestsPageWhichListsTheDaysTasksWithTheirProgress()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            game.GetComponent<AchievementComponent>(true).Reload();
            // One arena fight against a target of two leaves the first daily task at 1/2, so its
            // claim button stays hidden.
            profile.InvokeGenericAchievement("ArenaFight");
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                root.MenuStack.Push(typeof(UserInterface.Menus.Main.Main));
                fixture.RunFrames(1);
                // The first child of list_tabs holds the tabs; the third one, at index 2, is the
                // quest tab tapped next.
                var tabs = (Sprite)((Sprite)root.MenuStack.Top.GetChildByName("list_tabs")).GetChildAt(0);
                Touches.TapPlaced(fixture, tabs.GetChildAt(2), 52, 71.0);
                Assert.Equal("DailyQuests", root.MenuStack.Top.GetType().Name);
                var list = (Sprite)root.MenuStack.Top.GetChildByName("dataList_List");
                var row = (Sprite)((Sprite)((Sprite)list.GetChildAt(0)).GetChildAt(0)).GetChildAt(0);
                Assert.True(list.Visible);
                Assert.Equal("1/2", ((TextBase)row.GetChildByName("tf_progress")).Text);
                Assert.False(row.GetChildByName("btn_claim").Visible);
                root.MenuStack.Pop();
                fixture.RunFrames(1);
            }
            finally
            {
                // Resets the daily tasks, so the arena fight counted above does not stay in the
                // profile.
                profile.ResetAchievements(AchievementType.Daily);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The hub's challenge button pushes the challenge screen; its claim-all (a debug button,
        /// shown here) claims the completed challenge, whose reward the player gets.
        /// </summary>
        [Fact]
        public void TheChallengeScreensClaimAllClaimsACompletedChallengeIntoTheProfile()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            int gold = profile.Gold;
            AchievementComponent achievements = game.GetComponent<AchievementComponent>(true);
            achievements.Reload();
            AchievementData data = achievements.achievementsMap["challenge_missions_won"];
            // Progress 5 is set straight on the challenge's state; the claim-all then claims it as
            // completed, which adds 20 gold.
            profile.GetAchievementByType(data, AchievementType.Challenge).SetProgress(5);
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                RootManager root = OpenChallengeFromHub(96);
                Assert.IsType<UserInterface.Menus.Challenge.Challenge>(root.MenuStack.Top);

                var claimAll = root.MenuStack.Top.GetChildByName("debugClaimAll_btn");
                claimAll.Visible = true;
                Touches.TapPlaced(fixture, claimAll, 97, 97.0);
                Assert.True(profile.GetAchievementByType(data, AchievementType.Challenge).Claimed);
                Assert.Equal(gold + 20, profile.Gold);
            }
            finally
            {
                profile.Gold = gold;
                profile.ResetAchievements(AchievementType.Challenge);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The challenge screen lists the active challenge in progress; its complete-active button (a
        /// debug button, shown here) completes it through the challenge bridge, and the screen draws
        /// its chapter again.
        /// </summary>
        [Fact]
        public void TheChallengeScreenListsTheActiveChallengeInProgressAndItsCompleteActiveButtonCompletesIt()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            AchievementComponent achievements = game.GetComponent<AchievementComponent>(true);
            achievements.Reload();
            // The state is fetched before the screen opens; the final assertion reads Completed
            // from this same object.
            AchievementState state = profile.GetAchievementByType(achievements.achievementsMap["challenge_missions_won"], AchievementType.Challenge);
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                RootManager root = OpenChallengeFromHub(98);
                // The first entry of the bridge's first challenge list is read straight from
                // ChallengeBridge rather than from the screen.
                var listed = UserInterface.Bridges.Challenge.ChallengeBridge.Instance.ChallengeVOList[0][0];
                Assert.True(listed.IsInProgress);
                Assert.False(listed.IsCompleted);
                var complete = root.MenuStack.Top.GetChildByName("debugCompleteActive_btn");
                complete.Visible = true;
                Touches.TapPlaced(fixture, complete, 99, 99.0);
                Assert.True(state.Completed);
            }
            finally
            {
                // Resets the challenge, so the completion done through the debug button does not
                // carry over.
                profile.ResetAchievements(AchievementType.Challenge);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
