using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Util
{
    /// <summary>
    /// Parsed form of an expression: the token list, plus the named constants and sub-equations it
    /// can refer to.
    /// </summary>
    [PlatformAOTOptimization(PreventInlining = true)]
    class Equation
    {
        /// <summary>
        /// Holds the parsed tokens, kept apart from the raw text in EquationString.
        /// </summary>
        private List<IToken> parsedEquation;
        public string EquationString { get; private set; }

        /// <summary>
        /// Private, so instances can only be created from inside this class.
        /// </summary>
        [PlatformAOTOptimization(PreventInlining = true)]
        private Equation() { }

        public Dictionary<string, float> Constants { get; private set; }
        /// <summary>
        /// Keyed by name. A SubEquationToken holds both the name and the Equation, so one equation
        /// can nest another.
        /// </summary>
        public Dictionary<string, Equation> SubEquations { get; private set; }
    }

    class NumberToken : IOperand
    {
        private readonly float value;
        private string log;

        [PlatformAOTOptimization(PreventInlining = true)]
        public NumberToken(float value) { this.value = value; }

        [PlatformAOTOptimization(PreventInlining = true)]
        public NumberToken(float value, string log) { this.value = value; this.log = log; }

        public float GetValue(IEquationContext context) { return value; }

        public float GetValueWithLog(IEquationContext context, out string logStr) { logStr = log ?? value.ToString(System.Globalization.CultureInfo.InvariantCulture); return value; }
    }

    class ConstantToken : IOperand
    {
        public readonly String ConstantName;

        private readonly float value;

        [PlatformAOTOptimization(PreventInlining = true)]
        public ConstantToken(string constantName, float value) { ConstantName = constantName; this.value = value; }

        public float GetValue(IEquationContext context) { return value; }

        public float GetValueWithLog(IEquationContext context, out string logStr) { logStr = ConstantName; return value; }
    }

    /// <summary>
    /// Holds only a name and no value, so the value has to come from outside the token at
    /// evaluation time.
    /// </summary>
    class VariableToken : IOperand
    {
        public readonly String VariableName;

        [PlatformAOTOptimization(PreventInlining = true)]
        public VariableToken(string variableName) { VariableName = variableName; }

        public float GetValue(IEquationContext context) { return context.GetVariableValue(VariableName); }

        public float GetValueWithLog(IEquationContext context, out string logStr) { var value = GetValue(context); logStr = VariableName; return value; }
    }

    class SubEquationToken : IOperand
    {
        public readonly String Name;
        public readonly Equation SubEquation;

        [PlatformAOTOptimization(PreventInlining = true)]
        public SubEquationToken(string subEquationName, Equation subEquation) { }
    }

    /// <summary>
    /// Parentheses are treated as operators, so they follow the same NumberOfOperands and Evaluate
    /// contract as the real operators.
    /// </summary>
    class ParenthesisToken : IOperator
    {
        public readonly char Parenthesis;

        [PlatformAOTOptimization(PreventInlining = true)]
        public ParenthesisToken(char parenthesis) { }

        [PlatformAOTOptimization(PreventInlining = true)]
        int IOperator.NumberOfOperands
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            get;
        }

        /// <summary>
        /// Every operator receives the shared operand stack. NumberOfOperands says how many
        /// operands each operator takes.
        /// </summary>
        [PlatformAOTOptimization(PreventInlining = true)]
        void IOperator.Evaluate(IEquationContext context, Stack<IOperand> operands, bool log) { }
    }

    class UnaryOperatorToken : IOperator
    {
        public readonly char OperatorSymbol;

        /// <summary>
        /// Static, so one symbol set is shared by every instance.
        /// </summary>
        public static char[] Operators;

        [PlatformAOTOptimization(PreventInlining = true)]
        public UnaryOperatorToken(char operatorSymbol) { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public int UnaryPriority { [PlatformAOTOptimization(PreventInlining = true)] get; }

        [PlatformAOTOptimization(PreventInlining = true)]
        int IOperator.NumberOfOperands
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            get;
        }

        [PlatformAOTOptimization(PreventInlining = true)]
        void IOperator.Evaluate(IEquationContext context, Stack<IOperand> operands, bool log) { }
    }

    class FunctionToken : IOperator
    {
        private readonly String functionName;

        /// <summary>
        /// Static, so one list of function names is shared by every instance.
        /// </summary>
        public static String[] Functions;

        [PlatformAOTOptimization(PreventInlining = true)]
        public FunctionToken(string functionName) { }

        [PlatformAOTOptimization(PreventInlining = true)]
        int IOperator.NumberOfOperands
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            get;
        }

        [PlatformAOTOptimization(PreventInlining = true)]
        void IOperator.Evaluate(IEquationContext context, Stack<IOperand> operands, bool log) { }
    }
}
