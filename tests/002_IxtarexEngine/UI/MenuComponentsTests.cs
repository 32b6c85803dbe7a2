using Ixtarex.Engine.Tests.Flash;
using Xunit;

namespace Ixtarex.Engine.Tests.UI
{
    [Collection(EngineCollection.Name)]
    public class MenuComponentsTests
    {
        readonly EngineFixture fixture;

        public MenuComponentsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AMenuOfTheRunningWorldLoadsItsMovieWhenItStartsAndAFadeOnItEndsAfterItsDuration()
        {
            GameObject holder = FlashMovies.Create(fixture, "{ \"Name\": \"Menu\", \"Components\": [ "
                + "{ \"$entries\": [ \"MenuComponent|TypeName\" ], \"File\": \"Menus/Pause.swf\", \"ReloadOnStop\": true }, "
                + "{ \"$entries\": [ \"FadeComponent|TypeName\" ] } ] }");
            var menu = (MenuComponent)holder.FindComponent(c => c is MenuComponent);
            var fade = (FadeComponent)holder.FindComponent(c => c is FadeComponent);
            bool ended = false;
            fade.FadeEndedEvent += () => ended = true;
            fixture.RunFrames(1);

            fade.FadeTo(0.5f, 0);
            menu.DispatchEvent("paused", 1, true);
            fixture.RunFrames(1);

            Assert.True(menu.Loaded);
            Assert.True(ended);
            Assert.False(fade.InFade);
            holder.Destroy();
        }
    }
}
