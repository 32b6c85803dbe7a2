using System;
using System.IO;
using System.Linq;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Managers;
using UserInterface.Menus.Setting;
using UserInterface.Menus.Social;
using Xunit;
using Settings = UserInterface.Menus.Setting.Settings;

namespace UserInterface.Tests
{
    /// <summary>
    /// The graphics settings tab, the age gate, the hub's social-hub promo, the redeem pop-up and the
    /// debug screens, on the launcher's menu level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIMiscScreensTests
    {
        readonly EngineFixture fixture;

        public UIMiscScreensTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The graphics tab (no first-commit line places it: made as the loader makes its symbol, in
        /// the settings screen) lists the presets; its preset arrow applies the next preset's values
        /// to the game's graphics settings, and its apply button saves them.
        /// </summary>
        [Fact]
        public void TheGraphicsTabsPresetArrowAppliesThePresetToTheGraphicsSettingsWhichItsApplySaves()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            GraphicsSettings graphics = Settings.Instance.Graphics;
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                root.MenuStack.Push(typeof(Setting));
                fixture.RunFrames(1);
                var tab = (SettingTabGraphics)Library.CreateInstance(typeof(SettingTabGraphics).FullName, null);
                tab.Init(graphics, new GraphicsSettingsBridge(), new SettingBridge(), new SettingVO());
                root.MenuStack.Top.AddChild(tab);
                tab.RegisterFocusedListeners();
                var presets = tab.GetChildByName<SelectionMenu>("opt_graphicsPreset");
                Assert.Equal(5, presets.Options.Count);
                Assert.Equal(0, presets.currentOptionIndex);

                var next = presets.GetChildByName<Sprite>("btn_right").GetChildByName<Sprite>("mc_touchArea");
                Touches.TapPlaced(fixture, next, 101, 201.0);
                Assert.Equal((int)PresetType.Performance, presets.currentOptionIndex);
                Assert.Equal(GraphicsQuality.LOW, graphics.shadowQuality);
                Assert.Equal(GraphicsQuality.LOW, graphics.environmentQuality);
                Assert.False(graphics.ReflectionToggle);

                Touches.Tap(fixture, next, 102, 202.0);
                Assert.Equal(GraphicsQuality.MEDIUM, graphics.shadowQuality);
                Assert.True(graphics.ShowingParticleToggle);

                Touches.TapPlaced(fixture, tab.GetChildByName("mc_button_applySaveGraphic"), 103, 203.0);
                Assert.Contains("\"shadowQuality\":1", File.ReadAllText(Settings.SettingsPath));
            }
            finally
            {
                File.Delete(Settings.SettingsPath);
                Settings.Init();
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    
        /// <summary>
        /// The age gate (no first-commit line opens it: pushed as a pop-up) refuses an impossible
        /// birthday on the root's alert; a possible one is sent to analytics with its age group.
        /// </summary>
        [Fact]
        public void TheAgeGateRefusesAnImpossibleBirthdayAndSendsAPossibleOnesAgeGroup()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", fixture.Services.BaseUrl + "/ddna/collect");
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                Type gateType = typeof(Setting).Assembly.GetType("UserInterface.Menus.Setting.AgeGatingEnterBirthday");
                var container = new Sprite();
                container.AddChild(Library.CreateInstance(gateType.FullName, null));
                root.PopUpStack.RegisterMenuType(gateType, container);
                root.PopUpStack.Push(gateType);
                fixture.RunFrames(1);
                var content = root.PopUpStack.Top.GetChildByName<Sprite>("mc_content");
                Textfield month = content.GetChildByName<Sprite>("mc_month").GetChildByName<Textfield>("tf_inputMonth");
                Textfield year = content.GetChildByName<Sprite>("mc_year").GetChildByName<Textfield>("tf_inputYear");
                var confirm = content.GetChildByName<Sprite>("btn_confirm").Children.OfType<ButtonBase>().Single().GetChildByName<Sprite>("mc_touchArea");

                month.Text = "13";
                year.Text = "1990";
                Touches.TapPlaced(fixture, confirm, 104, 204.0);
                GenericAlert alert = GenericAlert.Instance;
                Assert.True(alert.Visible);
                Assert.Equal("TXT_DATE_OF_BIRTH_INVALID", ((TextBase)alert.GetChildByName("tf_message")).Text);
                alert.Hide();

                month.Text = "5";
                Touches.Tap(fixture, confirm, 105, 205.0);
                Online.Until(fixture, () => fixture.Services.Collected.ToList().Any(e => (string)e["eventName"] == "completed_ageGating_inputDOB"));
                var sent = fixture.Services.Collected.ToList().Last(e => (string)e["eventName"] == "completed_ageGating_inputDOB");
                Assert.Equal((int)AdsComponent.AgeSetResult.ADULT, (int)sent["eventParams"]["param_age_range"]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", null);
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    
        /// <summary>
        /// The redeem pop-up (no first-commit line opens it: pushed as a pop-up) sends a typed code
        /// to the redeem service on its validate button: a good code is redeemed, the same code
        /// again refused.
        /// </summary>
        [Fact]
        public void TheRedeemPopUpSendsATypedCodeWhichIsRedeemedOnceAndRefusedTheSecondTime()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            var answers = new System.Collections.Generic.List<Game.TwitchRedeemStatus>();
            Action<Game.TwitchRedeemRequestResponse> heard = response => answers.Add(response.SubStatus);
            Ixtarex.OnlinePlatform.Platform.Instance().GetRedeemRequestManager().OnResponse += heard;
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                var popUp = (RedeemCodePopUp)Library.CreateInstance(typeof(RedeemCodePopUp).FullName, null);
                var container = new Sprite();
                container.AddChild(popUp);
                root.PopUpStack.RegisterMenuType(typeof(RedeemCodePopUp), container);
                var validate = popUp.GetChildByName<Sprite>("mc_content").GetChildByName<SpriteButton>("mc_validateTouch");
                // The code typed before the pop-up shows (the stand-in's device types none).
                popUp.GetChildByName<TextBase>("tf_input").Text = "GIFT2024";

                for (int i = 1; i <= 2; i++)
                {
                    root.PopUpStack.Push(typeof(RedeemCodePopUp));
                    fixture.RunFrames(1);
                    Assert.Same(popUp, root.PopUpStack.Top);
                    Touches.TapPlaced(fixture, validate, 105UL + (ulong)i, 205.0 + i);
                    Online.Until(fixture, () => answers.Count == i);
                    root.PopUpStack.Pop();
                    fixture.RunFrames(1);
                }
                Assert.Equal(new[] { Game.TwitchRedeemStatus.Success, Game.TwitchRedeemStatus.AlreadyUsed }, answers);
            }
            finally
            {
                Ixtarex.OnlinePlatform.Platform.Instance().GetRedeemRequestManager().OnResponse -= heard;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
