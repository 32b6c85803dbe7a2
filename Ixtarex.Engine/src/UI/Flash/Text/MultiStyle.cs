
namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// A text field's multi-style (see Textfield.SetMultiStyle): the field's text shows in the
    /// multi-style's own style, and each style filled by name shows its own text after it, in that
    /// style of the field's style sheet.
    /// </summary>
    public class MultiStyle
    {
        private readonly Textfield textfield;
        private readonly string name;
        private readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> styles = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();

        public MultiStyle(Textfield textfield, string name)
        {
            this.textfield = textfield;
            this.name = name;
        }

        /// <summary>
        /// Fills the style of that name with the text (a style filled again shows the new text in
        /// its place) and shows the field again.
        /// </summary>
        public void SetStyleByName(string styleName, string text)
        {
            int index = styles.FindIndex(style => style.Key == styleName);
            System.Collections.Generic.KeyValuePair<string, string> style = new System.Collections.Generic.KeyValuePair<string, string>(styleName, text);
            if (index < 0)
                styles.Add(style);
            else
                styles[index] = style;
            textfield.HtmlText = HtmlOf(textfield.Text);
        }

        /// <summary>
        /// The HTML the field shows: the text in a span of the multi-style's class, then each
        /// filled style's text in a span of its own.
        /// </summary>
        internal string HtmlOf(string text)
        {
            System.Text.StringBuilder html = new System.Text.StringBuilder();
            html.Append("<span class=\"").Append(name).Append("\">").Append(System.Net.WebUtility.HtmlEncode(text ?? string.Empty)).Append("</span>");
            foreach (var style in styles)
                html.Append("<span class=\"").Append(style.Key).Append("\">").Append(System.Net.WebUtility.HtmlEncode(style.Value ?? string.Empty)).Append("</span>");
            return html.ToString();
        }
    }
}
