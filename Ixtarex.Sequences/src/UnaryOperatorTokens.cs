using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Has no Operator attribute, so TokenFactory never registers it by symbol.
    /// </summary>
    public class OperatorUnaryMinus : OperatorToken, Token
    {
        /// <summary>
        /// At 100 it outranks every binary operator, whose highest priority is 11.
        /// </summary>
        private const int priority = 100;
        private OperatorType type = OperatorType.Unary;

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
            get 
            {
                return priority; 
            } 
        }

        /// <summary>
        /// Negates the number; a unary operator takes its operand as left and ignores right.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            return new DecimalToken(-TokenValues.Decimal(left));
        }
    }

    /// <summary>
    /// Not registered by TokenFactory either, since it lacks the Operator attribute.
    /// </summary>
    public class OperatorUnaryNot : OperatorToken, Token
    {
        private const int priority = 100;
        private OperatorType type = OperatorType.Unary;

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
            get
            {
                return priority;
            }
        }

        /// <summary>
        /// Negates the boolean; a unary operator takes its operand as left and ignores right.
        /// </summary>
        public ValueToken Eval(ValueToken left, ValueToken right)
        {
            return new BoolToken(!TokenValues.Bool(left));
        }
    }
}
