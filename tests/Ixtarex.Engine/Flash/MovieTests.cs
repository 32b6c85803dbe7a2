/*
 * Loads movies through FlashMovies and checks the stage each one gets. The root is built from the
 * class named in code, movie time follows real time when the world runs slowed, and a class name
 * that no code provides leaves the stage empty.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Ixtarex.Engine.Tests.Flash
{
    [Collection(EngineCollection.Name)]
    public class MovieTests
    {
        readonly EngineFixture fixture;

        public MovieTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AMovieShowsARootOfTheClassTheCodeGives()
        {
            SWFComponent movie = FlashMovies.Movie(fixture, "Menu.swf", typeof(TestRoot).FullName);
            int created = 0;
            // The handler is attached after the movie has already run its first frame, yet the
            // test expects exactly one call.
            movie.RootCreated += (sender, e) => created++;

            TestRoot root = Assert.IsType<TestRoot>(movie.Stage.GetChildAt(0));
            Assert.Same(movie.Stage, root.Stage);
            Assert.Equal("TestRoot", root.ClassType.Name);
            Assert.Equal(1, root.TotalFrames);
            Assert.Equal(1, created);
        }

        [Fact]
        public void AMovieAdvancesByTheFramesRealTimeWhenTheWorldIsSlowed()
        {
            SWFComponent movie = FlashMovies.Movie(fixture, "Menu.swf", typeof(TestRoot).FullName);
            // The world runs at half speed. The stage's elapsed time must equal the real delta,
            // not the scaled one.
            fixture.World.TimeSpeed = 0.5f;
            try
            {
                fixture.RunFrames(1);
                Assert.Equal(fixture.World.RealDeltaTime.Seconds, movie.Stage.ElapsedTimeInSec);
            }
            finally
            {
                fixture.World.TimeSpeed = 1f;
                // The speed is reset and the movie destroyed even if the check fails, so later
                // tests in the shared world are unaffected.
                movie.GameObject.Destroy();
            }
        }

        [Fact]
        public void AClassThatNoCodeHasGivesNoRoot()
        {
            SWFComponent movie = FlashMovies.Movie(fixture, "Hud.swf", "NoSuchMenu");

            // An unknown root class name leaves the stage with no children at all.
            Assert.Equal(0, movie.Stage.NumChildren);
        }
    }
}
