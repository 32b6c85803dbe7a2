/*
 * Builds sprite trees on the stage of a movie whose root is TestRoot, and checks how the display
 * objects behave. Position, scale, alpha, visibility and masks compose from parent to child.
 * Adding, removing and reordering children raise their events and assign depths. Movie clips jump
 * to frames and labels and run their frame scripts, and timers tick on game time. Each test that
 * adds children to the stage removes them again at its end.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Ixtarex.Engine.Tests.Flash
{
    [Collection(EngineCollection.Name)]
    public class DisplayListTests
    {
        readonly EngineFixture fixture;
        readonly Stage stage;

        public DisplayListTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for each test, so each test gets the stage of a movie
            // loaded and run for one frame just before it.
            stage = FlashMovies.Movie(fixture, "displaylist.swf", typeof(TestRoot).FullName).Stage;
        }

        [Fact]
        public void PositionScaleAlphaAndVisibilityComposeDownTheTree()
        {
            var panel = new Sprite { Name = "panel", X = 10, Y = 20, ScaleX = 2, ScaleY = 2, Alpha = 0.5f };
            var button = new Sprite { Name = "button", X = 5, Y = 5, Width = 10, Height = 10, Alpha = 0.5f };
            panel.AddChild(button);
            stage.AddChild(panel);

            Assert.Same(button, panel.GetChildByName("button"));
            // Alpha multiplies down the tree: 0.5 × 0.5 = 0.25, compared to three decimal places.
            Assert.Equal(0.25f, button.AbsoluteAlpha, 3);
            var bounds = button.WorldBounds;
            // Panel at (10, 20) with scale 2: the button's origin is 10 + 5×2 = 20 and 20 + 5×2 =
            // 30, and its 10 × 10 size doubles to 20 × 20.
            Assert.Equal(new[] { 20f, 30f, 20f, 20f }, new[] { bounds.X, bounds.Y, bounds.Width, bounds.Height });
            // (25, 35) lies inside x 20..40 and y 30..50; x 45 lies past the right edge at 40.
            Assert.True(button.HitTestPoint(25, 35));
            Assert.False(button.HitTestPoint(45, 35));
            // A mirrored child turned afterwards stays mirrored: its right side lies left of its origin.
            button.ScaleX = -1;
            button.RotationZ = 10;
            Assert.True(button.LocalToGlobal(new Vector2(10, 0)).X < button.LocalToGlobal(new Vector2(0, 0)).X);

            panel.Visible = false;
            Assert.False(button.AbsoluteVisible);
            // Hiding the parent makes the child count as hidden too, and the point that hit before
            // no longer hits.
            Assert.False(button.HitTestPoint(25, 35));
            stage.RemoveChild(panel);
        }

        [Fact]
        public void AMaskLimitsTheHitArea()
        {
            var picture = new Sprite { Width = 100, Height = 100 };
            var mask = new Sprite { Width = 10, Height = 10 };
            stage.AddChild(picture);
            stage.AddChild(mask);
            // The mask is set only after both sprites are on the stage. (5, 5) is inside the 10 ×
            // 10 mask; (50, 50) is inside the picture but outside the mask.
            picture.Mask = mask;

            Assert.True(picture.HitTestPoint(5, 5));
            Assert.False(picture.HitTestPoint(50, 50));
            stage.RemoveChild(picture);
            stage.RemoveChild(mask);
        }

        [Fact]
        public void AddingRemovingAndReorderingRaiseTheirEvents()
        {
            var changes = new List<string>();
            // Each hierarchy change is logged as "+name" or "-name", in the order raised.
            Stage.HierarchyChangedDelegate onChange = (sender, e) => changes.Add((e.Added ? "+" : "-") + e.DisplayObject.Name);
            stage.HierarchyChanged += onChange;
            var first = new Sprite { Name = "first" };
            var second = new Sprite { Name = "second" };
            bool removedFromStage = false;
            second.RemovedFromStage += (sender, e) => removedFromStage = true;

            stage.AddChild(first);
            stage.AddChild(second);
            // Moving second to first's index puts it below first; the expected log shows that this
            // reorder adds no entry to changes.
            stage.SetChildIndex(second, stage.GetChildIndex(first));
            Assert.True(stage.GetChildIndex(second) < stage.GetChildIndex(first));
            stage.RemoveChild(second);
            stage.RemoveChild(first);
            stage.HierarchyChanged -= onChange;

            Assert.Equal(new[] { "+first", "+second", "-second", "-first" }, changes);
            Assert.True(removedFromStage);
            // Once removed, the sprite no longer refers to a stage.
            Assert.Null(second.Stage);
        }

        [Fact]
        public void ChildrenAddedByIndexTakeTheDepthOfTheirPlace()
        {
            var panel = new Sprite();
            var first = new Sprite();
            var second = new Sprite();
            var between = new Sprite();

            panel.AddChild(first);
            panel.AddChild(second);
            panel.AddChildAt(between, 1);

            // Appended children take -16384 and -16383. Inserting at index 1 gives the new child
            // -16383 and shifts second to -16382.
            Assert.Equal(new[] { -16384, -16383, -16382 }, new[] { first.Depth, between.Depth, second.Depth });
        }

        [Fact]
        public void MovieClipsGoToFramesAndLabelsAndRunTheirFrameScripts()
        {
            // Four frames, since there are four playlist slots, with "intro" on frame 1 and "loop"
            // on frame 3.
            var definition = new MovieClipDefinition(null, 1, new PlaylistData[4][], new[] { new FrameLabel("intro", 1), new FrameLabel("loop", 3) });
            var clip = new MovieClip(definition);
            var entered = new List<int>();
            // Frame 2's script records the frame it runs on; the stop script is attached by label,
            // so it runs at frame 3.
            clip.AddFrameScript(2, movie => entered.Add(movie.CurrentFrame));
            clip.AddFrameScript("loop", MovieClip.StopScript);
            stage.AddChild(clip);

            // After three frames the clip sits on frame 3 and is stopped by the loop label's
            // script, and frame 2's script ran exactly once.
            fixture.RunFrames(3);
            Assert.Equal(3, clip.CurrentFrame);
            Assert.Equal("loop", clip.CurrentLabel);
            Assert.False(clip.IsPlaying);
            Assert.Equal(new[] { 2 }, entered);

            clip.GotoAndStop("intro");
            Assert.Equal(1, clip.CurrentFrame);
            // A label the clip lacks is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => clip.GotoAndPlay("outro"));
            stage.RemoveChild(clip);
        }

        [Fact]
        public void ATimerTicksAsItsIntervalGoesBy()
        {
            // A 1 ms interval and a 60000 ms one, both counted in game time.
            var timer = new Timer(1) { UseGameTime = true };
            var slow = new Timer(60000) { UseGameTime = true };
            int ticks = 0, slowTicks = 0;
            timer.Tick += (sender, e) => ticks++;
            slow.Tick += (sender, e) => slowTicks++;

            fixture.RunFrames(1);
            // A timer that has not been started does not tick, even as frames run.
            Assert.Equal(0, ticks);
            timer.Start();
            slow.Start();
            fixture.RunFrames(2);
            // Any count of one or more ticks passes; two frames cover far more than 1 ms but
            // nowhere near 60000 ms.
            Assert.True(ticks >= 1);
            Assert.Equal(0, slowTicks);
            slow.Stop();
        }
    }
}
