/*
 * Walks a string forward with a single position. MovePastWhitespace and MoveAhead advance it,
 * while Peek and Remaining read from it without moving. No method moves backwards or past the end,
 * so the position stays between 0 and the text length. A null text makes EndOfText throw.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public class TextParser
    {
        private string text;
        private int seek;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextParser(string text)
        {
            this.text = text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MovePastWhitespace()
        {
            // Example: in "  ab" from position 0, it stops at 2 on 'a'; on all-whitespace text it
            // stops at the length.
            while (!EndOfText && char.IsWhiteSpace(text[seek]))
                seek++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveAhead()
        {
            // At the end it does nothing, so the position never passes the text length.
            if (!EndOfText)
                seek++;
        }

        /// <summary>
        /// The character <paramref name="ahead"/> places past the position, '\0' past the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public char Peek(int ahead = 0)
        {
            // Past the end it gives '\0' instead of throwing; a negative ahead that reaches before
            // the start throws IndexOutOfRangeException.
            int index = seek + ahead;
            return index < text.Length ? text[index] : '\0';
        }

        /// <summary>
        /// The text from the position on.
        /// </summary>
        public string Remaining { [MethodImpl(MethodImplOptions.NoInlining)] get { return text.Substring(System.Math.Min(seek, text.Length)); } }

        public bool EndOfText { [MethodImpl(MethodImplOptions.NoInlining)] get { return seek >= text.Length; } }
        
        public int Position { [MethodImpl(MethodImplOptions.NoInlining)] get { return seek; } }
    }
}
