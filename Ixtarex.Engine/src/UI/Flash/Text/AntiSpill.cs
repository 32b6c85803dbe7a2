namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// What a text field does with text that doesn't fit: nothing, squeeze it narrower, grow the
    /// field, or lower the font size.
    /// </summary>
    public enum AntiSpillType
    {
        NONE,
        SQUEEZE,
        EXPAND,
        REDUCE_FONT,
    }

    /// <summary>
    /// Any AntiSpillType other than the three handled leaves the field unchanged.
    /// </summary>
    public class AntiSpill
    {
        public const float SpillSpaceBuffer = 5;

        static Textfield tfRef;

        /// <summary>
        /// tf must not be null. The static tfRef keeps the last processed field reachable after the
        /// call returns.
        /// </summary>
        public static void Process(Textfield tf)
        {
            tfRef = tf;

            if (tf.AntiSpillType == AntiSpillType.SQUEEZE)
            {
                Squeeze(tf);
            }
            else if (tf.AntiSpillType == AntiSpillType.EXPAND)
            {
                Expand(tf);
            }
            else if (tf.AntiSpillType == AntiSpillType.REDUCE_FONT)
            {
                ReduceFont(tf);
            }
        }

        private static void Squeeze(Textfield tf)
        {
            // The field is drawn narrower, so the text's width fits its own.
            tf.ScaleX = tf.Width / (tf.TextWidth + SpillSpaceBuffer);
        }

        private static void Expand(Textfield tf)
        {
            // The field grows to the text, with a little room.
            tf.Width = tf.TextWidth + SpillSpaceBuffer;
        }

        private static void ReduceFont(Textfield tf)
        {
            // The font shrinks in proportion until the text fits, one size at least.
            int fontSize = System.Math.Max(1, (int)(tf.FontSize * tf.Width / (tf.TextWidth + SpillSpaceBuffer)));
            if (fontSize < tf.FontSize)
            {
                tf.FontSize = fontSize;
                tf.InnerPropertyChanged(tf);
            }
        }
    }
}
