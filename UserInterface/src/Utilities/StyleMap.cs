namespace UserInterface.Utilities
{
    /// <summary>
    /// What a style sets of a display object: its place (a point) or its place as a percentage of
    /// its parent's width.
    /// </summary>
    public enum StyleProp
    {
        POSITION,
        PERCENTAGE
    }

    /// <summary>
    /// One style of a display object: the property and its value, which a tween applies.
    /// </summary>
    public class StyleMap
    {
        public StyleProp Prop { get; private set; }

        public object Value { get; private set; }

        public static StyleMap Create(StyleProp prop, object value)
        {
            return new StyleMap { Prop = prop, Value = value };
        }
    }
}
