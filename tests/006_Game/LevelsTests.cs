using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The launcher's shipped levels as they load: their camera, their menu room.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class LevelsTests
    {
        readonly EngineFixture fixture;

        public LevelsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void OnTheMissionLevelThePlayersCameraIsTheWorldsMainCameraUntilTheLevelGoes()
        {
            try
            {
                fixture.World.LoadLevel("mission1.level");
                fixture.RunFrames(2);
                Assert.Equal("PlayerCamera", fixture.World.MainCamera?.GameObject.Name);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
            Assert.Null(fixture.World.MainCamera);
        }
    }
}
