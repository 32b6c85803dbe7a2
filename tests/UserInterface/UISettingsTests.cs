using System.Diagnostics;
using System.Runtime.InteropServices;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Redeem;
using UserInterface.Menus.Setting;
using UserInterface.Utilities;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The menu root's timers, alerts and settings, on the launcher's menu level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UISettingsTests
    {
        /// <summary>
        /// The volume the sound manager of the stand-in keeps for a group.
        /// </summary>
        [DllImport("__Internal")]
        static extern float VoxManager_GetGroupVolume(string groupName);

        readonly EngineFixture fixture;

        public UISettingsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// A TweenLite with no target is a timer: it waits its delay and its duration in time,
        /// then calls its completion handler with itself.
        /// </summary>
        [Fact]
        public void ATweenLiteTimerWaitsItsDelayAndDurationThenCallsItsCompletionHandlerWithItself()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(1);
                var completed = new Completion();
                Stopwatch clock = Stopwatch.StartNew();
                TweenLite timer = TweenLite.To(null, 0.1f, new TweenLiteOptions().Delay(0.2f).OnComplete(completed.Handler));

                while (completed.Tween == null && clock.ElapsedMilliseconds < 5000)
                {
                    fixture.RunFrames(1);
                    System.Threading.Thread.Sleep(5);
                }
                Assert.Same(timer, completed.Tween);
                Assert.InRange(clock.ElapsedMilliseconds, 300, 5000);
                Assert.True(timer.IsComplete);
                Assert.Equal(1f, timer.Ratio);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        class Completion
        {
            public object Tween;
            public void Handler(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param) { Tween = tween; }
        }

        /// <summary>
        /// An alert dispatched through the root's GlobalEventDispatcher shows the root's generic
        /// alert over the menus with its title and message; its hide closes it.
        /// </summary>
        [Fact]
        public void AnAlertDispatchedShowsTheRootsGenericAlertWithItsTextsAndItsHideClosesIt()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                GenericAlert alert = Assert.IsType<GenericAlert>(root.ControlsByType[typeof(GenericAlert)]);
                Assert.False(alert.Visible);

                var args = new PopUpArgs { TitleStrID = "Matchmaking", MessageStrID = "No match was found" };
                root.GlobalEventDispatcher.DispatchOnGenericAlertShow(args);
                fixture.RunFrames(1);
                Assert.True(alert.Visible);
                Assert.Same(root, alert.Parent);
                Assert.Equal(root.NumChildren - 1, root.GetChildIndex(alert));
                Assert.Same(args, alert.CurrentGenericAlert);
                Assert.Equal("Matchmaking", ((TextBase)alert.GetChildByName("tf_title")).Text);
                Assert.Equal("No match was found", ((TextBase)alert.GetChildByName("tf_message")).Text);

                root.GlobalEventDispatcher.DispatchOnGenericAlertHide(args);
                fixture.RunFrames(1);
                Assert.False(alert.Visible);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The sound options saved through the settings bridge change the music and effects
        /// volumes, and the sound manager keeps them once the menus are gone.
        /// </summary>
        [Fact]
        public void TheSoundOptionsSavedThroughTheSettingsBridgeChangeTheVolumesWhichOutliveTheMenus()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                new SettingBridge().Save(new SettingVO { MusicVolume = 0.25f, SFXVolume = 0.75f });
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
            Assert.Equal(0.25f, VoxManager_GetGroupVolume(VoxManager.MusicGroupName));
            Assert.Equal(0.75f, VoxManager_GetGroupVolume(VoxManager.MasterGroupName));
        }

        /// <summary>
        /// A tap on the top bar's settings button opens the settings screen, whose general tab
        /// lists the social links: a tap on its customer care item opens customer care, one on its
        /// redeem code item the redeem pop-up.
        /// </summary>
        [Fact]
        public void TheTopBarsSettingsButtonOpensTheSettingsWhoseGeneralTabOpensCustomerCareAndTheRedeemCodePopUp()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                root.MenuStack.Push(typeof(UserInterface.Menus.Main.Main));
                fixture.RunFrames(1);
                var bar = (Sprite)root.ControlsByType[typeof(UserInterface.Controls.FreemiumBar.FreemiumBar)];
                var button = (InteractiveObject)bar.GetChildByName("btn_settings");
                button.X = 1300;
                button.Y = 200;
                button.Width = 80;
                button.Height = 80;
                button.MouseEnabled = true;
                Touches.Tap(fixture, button, 70, 89.0);
                var tab = (Sprite)Assert.IsType<Setting>(root.MenuStack.Top).GetChildByName("settingTabGeneral");
                var social = (ListView)tab.GetChildByName("list_social");

                Touches.TapPlaced(fixture, social.GetItemAt(0), 71, 90.0);
                Assert.True(Assert.IsType<CustomerCare>(root.MenuStack.Top).IsFocused);
                root.MenuStack.Pop();
                fixture.RunFrames(1);

                Touches.TapPlaced(fixture, social.GetItemAt(5), 72, 91.0);
                Assert.IsType<RedeemCode>(root.PopUpStack.Top);
                Assert.IsType<Setting>(root.MenuStack.Top);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A tap on a language of the settings screen's language tab turns the menus' texts to
        /// that language, which is kept as the one the localization goes back to.
        /// </summary>
        [Fact]
        public void ATapOnALanguageOfTheSettingsLanguageTabTurnsTheMenusTextsAndIsKept()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                TextBase license = root.MenuStack.Top.GetChildByName<TextBase>("tf_license");
                license.StringID = Constants.REWARDS;
                root.MenuStack.Push(typeof(Setting));
                fixture.RunFrames(1);
                var tab = (Sprite)Assert.IsType<Setting>(root.MenuStack.Top).GetChildByName("settingTabLanguage");

                Touches.TapPlaced(fixture, ((ListView)tab.GetChildByName("list_languages")).GetItemAt(1), 73, 92.0);
                Assert.Equal("Récompenses", license.Text);
                Assert.Equal("fr", fixture.World.Localization.GetDefaultLanguage());
            }
            finally
            {
                new SettingBridge().SetValue("Language", new LanguageInfo("en"));
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
