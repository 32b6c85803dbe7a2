using System.Collections.Generic;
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
            manager.Destroy();
        }

        [Fact]
        public void TheInGameBrowserReportsThePagesItOpensAndItsClosing()
        {
            GameObject holder = FlashMovies.Create(fixture, "{ \"Name\": \"Browser\", \"Components\": [ { \"$entries\": [ \"BrowserComponent|TypeName\" ] } ] }");
            fixture.RunFrames(1);
            var browser = (BrowserComponent)holder.FindComponent(c => c is BrowserComponent);
            var seen = new List<string>();
            browser.URLOpened += (sender, url) => seen.Add("opened " + url);
            browser.IgbStarted += () => seen.Add("started");
            browser.IgbExited += () => seen.Add("exited");
            browser.NewsRefreshed += unread => seen.Add("news " + unread);

            browser.OpenUrl("https://news.example/today");
            Assert.True(browser.IsInGameBrowserDisplayed);
            browser.QuitIGB();
            browser.RefreshNews();

            Assert.True(browser.IsInGameBrowserInitialized);
            Assert.Equal(new[] { "started", "opened https://news.example/today", "exited", "news 0" }, seen);
            holder.Destroy();
        }
    }
}
