using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Reads a string with a seek position that starts at 0.
    /// </summary>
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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveAhead()
        {
        }

        public bool EndOfText { [MethodImpl(MethodImplOptions.NoInlining)] get { return default(bool); } }
        
        public int Position { [MethodImpl(MethodImplOptions.NoInlining)] get { return default(int); } }
    }
}
