/*
 * Binary operators of the expression language. Each class carries [Operator(symbol)], so
 * TokenFactory registers it under that symbol and creates a fresh instance per request. Each
 * reports OperatorType.Binary and a fixed priority. Its Eval turns two ValueTokens into a new
 * DecimalToken or BoolToken: arithmetic and ordering convert both sides with TokenValues.Decimal,
 * equality uses TokenValues.AreEqual and the logical operators use TokenValues.Bool. The
 * priorities are 11 for *, / and %, 10 for + and -, 3 for comparisons and equality, 2 for && and 1
 * for ||.
 */
using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// "+" is the only operator here that looks at the operand types before converting. For
    /// example, 1 + 2 gives DecimalToken 3, while "a" + 1 gives StringToken "a1".
    /// </summary>
    [Operator("+")]
    public class OperatorAdd : OperatorToken, Token
    {
        /// <summary>
        /// Shares rank 10 with "-", one below the 11 of "*", "/" and "%".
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

        /// <summary>
        /// Adds two numbers; with a string on either side, joins the two as text.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // One string side is enough to switch to joining. string.Concat formats the other
            // value with ToString and treats a null value as empty, so "x" + null gives "x".
            if (left.Value is string || right.Value is string)
                return new StringToken(string.Concat(left.Value, right.Value));
            // Only reached when neither value is a string, so both sides must be convertible by
            // TokenValues.Decimal.
            return new DecimalToken(TokenValues.Decimal(left) + TokenValues.Decimal(right));
        }
    }

    [Operator("-")]
    public class OperatorSub : OperatorToken, Token
    {
        /// <summary>
        /// Same rank as "+".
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

        /// <summary>
        /// Subtracts the right number from the left.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // Order matters: the right value is subtracted from the left, so 5 - 2 gives 3.
            return new DecimalToken(TokenValues.Decimal(left) - TokenValues.Decimal(right));
        }
    }

    [Operator("*")]
    public class OperatorMult : OperatorToken, Token
    {
        /// <summary>
        /// Rank 11, shared with "/" and "%", one above "+" and "-".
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

        /// <summary>
        /// Multiplies two numbers.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            return new DecimalToken(TokenValues.Decimal(left) * TokenValues.Decimal(right));
        }
    }

    [Operator("/")]
    public class OperatorDiv : OperatorToken, Token
    {
        /// <summary>
        /// Same rank as "*" and "%".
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

        /// <summary>
        /// Divides the left number by the right (floating point: by zero gives infinity).
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            return new DecimalToken(TokenValues.Decimal(left) / TokenValues.Decimal(right));
        }
    }

    [Operator("%")]
    public class OperatorModulo : OperatorToken, Token
    {
        /// <summary>
        /// Same rank as "*" and "/".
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

        /// <summary>
        /// The remainder of the left number divided by the right.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // Remainder after dividing the left value by the right, e.g. 7 % 3 gives 1.
            return new DecimalToken(TokenValues.Decimal(left) % TokenValues.Decimal(right));
        }
    }

    [Operator("<")]
    public class OperatorSmallerThan : OperatorToken, Token
    {
        /// <summary>
        /// All four ordering operators and both equality operators share rank 3, below arithmetic
        /// and above &amp;&amp; and ||.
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

        /// <summary>
        /// True when the left number is smaller.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // Both sides go through TokenValues.Decimal, so ordering is always numeric, and the
            // result is a BoolToken rather than a number.
            return new BoolToken(TokenValues.Decimal(left) < TokenValues.Decimal(right));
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

        /// <summary>
        /// True when the left number is smaller or equal.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // Differs from "<" only when the values are equal, e.g. 3 <= 3 is true.
            return new BoolToken(TokenValues.Decimal(left) <= TokenValues.Decimal(right));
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

        /// <summary>
        /// True when the left number is greater.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // Mirror of "<": 4 > 3 is true, 3 > 3 is false.
            return new BoolToken(TokenValues.Decimal(left) > TokenValues.Decimal(right));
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

        /// <summary>
        /// True when the left number is greater or equal.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // Mirror of "<=": 3 >= 3 is true.
            return new BoolToken(TokenValues.Decimal(left) >= TokenValues.Decimal(right));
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

        /// <summary>
        /// True when both values are equal (numbers of any type compare by value).
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // Equality goes through TokenValues.AreEqual instead of converting both sides to a
            // number.
            return new BoolToken(TokenValues.AreEqual(left, right));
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

        /// <summary>
        /// True when the values differ.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // The exact negation of "==", so for the same operands the two operators always give
            // opposite results.
            return new BoolToken(!TokenValues.AreEqual(left, right));
        }
    }

    [Operator("&&")]
    public class OperatorAnd : OperatorToken, Token
    {
        /// <summary>
        /// Rank 2 sits above the 1 of "||", the same relative order as in C#.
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

        /// <summary>
        /// Logical and of two booleans.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // Both operand tokens already exist when Eval is called. The C# && here only skips
            // TokenValues.Bool on the right side when the left side is false.
            return new BoolToken(TokenValues.Bool(left) && TokenValues.Bool(right));
        }
    }

    [Operator("||")]
    public class OperatorOr : OperatorToken, Token
    {
        /// <summary>
        /// Lowest rank of all the operators in this document.
        /// </summary>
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

        /// <summary>
        /// Logical or of two booleans.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            // When the left side is true, TokenValues.Bool is not called for the right side.
            return new BoolToken(TokenValues.Bool(left) || TokenValues.Bool(right));
        }
    }
}
