/*
 * Checks a Morpheme character in the shared engine fixture. The system object runs a frame before
 * the character is made, and the character's component must report registration within the next
 * frame. An animation request made with SetCurrentAnimation returns true at once, but its message
 * is broadcast only on the following frame.
 */
using System.Collections.Generic;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class MorphemeTests
    {
        readonly EngineFixture fixture;

        public MorphemeTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ACharacterIsMadeInItsRigAndItsAnimationRequestComesBackAsABroadcastMessage()
        {
            var system = new GameObject("Morpheme", new MorphemeSystemComponent()) { Parent = fixture.World.LevelComponents };
            // The system gets a frame of its own before any character joins.
            fixture.RunFrames(1);

            var morpheme = new MorphemeComponent { MorphemeRigName = "Hero" };
            bool registered = false;
            var messages = new List<int>();
            morpheme.MorphemeRegisteredEvent += (sender, e) => registered = true;
            morpheme.MessageBroadcastedEvent += (sender, e) => messages.Add(e.MessageID);
            var character = new GameObject("Character", morpheme) { Parent = fixture.World.LevelComponents };
            fixture.RunFrames(1);
            Assert.True(registered);

            Assert.True(morpheme.SetCurrentAnimation(3));
            // The request has succeeded, but its message waits for the next frame.
            Assert.Empty(messages);
            fixture.RunFrames(1);
            Assert.Equal(new[] { 3 }, messages);

            // Both objects are destroyed so the shared world is clear for the next test.
            character.Destroy();
            system.Destroy();
        }
    }
}
