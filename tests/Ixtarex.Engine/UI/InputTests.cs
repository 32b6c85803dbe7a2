/*
 * A YAML preset binding the action Jump to Space and Return is written under App.DataPath. The
 * test builds an object with an input manager and an input component, binds the "Default" preset
 * to the input, and sends keyboard events with a frame after each, checking the press and release
 * flags. The file is deleted in the finally block even if an assertion fails.
 */
using System.IO;
using Ixtarex.Engine.Tests.Flash;
using Xunit;

namespace Ixtarex.Engine.Tests.UI
{
    [Collection(EngineCollection.Name)]
    public class InputTests
    {
        readonly EngineFixture fixture;

        public InputTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AKeyOfTheDeviceSetsTheActionThatAPresetFileBindsItTo()
        {
            string file = Path.Combine(fixture.App.DataPath, "TestInputPresets.yaml");
            File.WriteAllText(file, "- name: Default\n  keyboard: !KeyboardKeyBinding\n    Jump: { keys: [Space, Return] }\n");
            try
            {
                GameObject player = FlashMovies.Create(fixture, "{ \"Name\": \"Input\", \"Components\": [ { \"$entries\": [ \"GameInputManagerComponent|TypeName\" ] }, { \"$entries\": [ \"GameInputComponent|TypeName\" ] } ] }");
                // One frame starts both components before Init and the binding are called.
                fixture.RunFrames(1);
                var manager = (GameInputManagerComponent)player.FindComponent(c => c is GameInputManagerComponent);
                var input = (GameInputComponent)player.FindComponent(c => c is GameInputComponent);
                // Init gets the bare file name, while the file was written under App.DataPath.
                manager.Init("TestInputPresets.yaml");
                manager.BindGameInput(input, manager.loadedPresets["Default"]);
                InputAction jump = input.GetAction("Jump");

                // Return is the second key of Jump's list, so any key of the list sets the action,
                // not only the first.
                InputManager.KeyboardEvent(true, (int)Keyboard.Key.Return);
                fixture.RunFrames(1);
                Assert.True(jump.WasPressed);

                InputManager.KeyboardEvent(false, (int)Keyboard.Key.Return);
                fixture.RunFrames(1);
                Assert.True(jump.WasReleased);

                // The input's own key (W, which the file leaves free) sets the action of its name.
                InputManager.KeyboardEvent(true, (int)Keyboard.Key.W);
                fixture.RunFrames(1);
                Assert.True(input.GetAction(((Input.IBindableInput)input).Name).WasPressed);
                // W is released before the object is destroyed, so the key is not left down.
                InputManager.KeyboardEvent(false, (int)Keyboard.Key.W);
                player.Destroy();
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
