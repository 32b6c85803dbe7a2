/*
 * Checks native-backed display objects on a movie's stage. A video whose file is absent reports
 * STREAM_NOT_FOUND after a frame, while one disposed before that frame reports nothing. A bitmap
 * that wraps another's native bitmap can be disposed without harming the owner. A world display's
 * root object belongs to the fixture's world, under its root.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Xunit;

namespace Ixtarex.Engine.Tests.Flash
{
    [Collection(EngineCollection.Name)]
    public class NativeDisplayTests
    {
        readonly EngineFixture fixture;
        readonly Stage stage;

        public NativeDisplayTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            stage = FlashMovies.Movie(fixture, "media.swf", typeof(TestRoot).FullName).Stage;
        }

        [Fact]
        public void AVideoThatIsNotThereReportsItsStreamMissing()
        {
            var video = new Video(320, 240);
            VideoErrorEventArgs.ErrorCode? error = null;
            video.InitializationError += (sender, e) => error = e.Code;
            stage.AddChild(video);

            // Setting File queues the load, and the error arrives only once a frame has run.
            video.File = "Videos/Intro.mp4";
            fixture.RunFrames(1);

            Assert.Equal(VideoErrorEventArgs.ErrorCode.STREAM_NOT_FOUND, error);
            stage.RemoveChild(video);
        }

        [Fact]
        public void AVideoClosedInTheFrameItIsGivenItsFileLoadsNothing()
        {
            var video = new Video(320, 240);
            VideoErrorEventArgs.ErrorCode? error = null;
            video.InitializationError += (sender, e) => error = e.Code;
            stage.AddChild(video);

            // Its screen closes before the next frame, which runs the load the file queued.
            video.File = "Videos/Intro.mp4";
            stage.RemoveChild(video);
            // Removed and disposed in the same frame, before RunFrames gives the queued load a
            // chance to run.
            video.Dispose();
            fixture.RunFrames(2);

            // Two frames pass, and still no error is raised for the disposed video.
            Assert.Null(error);
        }

        /// <summary>
        /// A bitmap over another's native bitmap, which stays the other's.
        /// </summary>
        class SharedBitmap : NativeBitmapData
        {
            /// <summary>
            /// Adopts the owner's native reference and passes false to InitSelf.
            /// </summary>
            public SharedBitmap(NativeBitmapData owner) { InitSelf(((INativeReference)owner).Self, false); }
        }

        [Fact]
        public void ABitmapDisposedLeavesTheNativeBitmapItSharesToItsOwner()
        {
            var owner = new NativeBitmapData();
            owner.Init(64, 32, true);

            // The wrapper is disposed first; the owner must still report its 64-pixel width
            // afterwards.
            new SharedBitmap(owner).Dispose();

            Assert.Equal(64, owner.Width);
            owner.Dispose();
        }

        [Fact]
        public void AWorldDisplayShowsItsStagesWorld()
        {
            var display = new WorldDisplay { Ortho = true, CameraScale = 2 };
            stage.AddChild(display);

            // The display's root object lives in the fixture's world and hangs directly under the
            // world root.
            Assert.Same(fixture.World, display.RootObject.World);
            Assert.Same(fixture.World.Root, display.RootObject.Parent);
            stage.RemoveChild(display);
        }
    }
}
