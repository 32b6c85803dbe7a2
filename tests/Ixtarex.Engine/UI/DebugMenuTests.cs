/*
 * Static members of DebugSettings carry [Debug("Tests")] and feed the debug menu.
 * ReflectionDebugMenuData loads saved values into them, and the menu items build controls from a
 * method or a property. The load test writes JSON keyed by the type's full name, a dot and the
 * member name, then checks the members after Load. The other tests tap or drag the generated
 * controls and check the static state. Statics persist across tests, so one test records Resets
 * before acting and the other sets Level before building its item.
 */
using System.IO;
using Ixtarex.Engine.Tests.Flash;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Ixtarex.Engine.Tests.UI
{
    public enum DetailLevel
    {
        Low,
        High
    }

    public enum Quality
    {
        Low,
        Medium,
        High,
        Ultra
    }

    /// <summary>
    /// Settings a game offers its debug menu.
    /// </summary>
    public static class DebugSettings
    {
        [Debug("Tests")]
        public static bool Cheats { get; set; }

        /// <summary>
        /// The load test expects a saved 7.3 to come back as 7.5, the nearest step of 0.5 inside
        /// 0–10.
        /// </summary>
        [Debug("Tests"), DebugRange(0f, 10f, 5f, 0.5f)]
        public static float Speed { get; set; }

        [Debug("Tests")]
        public static DetailLevel Detail { get; set; }

        [Debug("Tests")]
        public static Quality Level { get; set; }

        /// <summary>
        /// No Debug attribute here: this is only the counter that Reset bumps, for the tap test to
        /// read.
        /// </summary>
        public static int Resets;

        [Debug("Tests")]
        public static void Reset()
        {
            Resets++;
        }
    }

    [Collection(EngineCollection.Name)]
    public class DebugMenuTests
    {
        readonly EngineFixture fixture;

        public DebugMenuTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TheSavedDebugValuesGoToTheMembersTheItemsName()
        {
            string file = Path.Combine(fixture.App.DataPath, "debugValues.json");
            string prefix = typeof(DebugSettings).FullName + ".";
            // Detail is saved as the number 1, which maps to DetailLevel.High, the second member.
            // Level is left out of the file.
            File.WriteAllText(file, "{ \"" + prefix + "Cheats\": true, \"" + prefix + "Speed\": 7.3, \"" + prefix + "Detail\": 1 }");
            try
            {
                // The file is removed in the finally block, even when an assertion fails.
                var data = new ReflectionDebugMenuData();
                data.Load();

                Assert.True(DebugSettings.Cheats);
                // The saved 7.3 is snapped to 7.5.
                Assert.Equal(7.5f, DebugSettings.Speed);
                Assert.Equal(DetailLevel.High, DebugSettings.Detail);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AnActionItemCallsItsMethodWhenItsButtonIsTapped()
        {
            Stage stage = FlashMovies.Movie(fixture, "DebugMenu.swf", typeof(TestRoot).FullName).Stage;
            var item = new ActionMenuItem(typeof(DebugSettings).GetMethod(nameof(DebugSettings.Reset)), "Tests");
            Control button = item.CreateControl();
            button.X = 300;
            button.Y = 300;
            button.Width = 50;
            button.Height = 30;
            stage.AddChild(button);
            // Resets is static and may already be above zero, so the test compares against the
            // count taken before the tap.
            int before = DebugSettings.Resets;

            // Press and release at (310, 310) both fall inside the button's 300–350 by 300–330
            // area.
            InputManager.TouchPressEvent(true, 31, 310, 310);
            InputManager.TouchPressEvent(false, 31, 310, 310);
            fixture.RunFrames(1);

            Assert.Equal(before + 1, DebugSettings.Resets);
        }

        [Fact]
        public void AChoiceItemSetsItsPropertyToTheNameItsListSettlesOnAfterADrag()
        {
            SWFComponent movie = FlashMovies.Movie(fixture, "DebugMenu.swf", typeof(TestRoot).FullName);
            Stage stage = movie.Stage;
            // Level is set to Low first, because its value lingers from any earlier test.
            DebugSettings.Level = Quality.Low;
            var item = new ChoiceMenuItem(typeof(DebugSettings).GetProperty(nameof(DebugSettings.Level)), "Tests");
            Control comboBox = item.CreateControl();
            comboBox.X = 400;
            comboBox.Y = 100;
            stage.AddChild(comboBox);

            // The rows stand under the label, one a name; the finger takes them up by one row.
            InputManager.TouchPressEvent(true, 32, 450, 150);
            fixture.RunFrames(1);
            // The move of 20 up takes the rows up by one row; the second move to the same point
            // gives a frame with no further change.
            InputManager.TouchMoveEvent(32, 450, 130);
            fixture.RunFrames(1);
            InputManager.TouchMoveEvent(32, 450, 130);
            fixture.RunFrames(1);
            InputManager.TouchPressEvent(false, 32, 450, 130);
            // The release is followed by three frames for the list to settle before Level is read;
            // Medium is the member after Low.
            fixture.RunFrames(3);

            Assert.Equal(Quality.Medium, DebugSettings.Level);
            movie.GameObject.Destroy();
        }
    }
}
