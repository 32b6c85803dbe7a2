/*
 * Checks that templates carry objects both ways. An object written through TemplateManager and
 * read back by World.ReadTemplate is instantiated with its components and children, and a template
 * layer set on an instantiated object changes the values of its components.
 */
using System.IO;
using System.Linq;
using Ixtarex.Templates;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class TemplateTests
    {
        readonly EngineFixture fixture;

        public TemplateTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ObjectWrittenToATemplateFileIsReadBackWithItsComponentsAndChildren()
        {
            var original = new GameObject("Hero", new RecordingComponent { Tag = "hero" });
            new GameObject("Sword", new RecordingComponent { Tag = "sword" }).Parent = original;

            var stream = new MemoryStream();
            // The original is never parented into a world; it is only turned into a TObject and
            // written to memory.
            TemplateManager.Default.SaveTemplate((TObject)TObject.From(original), stream, "hero.template");
            // A new stream over the written bytes starts reading at position 0, which the written
            // stream no longer does.
            TObject template = World.ReadTemplate(new MemoryStream(stream.ToArray()), "hero.template");
            GameObject copy = fixture.World.Instantiate(template, fixture.World.LevelComponents);

            Assert.Equal("Hero", copy.Name);
            Assert.Equal("hero", ((RecordingComponent)copy.Components.Single()).Tag);
            Assert.Equal("sword", ((RecordingComponent)copy.Find("Sword").Components.Single()).Tag);
            Assert.True(copy.Active);
            copy.Destroy();
        }

        [Fact]
        public void LayerSetOnAnObjectReachesItsComponents()
        {
            var component = (TObject)TObject.From(new RecordingComponent { Tag = "high" });
            // A layer named Low gives Tag the value "low". The component keeps "high" until that
            // layer is set on its object.
            component.Add(new TObject(TNode.LayerName, new TValue(new TName("Tag"), "low")) { LayerName = new TName("Low", TNameType.Layer) });
            var components = new TArray();
            components.Add(component);
            var template = new TObject(new TValue(new TName("Name"), "Layered"));
            template[new TName("Components")] = components;

            GameObject layered = fixture.World.Instantiate(template, fixture.World.LevelComponents);
            Assert.Equal("high", ((RecordingComponent)layered.Components.Single()).Tag);

            layered.SetTemplateLayer("Low");
            Assert.Equal("low", ((RecordingComponent)layered.Components.Single()).Tag);
            layered.Destroy();
        }
    }
}
