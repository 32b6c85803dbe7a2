using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// The attribute text is the TokenFactory lookup key, so each symbol must be unique across
    /// loaded assemblies.
    /// </summary>
    [Operator("+")]
    public class OperatorAdd : OperatorToken, Token
    {
        /// <summary>
        /// Priority ladder: || 1, &amp;&amp; 2, comparisons 3, + and - 10, * / % 11. In 1 + 2 * 3,
        /// the * (11) outranks the + (10).
        /// </summary>
        private const int priority = 10;
        private OperatorType type = OperatorType.Binary;

        /// <summary>
        /// The setter is never called, so Type stays Binary from the field initializer.
        /// </summary>
        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }

    [Operator("-")]
    public class OperatorSub : OperatorToken, Token
    {
        /// <summary>
        /// Shares 10 with +, so a - b + c holds two operators of equal rank.
        /// </summary>
        private const int priority = 10;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }

    [Operator("*")]
    public class OperatorMult : OperatorToken, Token
    {
        /// <summary>
        /// Shares 11 with / and %, one step above + and -.
        /// </summary>
        private const int priority = 11;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }

    [Operator("/")]
    public class OperatorDiv : OperatorToken, Token
    {
        private const int priority = 11;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }

    [Operator("%")]
    public class OperatorModulo : OperatorToken, Token
    {
        private const int priority = 11;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }

    /// <summary>
    /// "&lt;" and "&lt;=" are separate keys, so each needs its own class.
    /// </summary>
    [Operator("<")]
    public class OperatorSmallerThan : OperatorToken, Token
    {
        /// <summary>
        /// Every relational and equality operator shares 3. Thus a &lt; b == c gives no comparison
        /// precedence over another.
        /// </summary>
        private const int priority = 3;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority;}
        }
    }

    [Operator("<=")]
    public class OperatorSmallerEQThan : OperatorToken, Token
    {
        private const int priority = 3;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }
    [Operator(">")]
    public class OperatorGreaterThan : OperatorToken, Token
    {
        private const int priority = 3;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }

    [Operator(">=")]
    public class OperatorGreaterEQThan : OperatorToken, Token
    {
        private const int priority = 3;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }

    [Operator("==")]
    public class OperatorEQ : OperatorToken, Token
    {
        private const int priority = 3;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }

    [Operator("!=")]
    public class OperatorNEQ : OperatorToken, Token
    {
        private const int priority = 3;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }

    [Operator("&&")]
    public class OperatorAnd : OperatorToken, Token
    {
        /// <summary>
        /// At 2, &amp;&amp; outranks || (1) but ranks below comparisons (3). In a || b &amp;&amp; c
        /// the &amp;&amp; outranks the ||.
        /// </summary>
        private const int priority = 2;
        private OperatorType type = OperatorType.Binary;

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }

    [Operator("||")]
    public class OperatorOr : OperatorToken, Token
    {
        private const int priority = 1;
        private OperatorType type = OperatorType.Binary; 

        public OperatorType Type
        {
            get { return type; }
            private set
            {
                type = value;
            }
        }

        public int Priority
        {
            get { return priority; }
        }
    }
}
