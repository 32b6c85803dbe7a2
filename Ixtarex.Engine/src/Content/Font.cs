// Stand-in for the native renderer's font import: the platform hands back the font that a Fonts.json
// descriptor names. The glyph pages are art and absent, so an imported font is a blank placeholder: it
// keeps its descriptor, line spacing and material, and covers no characters.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.Content
{
    /// <summary>
    /// One Unicode scalar value, as a font's character set lists it.
    /// </summary>
    public struct Char32
    {
        public int Value { get; }

        public Char32(int value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// The file a piece of content was read from.
    /// </summary>
    public class DataSource
    {
        public string Path { get; }

        public DataSource(string path)
        {
            Path = path;
        }
    }

    /// <summary>
    /// A font of the platform, imported from the descriptor of one Fonts.json entry.
    /// </summary>
    public class Font
    {
        public class PlatformAsset
        {
            public string fontDescriptor;
            public string texturePath;
            public string textureCoordsPath;
        }

        /// <summary>
        /// A table font draws glyphs from its pages; a filter font redraws another font (outline,
        /// shadow) and names it under "Filter".
        /// </summary>
        public enum FontType
        {
            UITypeTable,
            UITypeFilter,
        }

        public FontType Type { get; }
        public PlatformAsset Asset { get; }
        public DataSource File { get; set; }
        /// <summary>
        /// The descriptor as parsed by FontBinary or FontFilter.
        /// </summary>
        public object PlatformData { get; set; }

        public Font(PlatformAsset asset)
        {
            Asset = asset;
            Type = JObject.Parse(asset.fontDescriptor)["Filter"] != null ? FontType.UITypeFilter : FontType.UITypeTable;
        }

        public Char32[] GetCharacterSet()
        {
            return new Char32[0];
        }

        public float GetLineSpacing()
        {
            return (PlatformData as JObject)?["LineSpacing"]?.Value<float>() ?? 0f;
        }

        public string GetDefaultMaterial()
        {
            return (PlatformData as JObject)?["Material"]?.Value<string>();
        }
    }

    /// <summary>
    /// Reads the descriptor of a table font.
    /// </summary>
    public class FontBinary
    {
        public enum ParseResult
        {
            Success,
            /// <summary>No descriptor was given.</summary>
            BadHandle,
            /// <summary>The descriptor is no JSON.</summary>
            BadIFE,
            /// <summary>The descriptor lacks what the font needs.</summary>
            BadInfo,
        }

        public JObject InternalFont { get; private set; }

        /// <summary>
        /// Parses the descriptor and writes it back in its compact form.
        /// </summary>
        public ParseResult ParseFont(ref string descriptor)
        {
            if (string.IsNullOrEmpty(descriptor))
                return ParseResult.BadHandle;
            try
            {
                InternalFont = JObject.Parse(descriptor);
            }
            catch (JsonReaderException)
            {
                return ParseResult.BadIFE;
            }
            descriptor = InternalFont.ToString(Formatting.None);
            return HasInfo(InternalFont) ? ParseResult.Success : ParseResult.BadInfo;
        }

        protected virtual bool HasInfo(JObject font)
        {
            return font["FontId"] != null;
        }
    }

    /// <summary>
    /// Reads the descriptor of a filter font, which also names the font it filters.
    /// </summary>
    public class FontFilter : FontBinary
    {
        protected override bool HasInfo(JObject font)
        {
            return base.HasInfo(font) && font["Filter"] != null;
        }
    }
}
