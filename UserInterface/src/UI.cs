using UserInterface.Components;

namespace UserInterface
{
    /// <summary>
    /// The fonts the HUD's texts switch between: a bitmap font, or the default text font.
    /// </summary>
    public static class UI
    {
        public static readonly BitmapFont FONT_16_BLACK = new BitmapFont("FONT_16_BLACK");
        public static readonly BitmapFont FONT_DEFAULT = new BitmapFont(TextBase.FONT_TEXT);
    }
}
