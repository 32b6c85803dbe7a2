/*
 * VFXManager pools effects. An instance taken with ReleaseMode.AutoRemovedFromStage goes back to
 * the manager once it leaves the stage, so the next request for the same file hands that same
 * object out again. A request made while it is still on the stage gets a different instance.
 */
using Ixtarex.Engine.Tests.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using Xunit;

namespace Ixtarex.Engine.Tests.UI
{
    [Collection(EngineCollection.Name)]
    public class EffectsAndBrowserTests
    {
        readonly EngineFixture fixture;

        public EffectsAndBrowserTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AnEffectLeavingTheStageGoesBackToItsManagerWhichHandsItOutAgain()
        {
            Stage stage = FlashMovies.Movie(fixture, "Effects.swf", typeof(TestRoot).FullName).Stage;
            var manager = new VFXManager(fixture.World);

            VFX spark = manager.GetInstance("Effects/Spark.tx", VFXManager.ReleaseMode.AutoRemovedFromStage);
            stage.AddChild(spark);
            VFX other = manager.GetInstance("Effects/Spark.tx");
            stage.RemoveChild(spark);

            Assert.NotSame(spark, other);
            Assert.Same(spark, manager.GetInstance("Effects/Spark.tx"));
            // The manager is destroyed at the end of the test.
            manager.Destroy();
        }
    }
}
