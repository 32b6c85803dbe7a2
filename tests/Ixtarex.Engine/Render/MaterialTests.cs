/*
 * Checks a material component's parameters and the technique-map manager. Parameters are written
 * through SetPropertyValue and read back with GetPropertyValue. Technique maps are XML files
 * written to a temp folder and loaded by two map components created after the manager. The rule
 * from the map listed later is the one left.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class MaterialTests
    {
        readonly EngineFixture fixture;

        public MaterialTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ParametersSetOnTheMaterialComponentReachTheEngineMaterialAndReadBack()
        {
            var crate = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""Crate"", ""Components"": [
                { ""$entries"": [ ""MaterialComponent|TypeName"" ], ""Enabled"": true, ""FileName"": ""Effects/Crate.bdae#Crate"", ""SortByMaterial"": true } ] }");
            var component = RenderTemplates.Find<MaterialComponent>(crate);
            // The texture is compared by Handle below, because GetPropertyValue returns an object
            // that is cast back to Texture.
            var texture = Texture.Load("Textures/Crate.tga");

            // The first value is only kept; from the second on they go to the loaded material.
            component.SetPropertyValue("Tint", 0.5f);
            component.SetPropertyValue("Tint", 0.75f);
            component.SetPropertyValue("Diffuse", texture);

            Assert.NotNull(component.Material);
            // Reads back 0.75, the later of the two tints, once Material is loaded.
            Assert.Equal(0.75f, component.GetPropertyValue("Tint"));
            Assert.Equal(texture.Handle, ((Texture)component.GetPropertyValue("Diffuse")).Handle);
            crate.Destroy();
        }

        [Fact]
        public void TechniqueMapRuleOfALaterMapOverwritesTheTechniqueItPicks()
        {
            // A fixed folder name under the temp path is reused across runs; WriteAllText replaces
            // files left by an earlier run.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "render-technique-maps")).FullName;
            string baseMap = WriteMap(folder, "base.xml", "LitSlow");
            string overrideMap = WriteMap(folder, "override.xml", "LitFast");

            var managerObject = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""Techniques"", ""Components"": [
                { ""$entries"": [ ""TechniqueMapManagerComponent|TypeName"" ], ""Enabled"": true } ] }");
            var manager = RenderTemplates.Find<TechniqueMapManagerComponent>(managerObject);
            // Base is listed before Override, and both files name the same map, renderer, group
            // and rule, differing only in the technique.
            var maps = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""Maps"", ""Children"": [
                { ""Name"": ""Base"", ""Components"": [ { ""$entries"": [ ""TechniqueMapComponent|TypeName"" ], ""Enabled"": true, ""FileName"": """ + Escape(baseMap) + @""" } ] },
                { ""Name"": ""Override"", ""Components"": [ { ""$entries"": [ ""TechniqueMapComponent|TypeName"" ], ""Enabled"": true, ""FileName"": """ + Escape(overrideMap) + @""" } ] } ] }");

            // Single checks that the two matching rules ended up as one entry instead of two.
            var rule = manager.Module.Maps["Forward"].Rules.Single();
            Assert.Equal(("GL", "Opaque", "Lit", "LitFast"), (rule.Renderer, rule.Group, rule.Name, rule.Technique));
            Assert.Contains("Forward", manager.CurrentChoices.Keys);
            maps.Destroy();
            managerObject.Destroy();
        }

        static string WriteMap(string folder, string name, string technique)
        {
            string path = Path.Combine(folder, name);
            // One map named Forward holding a single GL, Opaque rule named Lit; only the technique
            // attribute varies between calls.
            File.WriteAllText(path, "<techniqueMaps><map Name=\"Forward\"><rules><renderer Name=\"GL\"><group Name=\"Opaque\">"
                + "<rule Name=\"Lit\" Technique=\"" + technique + "\"/></group></renderer></rules></map></techniqueMaps>");
            return path;
        }

        static string Escape(string path)
        {
            // Doubles each backslash so a Windows path survives inside a JSON string literal; a
            // path without backslashes comes back unchanged.
            return path.Replace("\\", "\\\\");
        }
    }
}
