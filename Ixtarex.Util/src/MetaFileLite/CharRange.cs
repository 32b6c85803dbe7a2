using System;

namespace Ixtarex.Util.MetaFileLite {
    public partial struct CharRange : IComparable<char>, IComparable<CharRange> {

        char _c1, _c2;
        public char c1 {
            set { _c1 = value; }
        }
        public char c2 {
            set { _c2 = value; }
        }

        /// <summary>
        /// A single character gives a one-character range.
        /// </summary>
        public CharRange(char c) {
            _c1 = c;
            _c2 = c;
        }

        public CharRange(char c1, char c2) {
            _c1 = c1;
            _c2 = c2;

            // The bounds are kept ordered: ('z','a') stores 'a'..'z'. The c1 and c2 setters assign
            // directly without this reordering.
            if (c1 > c2) {
                _c1 = c2;
                _c2 = c1;
            }
        }

        /// <summary>
        /// 0 when c lies in the range, otherwise the side of c the range lies on.
        /// </summary>
        public int CompareTo(char c) {
            if (_c2 < c)
                return -1;
            if (_c1 > c)
                return 1;
            return 0;
        }

        /// <summary>
        /// Ordered by position; overlapping ranges compare equal.
        /// </summary>
        public int CompareTo(CharRange other) {
            if (_c2 < other._c1)
                return -1;
            if (_c1 > other._c2)
                return 1;
            return 0;
        }
    }
}
