/*
 * Three empty Menu subclasses give the stack distinct types to register. Register wraps each menu
 * in its own Sprite container and registers the container under the menu's type. The tests call
 * Push, Pop and Switch and run two frames before checking Top, visibility, focus and event order.
 * The stack applies these requests on a later frame, so Top is still null right after the first
 * Push.
 */
using System.Collections.Generic;
using Ixtarex.Engine.Tests.Flash;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Xunit;

namespace Ixtarex.Engine.Tests.UI
{
    public class MainMenuScreen : Menu
    {
    }

    public class OptionsScreen : Menu
    {
    }

    public class ShopScreen : Menu
    {
    }

    [Collection(EngineCollection.Name)]
    public class MenuStackTests
    {
        readonly EngineFixture fixture;

        public MenuStackTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The stack receives the container, while the menu itself is returned so that tests can
        /// hook its events and compare it with Top.
        /// </summary>
        static T Register<T>(MenuStack stack) where T : Menu, new()
        {
            var container = new Sprite();
            var menu = new T();
            container.AddChild(menu);
            stack.RegisterMenuType(typeof(T), container);
            return menu;
        }

        [Fact]
        public void PushesAndPopsAreAppliedOnTheNextFrameAndHideTheMenusBelow()
        {
            Stage stage = FlashMovies.Movie(fixture, "Menus.swf", typeof(TestRoot).FullName).Stage;
            var stack = new MenuStack(stage);
            MainMenuScreen main = Register<MainMenuScreen>(stack);
            OptionsScreen options = Register<OptionsScreen>(stack);
            var seen = new List<string>();
            main.Push += (sender, e) => seen.Add("main pushed " + e.Param);
            main.FocusIn += (sender, e) => seen.Add("main in");
            main.FocusOut += (sender, e) => seen.Add("main out");
            options.Pop += (sender, e) => seen.Add("options popped");

            // The "hello" argument reaches the menu's Push handler as e.Param.
            stack.Push(typeof(MainMenuScreen), "hello");
            Assert.Null(stack.Top);
            fixture.RunFrames(2);
            Assert.Same(main, stack.Top);

            stack.Push(typeof(OptionsScreen));
            fixture.RunFrames(2);
            Assert.Same(options, stack.Top);
            // The menu below the top is hidden, and the top menu is visible through all its
            // parents.
            Assert.False(main.Visible);
            Assert.True(options.AbsoluteVisible);

            stack.Pop();
            fixture.RunFrames(2);
            Assert.Same(main, stack.Top);
            Assert.True(main.Visible);
            // After the pop, the options container is no longer on the stage.
            Assert.False(stage.Contains(options.Parent));
            // The expected order: main gets focus after its push, loses it when options comes on
            // top, and gets it back after options pops.
            Assert.Equal(new[] { "main pushed hello", "main in", "main out", "options popped", "main in" }, seen);
            stack.Destroy();
        }

        [Fact]
        public void SwitchReplacesTheTopMenuAndFocusesTheNewOne()
        {
            var stack = new MenuStack(FlashMovies.Movie(fixture, "Menus.swf", typeof(TestRoot).FullName).Stage);
            MainMenuScreen main = Register<MainMenuScreen>(stack);
            OptionsScreen options = Register<OptionsScreen>(stack);
            ShopScreen shop = Register<ShopScreen>(stack);
            // Both pushes are queued before any frame runs, and the two frames apply them in
            // order.
            stack.Push(typeof(MainMenuScreen));
            stack.Push(typeof(OptionsScreen));
            fixture.RunFrames(2);

            stack.Switch(typeof(ShopScreen));
            fixture.RunFrames(2);
            Assert.Same(shop, stack.Top);
            Assert.True(shop.IsFocused);
            Assert.False(main.IsFocused || options.IsFocused);
            stack.Destroy();
        }

        [Fact]
        public void AMenuPushedAgainAfterItsPopStandsWhereItStood()
        {
            var stack = new MenuStack(FlashMovies.Movie(fixture, "Menus.swf", typeof(TestRoot).FullName).Stage);
            Register<MainMenuScreen>(stack);
            OptionsScreen options = Register<OptionsScreen>(stack);
            stack.Push(typeof(MainMenuScreen));
            stack.Push(typeof(OptionsScreen));
            fixture.RunFrames(2);
            // The bounds are recorded while options is on top, to compare after a pop and a second
            // push.
            Rectangle shown = options.WorldBounds;

            stack.Pop();
            fixture.RunFrames(2);
            stack.Push(typeof(OptionsScreen));
            fixture.RunFrames(2);
            Assert.Same(options, stack.Top);
            Assert.Equal(shown.X, options.WorldBounds.X);
            Assert.Equal(shown.Y, options.WorldBounds.Y);
            stack.Destroy();
        }
    }
}
