using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Tests
{
    /// <summary>
    /// Taps fed to the stage through the engine stand-in's touch feed, as the device feeds them.
    /// </summary>
    static class Touches
    {
        [DllImport("__Internal")]
        static extern void EngineStub_PushTouch(ulong id, float x, float y, int phase, double time);

        const int Began = 0, Ended = 3;

        /// <summary>
        /// A finger down on the target's middle, a frame, the finger up, two frames.
        /// </summary>
        public static void Tap(EngineFixture fixture, DisplayObject target, ulong finger, double time)
        {
            Vector2 at = target.LocalToGlobal(new Vector2(target.Width / 2, target.Height / 2));
            EngineStub_PushTouch(finger, at.X, at.Y, Began, time);
            fixture.RunFrames(1);
            EngineStub_PushTouch(finger, at.X, at.Y, Ended, time + 0.1);
            fixture.RunFrames(2);
        }

        /// <summary>
        /// A tap on the button, placed first where the screen's art would put it.
        /// </summary>
        public static void TapPlaced(EngineFixture fixture, DisplayObject button, ulong finger, double time)
        {
            button.X = 1300;
            button.Y = 500;
            button.Width = 80;
            button.Height = 80;
            ((InteractiveObject)button).MouseEnabled = true;
            Tap(fixture, button, finger, time);
        }
    }
}
