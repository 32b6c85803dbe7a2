
namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// The converter lets property grids expand this object's members in place.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class StyleSheet
    {
        private readonly System.Collections.Generic.Dictionary<string, TextFormat> styles = new System.Collections.Generic.Dictionary<string, TextFormat>();

        /// <summary>
        /// The styles as CSS, one rule a style, for the native text field.
        /// </summary>
        public string Css
        {
            get
            {
                System.Text.StringBuilder css = new System.Text.StringBuilder();
                foreach (var style in styles)
                {
                    css.AppendFormat("{0} {{ color: #{1:X6}; font-family: {2}; font-size: {3}px; }}\n", style.Key, style.Value.Color & 0xFFFFFF, style.Value.FontName, style.Value.FontSize);
                }
                return css.ToString();
            }
        }

        public StyleSheet()
        {
        }

        public void SetStyle(string styleName, TextFormat textFormat)
        {
            styles[styleName] = textFormat;
        }

        public void Clear()
        {
            styles.Clear();
        }
    }
}
