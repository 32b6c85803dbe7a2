/*
 * Each test feeds InputManager synthetic touch events and runs frames, so that the engine's
 * Flash-style stage dispatches them to controls placed at fixed stage coordinates. Tap queues a
 * press and a release before one frame. Drag gives the press, the move and the release a frame
 * each. Every test loads a movie to get a stage, adds its controls, and then checks the events,
 * state or positions they produced. Each touch uses its own id.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Engine.Tests.Flash;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Ixtarex.Engine.Tests.UI
{
    [Collection(EngineCollection.Name)]
    public class ControlsTests
    {
        readonly EngineFixture fixture;

        public ControlsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A finger of the device, as the platform hands it to the engine.
        /// </summary>
        void Tap(int id, int x, int y)
        {
            // Both events are queued before the single frame runs, so the control handles press
            // and release in the same update.
            InputManager.TouchPressEvent(true, id, x, y);
            InputManager.TouchPressEvent(false, id, x, y);
            fixture.RunFrames(1);
        }

        /// <summary>
        /// A finger pressed, slid along x and lifted, a frame each.
        /// </summary>
        void Drag(int id, int fromX, int toX, int y)
        {
            // A frame after each step makes the press get handled before the move, and the move
            // before the release.
            InputManager.TouchPressEvent(true, id, fromX, y);
            fixture.RunFrames(1);
            InputManager.TouchMoveEvent(id, toX, y);
            fixture.RunFrames(1);
            InputManager.TouchPressEvent(false, id, toX, y);
            fixture.RunFrames(1);
        }

        [Fact]
        public void AButtonIsPressedReleasedAndClickedUnlessDisabledAndACheckBoxTogglesOnATap()
        {
            Stage stage = FlashMovies.Movie(fixture, "Controls.swf", typeof(TestRoot).FullName).Stage;
            var button = new Button { X = 1010, Y = 10, Width = 40, Height = 20 };
            var checkBox = new CheckBox { X = 1100, Y = 10, Width = 20, Height = 20 };
            stage.AddChild(button);
            stage.AddChild(checkBox);
            var seen = new List<string>();
            button.TouchBegin += (sender, e) => seen.Add("pressed");
            button.TouchEnd += (sender, e) => seen.Add("released");
            button.TouchTap += (sender, e) => seen.Add("clicked");
            checkBox.CheckedChanged += (sender, e) => seen.Add("checked " + checkBox.Checked);

            // Tap at (1020, 20): this lies inside the button's 1010–1050 by 10–30 area.
            Tap(1, 1020, 20);
            // With MouseEnabled off, the second tap on the button adds nothing to seen.
            button.MouseEnabled = false;
            Tap(2, 1020, 20);
            // Tap at (1110, 20): this hits the check box at 1100–1120. It starts unchecked, so the
            // tap turns it to True.
            Tap(3, 1110, 20);

            Assert.Equal(new[] { "pressed", "released", "clicked", "checked True" }, seen);
        }

        [Fact]
        public void ASwitchTogglesWhenItsKnobIsSlidAndReleased()
        {
            Stage stage = FlashMovies.Movie(fixture, "Switch.swf", typeof(TestRoot).FullName).Stage;
            var control = new Switch { X = 1300, Y = 10 };
            var knob = new Sprite { Width = 20, Height = 20, MouseEnabled = true };
            // The knob stops its own TouchEnd from reaching its parents. The switch still toggles,
            // because it captured the touch.
            knob.TouchEnd += (sender, e) => e.StopPropagation();
            control.AddChild(knob);
            stage.AddChild(control);

            // The switch captures the touch on its knob: the release goes to the switch, its
            // target still the knob, though the knob keeps its own releases from its parents.
            Drag(4, 1310, 1330, 20);
            // The touch at x 1310 lands on the knob, which covers 1300–1320. Sliding 20 to the
            // right and releasing turns the switch on.
            Assert.True(control.Checked);
        }

        /// <summary>
        /// A scroll bar whose slot and handle are plain sprites: a 300-wide slot and a 50-wide
        /// handle, each 20 high, and the bar itself sized 300 × 20.
        /// </summary>
        class Bar : ScrollBar
        {
            public Bar()
            {
                slot = new Sprite { Width = 300, Height = 20 };
                handle = new Sprite { Width = 50, Height = 20 };
                AddChild(slot);
                AddChild(handle);
                Width = 300;
                Height = 20;
            }
        }

        [Fact]
        public void AScrollBarKeepsTheTouchDraggingItsHandle()
        {
            Stage stage = FlashMovies.Movie(fixture, "Switch.swf", typeof(TestRoot).FullName).Stage;
            var panel = new Sprite { X = 1000, Y = 300 };
            var bar = new Bar();
            panel.AddChild(bar);
            stage.AddChild(panel);
            int panelMoves = 0;
            panel.TouchMove += (sender, e) => panelMoves++;
            float value = 0;
            bar.Change += (sender, newValue, prevValue) => value = newValue;

            // A touch on the handle drags it; the panel under the bar gets none of the drag.
            Drag(5, 1025, 1150, 310);
            // The handle can travel 300 - 50 = 250. The finger grabs it at 1025 and moves 125 to
            // 1150, so the value is 125 / 250 = 0.5, checked to two decimal places.
            Assert.Equal(0.5f, value, 2);
            // The bar keeps the touch, so the panel's TouchMove handler never runs.
            Assert.Equal(0, panelMoves);
        }

        [Fact]
        public void AScrollPaneFollowsTheFingerDraggingItsContentWithinItsBounds()
        {
            Stage stage = FlashMovies.Movie(fixture, "Scroll.swf", typeof(TestRoot).FullName).Stage;
            var content = new Sprite { Width = 400, Height = 100 };
            var bounds = new Sprite { Width = 300, Height = 0 };
            var pane = new ScrollPane { X = 500, Y = 500 };
            pane.AddChild(bounds);
            pane.AddChild(content);
            pane.Content = content;
            pane.Bounds = bounds;
            stage.AddChild(pane);

            // The press at (700, 550) falls on the content, which spans 500–900 once the pane sits
            // at (500, 500).
            InputManager.TouchPressEvent(true, 9, 700, 550);
            fixture.RunFrames(1);
            InputManager.TouchMoveEvent(9, 650, 550);
            fixture.RunFrames(1);
            // The finger moved 50 to the left, and the content followed by the same 50.
            Assert.Equal(-50f, content.X);
            InputManager.TouchMoveEvent(9, 100, 550);
            fixture.RunFrames(1);
            // The second move asks for 600 to the left in all, and the content stops at -300.
            Assert.Equal(-300f, content.X);
            // Touch 9 is released so that it does not stay pressed after the test.
            InputManager.TouchPressEvent(false, 9, 100, 550);
            fixture.RunFrames(1);
        }
    }
}
