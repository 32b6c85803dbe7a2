using System.IO;
using System.Text;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.Tests.Flash
{
    /// <summary>
    /// The root class the tests' movies name: the movies are absent, so the root is a blank clip
    /// of this class.
    /// </summary>
    public class TestRoot : MovieClip
    {
        public TestRoot(Ixtarex.Engine.UI.Flash.MovieClipDefinition movieDef = null) : base(movieDef)
        {
        }
    }

    /// <summary>
    /// Objects of the running world built from templates, as the levels build theirs.
    /// </summary>
    public static class FlashMovies
    {
        public static GameObject Create(EngineFixture fixture, string instanceJson)
        {
            string json = "{ \"format\": \"JsonTemplateWriter\", \"instance\": " + instanceJson + " }";
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return fixture.World.Instantiate(World.ReadTemplate(stream, "test.tx"), fixture.World.LevelComponents);
            }
        }

        /// <summary>
        /// An object showing a movie whose root is of the given class, once the world has run a
        /// frame.
        /// </summary>
        public static SWFComponent Movie(EngineFixture fixture, string file, string rootClassName)
        {
            GameObject movie = Create(fixture, "{ \"Name\": \"" + file + "\", \"Components\": [ { \"$entries\": [ \"SWFComponent|TypeName\" ], \"Enabled\": true, \"File\": \"" + file + "\", \"RootClassName\": \"" + rootClassName + "\" } ] }");
            fixture.RunFrames(1);
            return (SWFComponent)movie.FindComponent(c => c is SWFComponent);
        }
    }
}
