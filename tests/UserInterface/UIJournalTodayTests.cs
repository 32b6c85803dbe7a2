using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.DataList;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The journal's today pop-up and its bingo board on the launcher's menu level, against the
    /// services stand-in's bingo event. No code of the game opens the pop-up or places the board's
    /// columns, so the pop-up is registered here and a column made as the library makes its symbol.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIJournalTodayTests
    {
        readonly EngineFixture fixture;
        readonly GameObject game;

        public UIJournalTodayTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            game = GameJoin.Game(fixture);
        }

        /// <summary>
        /// The served bingo event, once its start has put its grid in the profile.
        /// </summary>
        PlayerProfileComponent.BingoEventDataState ServedBingo()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var events = game.GetComponent<GameTimeLimitedEventsComponent>();
            Online.Until(fixture, () => events.IsActiveEvent("bingo") && profile.BingoEventStates != null && profile.BingoEventStates.Any(s => s.Id == "bingo"));
            return profile.BingoEventStates.First(s => s.Id == "bingo");
        }

        /// <summary>
        /// The today pop-up pushed on the root's pop-up stack on its bingo tab.
        /// </summary>
        RootManager PushBingoTab()
        {
            fixture.RunFrames(2);
            RootManager root = RootManager.Instance;
            var container = new Sprite();
            container.AddChild(Library.CreateInstance(typeof(JournalToday).FullName, null));
            root.PopUpStack.RegisterMenuType(typeof(JournalToday), container);
            root.PopUpStack.Push(typeof(JournalToday), new JournalTodayParam { TabPhase = JournalToday.TabPhase.BingoEvent });
            fixture.RunFrames(1);
            return root;
        }

        /// <summary>
        /// The bingo tab shows the running bingo event of the game's data; a column of its board lists
        /// the column's tasks, each with its progress against the target the event gives it.
        /// </summary>
        [Fact]
        public void TheBingoTabShowsTheServedBingoEventAndAColumnListsItsTasksWithTheirTargets()
        {
            PlayerProfileComponent.BingoEventDataState bingo = ServedBingo();
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                RootManager root = PushBingoTab();
                Assert.IsType<JournalToday>(root.PopUpStack.Top);
                var holder = root.PopUpStack.Top.GetChildByName<Sprite>("mc_bingoEventHolder");
                Assert.True(holder.Visible);

                var column = (Sprite)Library.CreateInstance("UserInterface.Menus.ActivityJournal.Controls.BingoItem", null);
                holder.AddChild(column);
                column.GetType().GetProperty("BingoRowData").SetValue(column, bingo.Tasks.Select(row => row[0]).ToList());
                column.GetType().GetMethod("RefreshDisplay", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(column, new object[] { root, 3 });

                DataList cells = column.GetChildByName<DataList>("mydataList_List");
                var progress = Enumerable.Range(0, 3).Select(i => ((TextBase)((Sprite)((ItemRenderer)cells.GetItemAt(i)).Feeder).GetChildByName("tf_progress")).Text);
                Assert.Equal(new[] { "0/3", "0/2", "0/6" }, progress);
            }
            finally
            {
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// With no bingo event running (the served one over), the bingo tab keeps its holder hidden.
        /// </summary>
        [Fact]
        public void TheBingoTabStaysHiddenWhenNoBingoEventRuns()
        {
            PlayerProfileComponent.BingoEventDataState bingo = ServedBingo();
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            bingo.Expired = true;
            try
            {
                RootManager root = PushBingoTab();
                Assert.False(root.PopUpStack.Top.GetChildByName<Sprite>("mc_bingoEventHolder").Visible);
            }
            finally
            {
                bingo.Expired = false;
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
