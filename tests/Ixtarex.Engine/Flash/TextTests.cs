/*
 * Checks Textfield and TextAnimated on a movie's stage. A field expands to fit spilling text, a
 * tap over link text raises the link's address, and a tapped field sets the stage's keyboard type
 * until a tap elsewhere changes it. An animated field completes only after enough frames have run.
 * Touches are pushed into the engine through EngineStub_PushTouch and take effect on the next
 * frame that runs.
 */
using System.Runtime.InteropServices;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Xunit;

namespace Ixtarex.Engine.Tests.Flash
{
    [Collection(EngineCollection.Name)]
    public class TextTests
    {
        /// <summary>
        /// Arguments are the touch id, screen x and y, a phase code (0 began, 3 ended) and a time
        /// in seconds.
        /// </summary>
        [DllImport("__Internal")]
        static extern void EngineStub_PushTouch(ulong id, float x, float y, int phase, double time);

        readonly EngineFixture fixture;
        readonly Stage stage;

        public TextTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            stage = FlashMovies.Movie(fixture, "text.swf", typeof(TestRoot).FullName).Stage;
        }

        [Fact]
        public void TextThatSpillsGrowsTheFieldWhenToldTo()
        {
            // EXPAND lets the field widen when its text does not fit in the 30-pixel width.
            var field = new Textfield { FontSize = 20, Width = 30, Height = 20, AntiSpillType = AntiSpillType.EXPAND };
            stage.AddChild(field);

            field.Text = "Welcome";

            // "Welcome" has seven glyphs of 10 pixels each at size 20, so 70 pixels plus the spill
            // buffer.
            Assert.Equal(70 + AntiSpill.SpillSpaceBuffer, field.Width);
            stage.RemoveChild(field);
        }

        [Fact]
        public void ATapOnALinkRaisesItsAddress()
        {
            var field = new Textfield { X = 400, Y = 400, FontSize = 20, Width = 200, Height = 20 };
            stage.AddChild(field);
            field.HtmlText = "Go to the <a href=\"shop\">shop</a>";
            string link = null;
            field.Hyperlink += (sender, e) => link = e.Hyperlink;

            // "Go to the " is ten glyphs of 10 pixels: the link starts 100 pixels in.
            EngineStub_PushTouch(21, 400 + 105, 405, 0, 5.0);
            EngineStub_PushTouch(21, 400 + 105, 405, 3, 5.05);
            fixture.RunFrames(1);

            Assert.Equal("shop", link);
            stage.RemoveChild(field);
        }

        [Fact]
        public void ATouchedFieldBringsUpItsKeyboardUntilTheFocusMovesOn()
        {
            var field = new Textfield { X = 400, Y = 400, FontSize = 20, Width = 200, Height = 20 };
            stage.AddChild(field);
            field.KeyboardType = NativeTextfield.SoftKeyboardType.Number;

            EngineStub_PushTouch(22, 405, 405, 0, 6.0);
            EngineStub_PushTouch(22, 405, 405, 3, 6.05);
            fixture.RunFrames(1);
            // A tap on the field brings up the keyboard type the field asked for.
            Assert.Equal(NativeTextfield.SoftKeyboardType.Number, stage.KeyboardType);

            var button = new Sprite { X = 100, Y = 100, Width = 50, Height = 50, MouseEnabled = true };
            stage.AddChild(button);
            EngineStub_PushTouch(23, 105, 105, 0, 6.1);
            EngineStub_PushTouch(23, 105, 105, 3, 6.15);
            fixture.RunFrames(1);
            // A tap on another mouse-enabled sprite moves the focus, and the stage's keyboard type
            // becomes SYSTEM_AREA_TOUCH.
            Assert.Equal(NativeTextfield.SoftKeyboardType.SYSTEM_AREA_TOUCH, stage.KeyboardType);
            stage.RemoveChild(button);
            stage.RemoveChild(field);
        }

        [Fact]
        public void AnimatedTextTypesItselfInAndCompletes()
        {
            var field = new TextAnimated { FontSize = 20, Width = 200, Height = 20 };
            stage.AddChild(field);
            field.Text = "Hi!";
            int completed = 0;
            field.Complete += sender => completed++;

            // The glyphs animate from alpha 0 to alpha 1 at scale 1; the two trailing arguments
            // are 1 and 1.
            field.SetAnimation(new GlyphTransform { Alpha = 0 }, new GlyphTransform { Alpha = 1, Scale = 1 }, 1, 1);
            field.StartAnimating();
            fixture.RunFrames(2);
            Assert.Equal(0, completed);
            // Not complete after two frames; after six in all it has completed exactly once.
            fixture.RunFrames(4);

            Assert.Equal(1, completed);
            stage.RemoveChild(field);
        }
    }
}
