using System;
using System.IO;
using System.Linq;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.VFX;
using Game;
using UserInterface.Menus.Debug;
using UserInterface.Menus.Debug.DebugDisplayContainer;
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
        /// The graphics tab (no code of the game places it: made as the loader makes its symbol, in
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
        /// The age gate (no code of the game opens it: pushed as a pop-up) refuses an impossible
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
        /// The redeem pop-up (no code of the game opens it: pushed as a pop-up) sends a typed code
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
                // The code typed before the pop-up shows (the stand-in's device types none); one no other test redeems.
                popUp.GetChildByName<TextBase>("tf_input").Text = "GIFT2026";

                for (int i = 1; i <= 2; i++)
                {
                    root.PopUpStack.Push(typeof(RedeemCodePopUp));
                    fixture.RunFrames(1);
                    Assert.Same(popUp, root.PopUpStack.Top);
                    Touches.TapPlaced(fixture, validate, 105UL + (ulong)i, 205.0 + i);
                    Online.Until(fixture, () => answers.Count >= i);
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
    
        /// <summary>
        /// The redeem screen with the redeem service out of reach (its address a closed port of this
        /// machine) shows the request's error on the generic alert, under the error title, as its other errors.
        /// </summary>
        [Fact]
        public void TheRedeemScreenShowsTheRedeemServiceOutOfReachOnTheAlert()
        {
            IrisAddresses iris = ConfigurationModifiers.IrisEndpoints;
            string[] addresses = iris.Addresses;
            iris.Addresses = new[] { "http://127.0.0.1:1" };
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager.Instance.PopUpStack.Push(typeof(UserInterface.Menus.Redeem.RedeemCode));
                fixture.RunFrames(1);
                var content = RootManager.Instance.PopUpStack.Top.GetChildByName<Sprite>("mc_content");
                content.GetChildByName<Textfield>("tf_input").Text = "GIFT2025";
                Touches.TapPlaced(fixture, content.GetChildByName<Sprite>("mc_searchLabel").GetChildByName("btn_touchArea"), 110, 210.0);
                GenericAlert alert = GenericAlert.Instance;
                Online.Until(fixture, () => alert.Visible);
                Assert.Equal("SMS_TITLE_ERROR", alert.CurrentGenericAlert.TitleStrID);
                Assert.Contains("127.0.0.1:1", ((TextBase)alert.GetChildByName("tf_message")).Text);
                Touches.TapPlaced(fixture, alert.GetChildByName("btn_confirm"), 111, 211.0);
            }
            finally
            {
                iris.Addresses = addresses;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The control beside the debug menu's row label of that name.
        /// </summary>
        static DisplayObject ControlOf(DisplayObjectContainer container, string label)
        {
            foreach (DisplayObject child in container.Children)
            {
                DisplayObject found = child is Textfield text && text.Text == label ? container.GetChildAt(1) : child is DisplayObjectContainer inner ? ControlOf(inner, label) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// A menu made as the loader makes its symbol, registered and pushed on the menu stack (no
        /// code of the game opens the debug screens).
        /// </summary>
        static DisplayObject PushMenu(RootManager root, Type type, Action<DisplayObject> before = null)
        {
            DisplayObject menu = Library.CreateInstance(type.FullName, null);
            before?.Invoke(menu);
            var container = new Sprite();
            container.AddChild(menu);
            root.MenuStack.RegisterMenuType(type, container);
            root.MenuStack.Push(type);
            return menu;
        }

        /// <summary>
        /// The debug menu's ShowDebugDisplayTexts switch (no code of the game makes the container:
        /// made as the loader makes its symbol, on the root) shows the debug display container over the
        /// game with the texts its debug display component holds, and hides it again.
        /// </summary>
        [Fact]
        public void TheDebugMenusSwitchShowsTheDebugDisplayContainerWithItsComponentsTexts()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                var texts = new DebugDisplayComponent();
                new GameObject("DebugTexts", texts) { Parent = level };
                texts.SetText(2031, "Frame rate");
                var display = (DebugDisplayContainer)Library.CreateInstance(typeof(DebugDisplayContainer).FullName, null);
                display.IsBlankSymbol = true;
                display.Model = new Game.Components.DebugDisplay(texts);
                root.AddChild(display);
                var text = display.GetChildByName<TextBase>("tf_2031");
                Assert.Equal("Frame rate", text.Text);

                root.PushDebugMenu("Menu");
                fixture.RunFrames(2);
                DebugMenu menu = Assert.IsType<DebugMenu>(root.MenuStack.Top);
                menu.X = 1500;
                menu.Y = 800;
                // The switch turns as a drag of its knob would turn it.
                var toggle = Assert.IsAssignableFrom<Ixtarex.Engine.UI.Controls.CheckBox>(ControlOf(menu, "ShowDebugDisplayTexts"));
                toggle.Checked = true;
                Assert.True(display.Visible);
                Assert.True(text.Visible);

                toggle.Checked = false;
                Assert.False(display.Visible);
            }
            finally
            {
                DebugDisplayComponent.ShowDebugDisplayTexts = false;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The tween test screen tweens its target to where its background is tapped, over the
        /// duration picked.
        /// </summary>
        [Fact]
        public void TheTweenTestScreenTweensItsTargetToWhereItsBackgroundIsTapped()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                var menu = (Sprite)PushMenu(root, typeof(VFXDemoMenu).Assembly.GetType("UserInterface.Menus.Debug.TweenMaxTest"));
                fixture.RunFrames(1);
                menu.GetChildByName<NumericUpDown>("cmp_durationUpDown").SetValue(0.1f, false);
                var target = menu.GetChildByName<DisplayObject>("mc_target");
                var background = menu.GetChildByName<Sprite>("mc_bg");

                Touches.TapPlaced(fixture, background, 108, 208.0);
                for (int frame = 0; frame < 100 && target.X != 1340; frame++)
                {
                    fixture.RunFrames(1);
                    System.Threading.Thread.Sleep(5);
                }
                Assert.Equal(1340, target.X);
                Assert.Equal(540, target.Y);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The effect demo plays its effect file where its container is tapped, at the demo's scale;
        /// popped, it empties the container.
        /// </summary>
        [Fact]
        public void TheEffectDemoPlaysItsEffectWhereItsContainerIsTapped()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                var demo = (VFXDemoMenu)PushMenu(root, typeof(VFXDemoMenu), menu =>
                {
                    ((VFXDemoMenu)menu).VFXPath = "Effects/Demo.vfx";
                    ((VFXDemoMenu)menu).VFXUniformScale = 2;
                });
                fixture.RunFrames(1);
                var container = demo.GetChildByName<Sprite>("mc_vfxContainer");
                var pool = Assert.IsType<VFXPool>(container.GetChildAt(0));

                Touches.TapPlaced(fixture, container, 109, 209.0);
                VFX played = Assert.IsType<VFX>(Assert.Single(pool.Children));
                Assert.Equal("Effects/Demo.vfx", played.Filename);
                Assert.Equal(2, played.ScaleX);
                Assert.Equal(40, played.X);

                root.MenuStack.Pop();
                fixture.RunFrames(1);
                Assert.Equal(0, container.NumChildren);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
