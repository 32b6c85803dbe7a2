using System.Collections.Generic;
using Ixtarex.Engine.Content;

namespace Ixtarex.Engine.Text
{
    /// <summary>
    /// A font as text fields name it (its FontId in Fonts.json): the platform fonts that draw it,
    /// each for the characters it covers.
    /// </summary>
    public class Font
    {
        /// <summary>
        /// Suffix of the id under which a font that isn't the formatter's own is also registered.
        /// </summary>
        public const string Inherits = ".Inherits";

        public string Id { get; }
        public float LineSpacing { get; }
        public string DefaultMaterial { get; private set; }
        public List<(Content.Font Font, string Name, Char32[] Characters)> Sources { get; } = new List<(Content.Font, string, Char32[])>();

        public Font(string id, float lineSpacing)
        {
            Id = id;
            LineSpacing = lineSpacing;
        }

        public void SetDefaultMaterial(string material)
        {
            DefaultMaterial = material;
        }

        public void Add(Content.Font font, string name, Char32[] characters)
        {
            Sources.Add((font, name, characters));
        }
    }
}
