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
        }

        private static void Expand(Textfield tf)
        {
        }

        private static void ReduceFont(Textfield tf)
        {
        }
    }
}
