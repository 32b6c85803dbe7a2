using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using UserInterface.Managers;
using UserInterface.Menus.HUD;
using UserInterface.Menus.HUD.Controls;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The HUD's health bar on the mission level: the slots its buffs take and the mark of a stun.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIHealthBarBuffsTests
    {
        readonly EngineFixture fixture;

        public UIHealthBarBuffsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// On the launcher's mission level, a buff on the player's knight takes its health bar's first
        /// buff slot and leaves it once gone; a stun (crowd control) takes no slot but marks the bar.
        /// </summary>
        [Fact]
        public void OnTheMissionLevelABuffTakesTheKnightsBarsSlotUntilItGoesAndAStunMarksTheBarWithoutASlot()
        {
            try
            {
                fixture.World.LoadLevel("mission1.level");
                for (int i = 0; i < 300 && !(RootManager.Instance.MenuStack.Top is HUD); i++)
                    fixture.RunFrames(1);
                fixture.RunFrames(1);
                var bars = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)Assert.IsType<HUD>(RootManager.Instance.MenuStack.Top).GetChildByName("mc_healthBarsHolder");
                GameObject gameplay = fixture.World.Root.Children.Single(level => level.Name == "mission1").Find("Gameplay");
                Component manager = gameplay.Components.Single(c => c.GetType().Name == "MainCharacterManagerComponent");
                var knight = (CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager);
                BuffComponent buffs = knight.GameObject.GetComponent<BuffComponent>();

                buffs.BroadcastAddBuffToInstance("Guard", 5f, null);
                buffs.BroadcastAddBuffToInstance("Stun", 5f, null);
                HUDHealthBar bar = Assert.Single(bars.Children.Cast<HUDHealthBar>(), b => b.BuffList[0].Visible);
                Assert.Equal("Guard", bar.BuffList[0].BuffData.Id);
                Assert.True(bar.HasGotCC);
                Assert.DoesNotContain(bar.DebuffList, slot => slot.Visible);

                buffs.BroadcastRemoveBuffToInstance("Guard");
                fixture.RunFrames(2);
                Assert.False(bar.BuffList[0].Visible);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }
    }
}
