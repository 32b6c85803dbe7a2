using System.IO;
using System.Text;

namespace Ixtarex.Engine.Tests
{
    /// <summary>
    /// Builds the render tests' objects from template text, under the level's components, as the
    /// levels build theirs.
    /// </summary>
    static class RenderTemplates
    {
        public static GameObject Create(World world, string instance)
        {
            string json = "{ \"format\": \"JsonTemplateWriter\", \"instance\": " + instance + " }";
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                return world.Instantiate(World.ReadTemplate(stream, "render.template"), world.LevelComponents);
        }

        public static T Find<T>(GameObject gameObject) where T : Component
        {
            return (T)gameObject.FindComponent(c => c is T);
        }
    }
}
