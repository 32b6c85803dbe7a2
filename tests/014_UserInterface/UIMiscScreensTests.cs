using System.IO;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Managers;
using UserInterface.Menus.Setting;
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
    }
}
