using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Ixtarex.Engine.Tests.Flash
{
    [Collection(EngineCollection.Name)]
    public class TouchTests
    {
        /// <summary>
        /// The finger of the device the stand-in serves.
        /// </summary>
        [DllImport("__Internal")]
        static extern void EngineStub_PushTouch(ulong id, float x, float y, int phase, double time);

        const int Began = 0, Moved = 1, Ended = 3;

        readonly EngineFixture fixture;

        public TouchTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TouchesGoToTheObjectUnderTheFingerAndBubbleUp()
        {
            Stage stage = FlashMovies.Movie(fixture, "touch.swf", typeof(TestRoot).FullName).Stage;
            var panel = new Sprite { Name = "panel", Width = 300, Height = 300, MouseEnabled = true };
            var button = new Sprite { Name = "button", X = 100, Y = 100, Width = 50, Height = 50, MouseEnabled = true };
            var cover = new Sprite { Name = "cover", X = 200, Y = 200, Width = 50, Height = 50 };
            panel.AddChild(button);
            panel.AddChild(cover);
            stage.AddChild(panel);
            var seen = new List<string>();
            button.TouchBegin += (sender, e) => seen.Add("button begin " + e.Phase);
            panel.TouchBegin += (sender, e) => seen.Add("panel begin " + e.Phase);
            button.TouchMove += (sender, e) => seen.Add("button move");
            button.TouchEnd += (sender, e) => seen.Add("button end");
            button.TouchTap += (sender, e) => seen.Add("button tap");

            EngineStub_PushTouch(7, 110, 110, Began, 1.0);
            fixture.RunFrames(1);
            EngineStub_PushTouch(7, 111, 110, Moved, 1.05);
            EngineStub_PushTouch(7, 111, 110, Ended, 1.1);
            fixture.RunFrames(1);
            // Not mouse-enabled: the touch goes to the panel below it.
            EngineStub_PushTouch(8, 210, 210, Began, 2.0);
            EngineStub_PushTouch(8, 210, 210, Ended, 3.0);
            fixture.RunFrames(1);

            Assert.Equal(new[] { "button begin AtTarget", "panel begin Bubbling", "button move", "button end", "button tap", "panel begin AtTarget" }, seen);
        }
    }
}
