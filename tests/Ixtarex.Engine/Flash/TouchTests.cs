/*
 * Pushes touches into the engine and checks where the stage delivers them. A touch goes to the
 * topmost mouse-enabled object under the finger and bubbles to its parents. A finger over pads on
 * two movies' stages reaches only one of them, and a later finger still counts. Touches pushed
 * between frames are handled when the next frame runs.
 */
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

        /// <summary>
        /// Phase codes passed as the third-to-last argument of EngineStub_PushTouch.
        /// </summary>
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
            // TouchBegin handlers record the event phase, so the log shows the target first and
            // then the bubbling.
            button.TouchBegin += (sender, e) => seen.Add("button begin " + e.Phase);
            panel.TouchBegin += (sender, e) => seen.Add("panel begin " + e.Phase);
            button.TouchMove += (sender, e) => seen.Add("button move");
            button.TouchEnd += (sender, e) => seen.Add("button end");
            button.TouchTap += (sender, e) => seen.Add("button tap");

            EngineStub_PushTouch(7, 110, 110, Began, 1.0);
            fixture.RunFrames(1);
            // Move and end are pushed together and handled in one frame, after the begin was
            // handled in the previous one.
            EngineStub_PushTouch(7, 111, 110, Moved, 1.05);
            EngineStub_PushTouch(7, 111, 110, Ended, 1.1);
            fixture.RunFrames(1);
            // Not mouse-enabled: the touch goes to the panel below it.
            EngineStub_PushTouch(8, 210, 210, Began, 2.0);
            // Began and ended a second apart. The log expects only the panel's begin here; nothing
            // from the button.
            EngineStub_PushTouch(8, 210, 210, Ended, 3.0);
            fixture.RunFrames(1);

            // The touch on the button runs target, bubble to panel, move, end, tap. The touch on
            // the cover reaches the panel as its target.
            Assert.Equal(new[] { "button begin AtTarget", "panel begin Bubbling", "button move", "button end", "button tap", "panel begin AtTarget" }, seen);
        }

        [Fact]
        public void AFingerOnTwoStagesStaysWithOneAndLaterFingersStillCount()
        {
            SWFComponent first = FlashMovies.Movie(fixture, "touchA.swf", typeof(TestRoot).FullName);
            SWFComponent second = FlashMovies.Movie(fixture, "touchB.swf", typeof(TestRoot).FullName);
            var seen = new List<string>();
            foreach (SWFComponent movie in new[] { first, second })
            {
                // Both pads sit at the same screen spot, each named after its movie's file so the
                // log shows which stage took the touch.
                var pad = new Sprite { Name = movie.File, X = 400, Y = 400, Width = 50, Height = 50, MouseEnabled = true };
                pad.TouchBegin += (sender, e) => seen.Add(((Sprite)sender).Name);
                movie.Stage.AddChild(pad);
            }

            // One finger over both pads: exactly one name must be logged for it.
            EngineStub_PushTouch(20, 410, 410, Began, 5.0);
            fixture.RunFrames(1);
            EngineStub_PushTouch(20, 410, 410, Ended, 5.1);
            fixture.RunFrames(1);
            // A new finger id, pushed once the first has ended, must still be delivered.
            EngineStub_PushTouch(21, 420, 420, Began, 6.0);
            EngineStub_PushTouch(21, 420, 420, Ended, 6.1);
            fixture.RunFrames(1);
            // Both movies are destroyed so that their stages do not catch touches in later tests.
            first.GameObject.Destroy();
            second.GameObject.Destroy();

            Assert.Equal(2, seen.Count);
            // Both fingers reached the same stage's pad.
            Assert.Equal(seen[0], seen[1]);
        }
    }
}
