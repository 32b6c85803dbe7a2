/*
 * Shown tracks which item indices currently have display items, through the ItemData and
 * ItemDisposed events. TwentyItems builds a 20-item scrollable list on a fresh movie's stage. Drag
 * sends a press, two moves and a release along y, then runs three frames for the list to settle.
 * The tests check ListView's selection rules, which items a scrolled list shows and where, how a
 * drag or a throw comes to rest, paging with Next and Previous and in a TextPane, and a selection
 * surviving its items being shown again.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.Tests.Flash;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Xunit;

namespace Ixtarex.Engine.Tests.UI
{
    [Collection(EngineCollection.Name)]
    public class ListTests
    {
        readonly EngineFixture fixture;

        public ListTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The items a list shows now, by index, as its item events tell them.
        /// </summary>
        static Dictionary<int, DisplayObject> Shown(ScrollableListView list)
        {
            var shown = new Dictionary<int, DisplayObject>();
            // The handlers must be attached before ItemCount or Lines is set to catch the first
            // items. An index shown again overwrites its entry with the new display item.
            list.ItemData += (sender, e) => shown[e.ItemIndex] = e.DisplayItem;
            list.ItemDisposed += (sender, e) => shown.Remove(e.ItemIndex);
            return shown;
        }

        void Drag(int id, int x, int fromY, int throughY, int toY)
        {
            InputManager.TouchPressEvent(true, id, x, fromY);
            fixture.RunFrames(1);
            InputManager.TouchMoveEvent(id, x, throughY);
            fixture.RunFrames(1);
            InputManager.TouchMoveEvent(id, x, toY);
            fixture.RunFrames(1);
            InputManager.TouchPressEvent(false, id, x, toY);
            // Three frames after the release give the list time to react to the lifted finger.
            fixture.RunFrames(3);
        }

        [Fact]
        public void AListViewShowsItsItemsAndKeepsItsMostSelectedDeselectingTheOldest()
        {
            var list = new ListView(typeof(FdkItemRenderer));
            var items = new List<FdkItemRenderer>();
            var seen = new List<string>();
            list.ItemData += (sender, e) => items.Add((FdkItemRenderer)e.DisplayItem);
            list.ItemSelect += (sender, e) => seen.Add("select " + e.ItemIndex);
            list.ItemDeselect += (sender, e) => seen.Add("deselect " + e.ItemIndex);
            // The limit of two with DeselectOldest makes the selection of 2 first deselect 0,
            // which gives the event order asserted below.
            list.MaxSelectableItems = 2;
            list.DeselectOldest = true;

            // ItemCount is set before SelectedIndexes, so the items exist when they are selected.
            list.ItemCount = 3;
            list.SelectedIndexes = new[] { 0, 1, 2 };

            Assert.Equal(new[] { 0, 1, 2 }, items.Select(item => item.Index));
            Assert.Equal(new[] { "select 0", "select 1", "deselect 0", "select 2" }, seen);
            Assert.Equal(new[] { false, true, true }, items.Select(item => item.Selected));
        }

        [Fact]
        public void ASingleSelectionListMovesItsSelectionToTheItemSelectedNext()
        {
            var list = new ListView(typeof(FdkItemRenderer));
            var items = new List<FdkItemRenderer>();
            list.ItemData += (sender, e) => items.Add((FdkItemRenderer)e.DisplayItem);

            // No MaxSelectableItems is set here, and the test expects a single selection: of {0,
            // 2} only 2 remains.
            list.ItemCount = 3;
            list.SelectedIndexes = new[] { 0, 2 };

            Assert.Equal(new[] { 2 }, list.selectedIndexes);
            Assert.Equal(new[] { false, false, true }, items.Select(item => item.Selected));
        }

        /// <summary>
        /// A list of 20 items 20 high, showing three, on a new movie's stage at (1200, 100), and
        /// the items it shows.
        /// </summary>
        ScrollableListView TwentyItems(out SWFComponent movie, out Dictionary<int, DisplayObject> shown)
        {
            movie = FlashMovies.Movie(fixture, "Lists.swf", typeof(TestRoot).FullName);
            // The view is 100 × 60 and the items are 20 high, so three fit at once.
            var list = new ScrollableListView(new TopAlignedList(), typeof(FdkItemRenderer), new Rectangle(0, 0, 100, 60));
            list.CreateItemFunction = (index, args) => new FdkItemRenderer { Width = 100, Height = 20 };
            list.X = 1200;
            list.Y = 100;
            movie.Stage.AddChild(list);
            shown = Shown(list);
            // ItemCount is set after Shown is attached, so the items created for the view are
            // recorded.
            list.ItemCount = 20;
            return list;
        }

        [Fact]
        public void AScrollableListShowsTheItemsInItsViewFollowsTheFingerAndSelectsATappedItem()
        {
            ScrollableListView list = TwentyItems(out SWFComponent movie, out Dictionary<int, DisplayObject> shown);
            var selected = new List<int>();
            var tapped = new List<int>();
            list.ItemSelect += (sender, e) => selected.Add(e.ItemIndex);
            list.ItemTap += (sender, e) => tapped.Add(e.ItemIndex);

            Assert.Equal(new[] { 0, 1, 2 }, shown.Keys.OrderBy(i => i));

            // The drag goes 40 up, from 150 to 110. Item 2 moves to 0, 3 to 20 and 4 to 40, while
            // item 1 at -20 leaves the view.
            Drag(5, 1250, 150, 110, 110);
            Assert.Equal(new[] { 2, 3, 4 }, shown.Keys.OrderBy(i => i));
            Assert.Equal(20f, shown[3].Y);

            // The tap at y 130 is 30 into the view. With the 40 scrolled, that is content position
            // 70, inside item 3's 60–80.
            InputManager.TouchPressEvent(true, 6, 1250, 130);
            InputManager.TouchPressEvent(false, 6, 1250, 130);
            fixture.RunFrames(1);
            // Only the item tapped is selected: the items scrolled out (0 and 1) are not.
            Assert.Equal(new[] { 3 }, selected);
            Assert.Equal(new[] { 3 }, tapped);
            Assert.True(((FdkItemRenderer)shown[3]).Selected);
            movie.GameObject.Destroy();
        }

        [Fact]
        public void ADraggedListComesToRestOnTheItemNearestItsTop()
        {
            ScrollableListView list = TwentyItems(out SWFComponent movie, out Dictionary<int, DisplayObject> shown);
            var rested = new List<int>();
            list.IndexChanged += (sender, e) => rested.Add(e.CurrentIndex);

            // 55 up: item 2 stands at -15, item 3 at 5; the list comes back by 5 onto item 3.
            Drag(5, 1250, 150, 95, 95);
            // Twenty frames let the list come to rest on item 3.
            fixture.RunFrames(20);
            Assert.InRange(shown[3].Y, -0.5f, 0.5f);
            Assert.Equal(new[] { 3 }, rested);
            movie.GameObject.Destroy();
        }

        [Fact]
        public void AThrownListGoesOnAfterTheFingerLeavesIt()
        {
            ScrollableListView list = TwentyItems(out SWFComponent movie, out Dictionary<int, DisplayObject> shown);

            // 30 up, the last move 20: the throw takes the list near 60 further, onto item 4 (the
            // finger alone would leave it on item 1).
            Drag(7, 1250, 150, 140, 120);
            // Forty frames let the throw run out and settle.
            fixture.RunFrames(40);
            Assert.InRange(shown[4].Y, -0.5f, 0.5f);
            movie.GameObject.Destroy();
        }

        [Fact]
        public void NextAndPreviousBringTheNextAndThePreviousItemToTheTop()
        {
            ScrollableListView list = TwentyItems(out SWFComponent movie, out Dictionary<int, DisplayObject> shown);

            // Each Next is given 40 frames to finish scrolling before the next call. After two
            // calls item 2 is at the top, and Previous brings item 1 back.
            list.Next();
            fixture.RunFrames(40);
            list.Next();
            fixture.RunFrames(40);
            Assert.InRange(shown[2].Y, -0.5f, 0.5f);
            list.Previous();
            fixture.RunFrames(40);
            Assert.InRange(shown[1].Y, -0.5f, 0.5f);
            movie.GameObject.Destroy();
        }

        [Fact]
        public void ATextPaneShowsItsLinesAndItsNextPage()
        {
            SWFComponent movie = FlashMovies.Movie(fixture, "TextPane.swf", typeof(TestRoot).FullName);
            Stage stage = movie.Stage;
            // The 60-high view fits three 20-high lines, and indexIncrement 3 makes Next advance
            // by that page of three.
            var pane = new TextPane(new ListSettings(new TopAlignedList(), typeof(ListItem), new Rectangle(0, 0, 200, 60), indexIncrement: 3));
            pane.CreateItemFunction = (index, args) =>
            {
                var line = new ListItem { Width = 200, Height = 20 };
                line.AddChild(new Textfield { Width = 200, Height = 20 });
                return line;
            };
            stage.AddChild(pane);
            Dictionary<int, DisplayObject> shown = Shown(pane);

            pane.Lines = Enumerable.Range(0, 10).Select(i => "line " + i).ToArray();
            // The text of each shown line is read through its ListItem's first child, the
            // Textfield added in CreateItemFunction.
            Assert.Equal(new[] { "line 0", "line 1", "line 2" }, shown.OrderBy(p => p.Key).Select(p => ((Textfield)((ListItem)p.Value).GetChildAt(0)).Text));

            pane.Next();
            fixture.RunFrames(2);
            Assert.Equal(new[] { "line 3", "line 4", "line 5" }, shown.OrderBy(p => p.Key).Select(p => ((Textfield)((ListItem)p.Value).GetChildAt(0)).Text));
            movie.GameObject.Destroy();
        }

        [Fact]
        public void AnItemTheListShowsAgainAfterARebuildKeepsItsSelection()
        {
            ScrollableListView list = TwentyItems(out SWFComponent movie, out Dictionary<int, DisplayObject> shown);
            var deselected = new List<int>();
            list.ItemDeselect += (sender, e) => deselected.Add(e.ItemIndex);
            // With nothing scrolled, y 130 is 30 into the view, inside item 1's 20–40, so item 1
            // is selected.
            InputManager.TouchPressEvent(true, 6, 1250, 130);
            InputManager.TouchPressEvent(false, 6, 1250, 130);
            fixture.RunFrames(1);

            // 10 up: item 3 comes into the view, and the list shows its items again.
            Drag(5, 1250, 150, 145, 140);
            // After 10 up, item 1 spans 10–30 and stays in view. Thirty frames let the list
            // settle, and item 1 is still selected with no deselect event.
            fixture.RunFrames(30);
            Assert.Empty(deselected);
            Assert.True(((FdkItemRenderer)shown[1]).Selected);
            movie.GameObject.Destroy();
        }
    }
}
