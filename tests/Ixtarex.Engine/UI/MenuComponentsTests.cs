/*
 * Each test builds an object from a JSON template with menu, fade or highlighter components and
 * runs a frame so they start. It then checks the menu's loading, the end of a fade, and
 * highlighters switched off under a fade.
 */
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

            // With a zero second argument, the test expects the fade to end and raise
            // FadeEndedEvent within the next frame.
            fade.FadeTo(0.5f, 0);
            // A "paused" event is dispatched on the menu, and after one frame the menu is expected
            // to be loaded.
            menu.DispatchEvent("paused", 1, true);
            fixture.RunFrames(1);

            Assert.True(menu.Loaded);
            Assert.True(ended);
            Assert.False(fade.InFade);
            holder.Destroy();
        }

        [Fact]
        public void AFadeSwitchesOffTheHighlightersUnderItWhenItStarts()
        {
            GameObject holder = FlashMovies.Create(fixture, "{ \"Name\": \"Faded\", \"Components\": [ "
                + "{ \"$entries\": [ \"FadeComponent|TypeName\" ] } ], \"Children\": [ { \"Name\": \"Outline\", \"Components\": [ "
                + "{ \"$entries\": [ \"Ixtarex.Engine.Postprocess.Highlighter|TypeName\" ], \"Enabled\": true } ] } ] }");
            var highlighter = (Ixtarex.Engine.Postprocess.Highlighter)holder.Find("Outline").FindComponent(c => c is Ixtarex.Engine.Postprocess.Highlighter);
            // The Outline child's highlighter is enabled in the template. One frame later the fade
            // on its parent has switched it off, and it is no longer active.
            fixture.RunFrames(1);

            Assert.False(highlighter.Enabled);
            Assert.False(highlighter.Active);
            holder.Destroy();
        }
    }
}
