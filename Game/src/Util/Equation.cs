/*
 * Reads expression files from the data folders, turns each expression into a postfix token list
 * and computes its float value against an IEquationContext that supplies variables. FindInResource
 * caches each file by path in a static dictionary under a lock, and ParseFile splits the file into
 * constants, named sub-equations and one main line. Parse runs ToPostfix, a shunting-yard pass
 * that rejects malformed text with a FormatException. Evaluate then walks those tokens with an
 * operand stack, where each operator token pops its operands and pushes a NumberToken. Its logging
 * variant also builds a readable trace of the whole computation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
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
        /// <summary>
        /// The expression text as given to Parse. For a file, this is the main line or the right
        /// side of a definition, with the comment cut off and outer spaces trimmed.
        /// </summary>
        public string EquationString { get; private set; }

        /// <summary>
        /// Private, so instances can only be created from inside this class.
        /// </summary>
        [PlatformAOTOptimization(PreventInlining = true)]
        private Equation() { }

        /// <summary>
        /// ParseFile hands the same dictionary to every Parse call of one file, so once the file is
        /// read this holds all of the file's constants, not only the ones this equation uses.
        /// </summary>
        public Dictionary<string, float> Constants { get; private set; }
        /// <summary>
        /// Keyed by name. A SubEquationToken holds both the name and the Equation, so one equation
        /// can nest another.
        /// </summary>
        public Dictionary<string, Equation> SubEquations { get; private set; }

        /// <summary>
        /// The name the equation is found by.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// The folder of the game's equation files.
        /// </summary>
        public const string EquationsFolder = "Configs/GameEquations";

        /// <summary>
        /// Equations already read, by folder and name.
        /// </summary>
        private static readonly Dictionary<string, Equation> equations = new Dictionary<string, Equation>();

        /// <summary>
        /// The equation of this name in the game's equation folder; null (and an error logged) when
        /// it can't be read or is malformed.
        /// </summary>
        public static Equation Find(string id)
        {
            // For example, Find("damage") reads and caches "Configs/GameEquations/damage".
            return FindInResource(id, EquationsFolder);
        }

        /// <summary>
        /// The equation of this name in a folder of the data: the file holds the equation on the
        /// one line without '=', and lines "name = value" (a constant) or "name = expression" (a
        /// sub-equation) that it may use; '#' starts a comment. Read once, then kept.
        /// </summary>
        public static Equation FindInResource(string id, string folder)
        {
            // A null or empty id returns null before the cache is touched, so nothing is logged or
            // stored.
            if (string.IsNullOrEmpty(id))
                return null;
            string path = folder + "/" + id;
            // The lock spans the lookup, the read and the parse, so concurrent requests for one
            // path parse it only once, but a slow read holds up every other lookup.
            lock (equations)
            {
                Equation equation;
                // A hit can be a stored null from an earlier failed read, which is returned
                // without logging again.
                if (equations.TryGetValue(path, out equation))
                    return equation;
                try
                {
                    string text;
                    using (var reader = new StreamReader(new AssetStream(path)))
                        text = reader.ReadToEnd();
                    // Both a failed asset read and a FormatException from ParseFile land in the
                    // catch below.
                    equation = ParseFile(id, text);
                }
                catch (Exception ex)
                {
                    Ixtarex.Log.Error(string.Format("Cannot read equation {0}: {1}", path, ex.Message));
                    equation = null;
                }
                // Failures are cached as null too, so a broken path is read and logged once. The
                // dictionary is not cleared here, so a corrected file is not picked up by later
                // calls.
                equations[path] = equation;
                return equation;
            }
        }

        /// <summary>
        /// An equation file's text parsed (see FindInResource); a FormatException tells what is
        /// malformed.
        /// </summary>
        public static Equation ParseFile(string id, string text)
        {
            var constants = new Dictionary<string, float>();
            var subEquations = new Dictionary<string, Equation>();
            string main = null;
            // Splitting on '\n' leaves a '\r' at the end of Windows-style lines, and the Trim
            // below removes it.
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine;
                // '#' cuts the rest of the line wherever it appears, including in the middle of an
                // expression.
                int comment = line.IndexOf('#');
                if (comment >= 0)
                    line = line.Substring(0, comment);
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                // The line is split at its first '='. The main line therefore cannot use ==, <=,
                // >= or !=, because any '=' turns it into a definition. Definitions can use them
                // on the right side: "hit = roll >= 50" yields name "hit" and value "roll >= 50".
                int equal = line.IndexOf('=');
                if (equal < 0)
                {
                    if (main != null)
                        throw new FormatException(string.Format("Equation {0}: more than one line without '='", id));
                    main = line;
                    continue;
                }
                // Names are not checked. A repeated name overwrites the earlier entry, and a name
                // stored both as a constant and as a sub-equation resolves to the constant,
                // because ToPostfix checks Constants first.
                string name = line.Substring(0, equal).Trim();
                string value = line.Substring(equal + 1).Trim();
                float number;
                // "rate = 0.5" becomes a constant, and "bonus = rate * 2" becomes a sub-equation.
                // Names are resolved when each line is parsed, so a definition that uses a name
                // defined on a later line gets a VariableToken and reads it from the context
                // instead.
                if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    constants[name] = number;
                else
                    subEquations[name] = Parse(name, value, constants, subEquations);
            }
            // An empty file, or one with only comments and definitions, has no main line and is
            // rejected here.
            if (main == null)
                throw new FormatException(string.Format("Equation {0}: no equation line", id));
            // The main line is parsed last, whatever its position in the file, so every constant
            // and sub-equation of the file is visible to it.
            return Parse(id, main, constants, subEquations);
        }

        /// <summary>
        /// Parses an expression: numbers, names (a constant, a sub-equation, else a variable of the
        /// context), the binary operators + - * / % ^ and comparisons, the unary operators, the
        /// functions, commas between arguments and parentheses. A FormatException tells what is
        /// malformed.
        /// </summary>
        public static Equation Parse(string id, string equationString, Dictionary<string, float> constants = null, Dictionary<string, Equation> subEquations = null)
        {
            var equation = new Equation();
            equation.Id = id;
            equation.EquationString = equationString;
            // These must be set before ToPostfix runs, because ToPostfix reads them to decide
            // whether a name is a constant, a sub-equation or a variable.
            equation.Constants = constants ?? new Dictionary<string, float>();
            equation.SubEquations = subEquations ?? new Dictionary<string, Equation>();
            equation.parsedEquation = equation.ToPostfix(equationString);
            return equation;
        }

        /// <summary>
        /// The tokens in postfix order (shunting-yard), checked so that each operator finds its
        /// operands and one value is left.
        /// </summary>
        private List<IToken> ToPostfix(string text)
        {
            var output = new List<IToken>();
            var operators = new Stack<IToken>();
            var argumentCounts = new Stack<int>();
            // True where an operand, a unary operator, a function or '(' may come next, and false
            // after a number, a name or ')'. Each branch checks it, so two operands or two binary
            // operators in a row are rejected.
            bool expectOperand = true;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    ++i;
                    continue;
                }
                // Digits and dots are taken as one run, so "1.2.3" is scanned as a single number,
                // fails TryParse, and is reported as an unexpected number.
                if (char.IsDigit(c) || c == '.')
                {
                    int start = i;
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                        ++i;
                    // An exponent is taken only if 'e' is followed by a digit or sign: "2e-3" is
                    // one number. In "2e" the 'e' is left over and is then rejected as an
                    // unexpected name.
                    if (i < text.Length && (text[i] == 'e' || text[i] == 'E') && i + 1 < text.Length && (char.IsDigit(text[i + 1]) || text[i + 1] == '-' || text[i + 1] == '+'))
                    {
                        i += 2;
                        while (i < text.Length && char.IsDigit(text[i]))
                            ++i;
                    }
                    float value;
                    if (!expectOperand || !float.TryParse(text.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                        throw Malformed(text, start, "unexpected number");
                    output.Add(new NumberToken(value));
                    expectOperand = false;
                    continue;
                }
                if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    // Dots are allowed in names, so "stats.level" is read as one name.
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.'))
                        ++i;
                    string name = text.Substring(start, i - start);
                    if (!expectOperand)
                        throw Malformed(text, start, "unexpected name " + name);
                    int next = i;
                    while (next < text.Length && char.IsWhiteSpace(text[next]))
                        ++next;
                    // A name becomes a function only if it is in the list, ignoring case, and is
                    // followed by '('. Without the parenthesis, "min" is a plain variable name.
                    if (next < text.Length && text[next] == '(' && Array.IndexOf(FunctionToken.Functions, name.ToLowerInvariant()) >= 0)
                    {
                        operators.Push(new FunctionToken(name.ToLowerInvariant()));
                        // expectOperand stays true here, so the '(' that follows is accepted.
                        continue;
                    }
                    float constant;
                    Equation subEquation;
                    // Constants take precedence over sub-equations, and any other name becomes a
                    // variable read from the context at evaluation time.
                    if (Constants.TryGetValue(name, out constant))
                        output.Add(new ConstantToken(name, constant));
                    else if (SubEquations.TryGetValue(name, out subEquation))
                        output.Add(new SubEquationToken(name, subEquation));
                    else
                        output.Add(new VariableToken(name));
                    expectOperand = false;
                    continue;
                }
                if (c == '(')
                {
                    if (!expectOperand)
                        throw Malformed(text, i, "unexpected '('");
                    operators.Push(new ParenthesisToken('('));
                    // Each '(' starts an argument count of 1, which the commas raise, and the ')'
                    // checks it against the function's arity.
                    argumentCounts.Push(1);
                    ++i;
                    continue;
                }
                if (c == ')' || c == ',')
                {
                    // This rejects "()", "abs()" and "min(1,)", so no function can be called with
                    // zero arguments.
                    if (expectOperand)
                        throw Malformed(text, i, "missing operand before '" + c + "'");
                    // Pending operators are flushed down to the nearest '(', so the argument or
                    // group ends up complete in the output.
                    while (operators.Count > 0 && !(operators.Peek() is ParenthesisToken))
                        output.Add(operators.Pop());
                    if (operators.Count == 0)
                        throw Malformed(text, i, c == ')' ? "unbalanced ')'" : "',' outside a function");
                    if (c == ',')
                    {
                        // The count for the innermost '(' is replaced by one more. For "clamp(x,
                        // 0, 1)" the count ends at 3.
                        argumentCounts.Push(argumentCounts.Pop() + 1);
                        expectOperand = true;
                    }
                    else
                    {
                        operators.Pop();
                        int arguments = argumentCounts.Pop();
                        // The '(' itself is dropped. If a function sits below it, the function is
                        // output after its arguments, and its argument count must equal its arity
                        // exactly.
                        if (operators.Count > 0 && operators.Peek() is FunctionToken)
                        {
                            var function = (FunctionToken)operators.Pop();
                            if (arguments != ((IOperator)function).NumberOfOperands)
                                throw Malformed(text, i, string.Format("{0} takes {1} arguments", function.FunctionName, ((IOperator)function).NumberOfOperands));
                            output.Add(function);
                        }
                        else if (arguments != 1)
                            throw Malformed(text, i, "',' outside a function");
                        expectOperand = false;
                    }
                    ++i;
                    continue;
                }
                // A sign counts as unary only where an operand is expected: in "2 - -3", the first
                // '-' is binary and the second is unary.
                if (expectOperand && Array.IndexOf(UnaryOperatorToken.Operators, c) >= 0)
                {
                    operators.Push(new UnaryOperatorToken(c));
                    ++i;
                    continue;
                }
                // Match tries two-character symbols before one-character ones, so "<=" is not read
                // as "<" followed by "=". A lone '=' or '!' after an operand is rejected as
                // unknown.
                string symbol = BinaryOperatorToken.Match(text, i);
                if (symbol == null)
                    throw Malformed(text, i, "unknown symbol '" + c + "'");
                if (expectOperand)
                    throw Malformed(text, i, "missing operand before '" + symbol + "'");
                var binary = new BinaryOperatorToken(symbol);
                while (operators.Count > 0)
                {
                    IToken top = operators.Peek();
                    // Parentheses and functions on the stack get -1, which is below every binary
                    // priority, so the loop stops at them.
                    int topPriority = top is UnaryOperatorToken ? ((UnaryOperatorToken)top).UnaryPriority : top is BinaryOperatorToken ? ((BinaryOperatorToken)top).Priority : -1;
                    // Higher or equal priority pops first, except that '^' is right-associative:
                    // "8-2-1" gives (8-2)-1, and "2^3^2" gives 2^(3^2). A unary sign (3) is popped
                    // before '*' but not before '^': "-2*3" is (-2)*3.
                    if (topPriority > binary.Priority || (topPriority == binary.Priority && !binary.RightAssociative))
                        output.Add(operators.Pop());
                    else
                        break;
                }
                operators.Push(binary);
                i += symbol.Length;
                expectOperand = true;
            }
            // For example, "2 +" ends still expecting an operand.
            if (expectOperand)
                throw Malformed(text, text.Length, "missing operand at the end");
            while (operators.Count > 0)
            {
                IToken token = operators.Pop();
                // A '(' left on the stack was never closed. A function is always pushed just
                // before its '(', so it can only be left here together with one.
                if (token is ParenthesisToken || token is FunctionToken)
                    throw Malformed(text, text.Length, "unbalanced '('");
                output.Add(token);
            }
            return output;
        }

        /// <summary>
        /// The position is a character index into the text, and it equals the text length for
        /// errors found at the end.
        /// </summary>
        private FormatException Malformed(string text, int position, string what)
        {
            return new FormatException(string.Format("Equation {0}: {1} at {2} in \"{3}\"", Id, what, position, text));
        }

        /// <summary>
        /// The equation's value for the context's variables.
        /// </summary>
        public float Evaluate(IEquationContext context)
        {
            string log;
            // The log is not built, so the out value is null.
            return Evaluate(context, false, out log);
        }

        /// <summary>
        /// The equation's value, and the computation written out step by step.
        /// </summary>
        public float EvaluateWithLog(IEquationContext context, out string log)
        {
            return Evaluate(context, true, out log);
        }

        private float Evaluate(IEquationContext context, bool log, out string logStr)
        {
            var operands = new Stack<IOperand>();
            // Walks the postfix list left to right. Operands go onto the stack, and each operator
            // replaces its operands with one NumberToken holding the result.
            foreach (IToken token in parsedEquation)
            {
                if (token is IOperand)
                {
                    IOperand operand = (IOperand)token;
                    // Without logging, the token itself is pushed, so a variable or sub-equation
                    // is only evaluated when an operator pops it, or at the end if it is alone.
                    if (log)
                    {
                        string operandLog;
                        float value = operand.GetValueWithLog(context, out operandLog);
                        // When logging, each operand is evaluated at once, and the value is
                        // appended when the log text differs from it: constant rate = 0.5 logs as
                        // "rate(0.5)", while the number 2 logs as "2".
                        operands.Push(new NumberToken(value, operandLog == value.ToString(CultureInfo.InvariantCulture) ? operandLog : operandLog + "(" + value.ToString(CultureInfo.InvariantCulture) + ")"));
                    }
                    else
                        operands.Push(operand);
                }
                else
                    ((IOperator)token).Evaluate(context, operands, log);
            }
            // ToPostfix guarantees that exactly one operand is left.
            IOperand result = operands.Pop();
            if (log)
                return result.GetValueWithLog(context, out logStr);
            logStr = null;
            return result.GetValue(context);
        }
    }

    /// <summary>
    /// A binary operator: arithmetic (+ - * / % ^) and comparisons (&lt; &lt;= &gt; &gt;= == !=, 1 for true).
    /// </summary>
    class BinaryOperatorToken : IOperator
    {
        public readonly string OperatorSymbol;

        /// <summary>
        /// Two-character symbols come first, because Match returns the first symbol that matches at
        /// the position.
        /// </summary>
        private static readonly string[] Symbols = { "<=", ">=", "==", "!=", "+", "-", "*", "/", "%", "^", "<", ">" };

        public BinaryOperatorToken(string operatorSymbol) { OperatorSymbol = operatorSymbol; }

        /// <summary>
        /// The operator written at this position of the text; null if none.
        /// </summary>
        public static string Match(string text, int position)
        {
            foreach (string symbol in Symbols)
                if (string.CompareOrdinal(text, position, symbol, 0, symbol.Length) == 0)
                    return symbol;
            return null;
        }

        public int Priority
        {
            get
            {
                // Comparisons fall to the default priority of 1, below '+' and '-': "a + 1 < b"
                // compares (a + 1) with b.
                switch (OperatorSymbol)
                {
                    case "^": return 4;
                    case "*": case "/": case "%": return 3;
                    case "+": case "-": return 2;
                    default: return 1;
                }
            }
        }

        public bool RightAssociative { get { return OperatorSymbol == "^"; } }

        int IOperator.NumberOfOperands { get { return 2; } }

        void IOperator.Evaluate(IEquationContext context, Stack<IOperand> operands, bool log)
        {
            // The right operand was pushed last, so it is popped first. The order matters for - /
            // % ^ and the comparisons.
            IOperand right = operands.Pop();
            IOperand left = operands.Pop();
            string leftLog = null, rightLog = null;
            float a = log ? left.GetValueWithLog(context, out leftLog) : left.GetValue(context);
            float b = log ? right.GetValueWithLog(context, out rightLog) : right.GetValue(context);
            float value;
            switch (OperatorSymbol)
            {
                case "+": value = a + b; break;
                case "-": value = a - b; break;
                case "*": value = a * b; break;
                // Float arithmetic does not throw here: dividing by 0 gives an infinity or NaN,
                // and '%' follows the sign of the left operand.
                case "/": value = a / b; break;
                case "%": value = a % b; break;
                case "^": value = (float)System.Math.Pow(a, b); break;
                case "<": value = a < b ? 1f : 0f; break;
                case "<=": value = a <= b ? 1f : 0f; break;
                case ">": value = a > b ? 1f : 0f; break;
                case ">=": value = a >= b ? 1f : 0f; break;
                // This tests exact float equality, so 0.1 + 0.2 == 0.3 can give 0.
                case "==": value = a == b ? 1f : 0f; break;
                default: value = a != b ? 1f : 0f; break;
            }
            // The log wraps each step in parentheses: "2 + rate*3" with rate = 0.5 logs as "(2 +
            // (rate(0.5) * 3))" and gives 3.5.
            operands.Push(log ? new NumberToken(value, "(" + leftLog + " " + OperatorSymbol + " " + rightLog + ")") : new NumberToken(value));
        }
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

        /// <summary>
        /// A number parsed from the text has no log, so its value formatted with the invariant
        /// culture serves as the log.
        /// </summary>
        public float GetValueWithLog(IEquationContext context, out string logStr) { logStr = log ?? value.ToString(System.Globalization.CultureInfo.InvariantCulture); return value; }
    }

    class ConstantToken : IOperand
    {
        public readonly String ConstantName;

        private readonly float value;

        [PlatformAOTOptimization(PreventInlining = true)]
        public ConstantToken(string constantName, float value) { ConstantName = constantName; this.value = value; }

        public float GetValue(IEquationContext context) { return value; }

        /// <summary>
        /// Logs the constant's name rather than its value, and Evaluate appends the value in
        /// parentheses.
        /// </summary>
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
        public SubEquationToken(string subEquationName, Equation subEquation) { Name = subEquationName; SubEquation = subEquation; }

        /// <summary>
        /// The sub-equation is evaluated afresh at each reference, with the caller's context. Its
        /// value is not stored between references.
        /// </summary>
        public float GetValue(IEquationContext context) { return SubEquation.Evaluate(context); }

        /// <summary>
        /// The sub-equation's own trace is nested in brackets after its name, for example
        /// "bonus[(rate(0.5) * 2)]".
        /// </summary>
        public float GetValueWithLog(IEquationContext context, out string logStr) { string log; var value = SubEquation.EvaluateWithLog(context, out log); logStr = Name + "[" + log + "]"; return value; }
    }

    /// <summary>
    /// Parentheses are treated as operators, so they follow the same NumberOfOperands and Evaluate
    /// contract as the real operators.
    /// </summary>
    class ParenthesisToken : IOperator
    {
        public readonly char Parenthesis;

        [PlatformAOTOptimization(PreventInlining = true)]
        public ParenthesisToken(char parenthesis) { Parenthesis = parenthesis; }

        [PlatformAOTOptimization(PreventInlining = true)]
        int IOperator.NumberOfOperands
        {
            // ToPostfix removes every ParenthesisToken at its ')' or throws at the end, so none
            // reaches the postfix list and this operator is never evaluated.
            [PlatformAOTOptimization(PreventInlining = true)]
            get { return 0; }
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
        public static char[] Operators = { '-', '+', '!' };

        [PlatformAOTOptimization(PreventInlining = true)]
        public UnaryOperatorToken(char operatorSymbol) { OperatorSymbol = operatorSymbol; }

        /// <summary>
        /// Above the arithmetic operators but below '^': -2^2 is -(2^2).
        /// </summary>
        [PlatformAOTOptimization(PreventInlining = true)]
        public int UnaryPriority { [PlatformAOTOptimization(PreventInlining = true)] get { return 3; } }

        [PlatformAOTOptimization(PreventInlining = true)]
        int IOperator.NumberOfOperands
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            get { return 1; }
        }

        [PlatformAOTOptimization(PreventInlining = true)]
        void IOperator.Evaluate(IEquationContext context, Stack<IOperand> operands, bool log)
        {
            IOperand operand = operands.Pop();
            string operandLog = null;
            float a = log ? operand.GetValueWithLog(context, out operandLog) : operand.GetValue(context);
            // '-' negates, '!' turns 0 into 1 and anything else into 0, and '+' leaves the value
            // as it is.
            float value = OperatorSymbol == '-' ? -a : OperatorSymbol == '!' ? (a == 0f ? 1f : 0f) : a;
            // The log is the symbol followed by the operand's log, for example "-x" or "!(a < b)".
            operands.Push(log ? new NumberToken(value, OperatorSymbol + operandLog) : new NumberToken(value));
        }
    }

    class FunctionToken : IOperator
    {
        private readonly String functionName;

        /// <summary>
        /// Static, so one list of function names is shared by every instance.
        /// </summary>
        public static String[] Functions = { "min", "max", "abs", "floor", "ceil", "round", "sqrt", "pow", "clamp", "if" };

        [PlatformAOTOptimization(PreventInlining = true)]
        public FunctionToken(string functionName) { this.functionName = functionName; }

        public string FunctionName { get { return functionName; } }

        [PlatformAOTOptimization(PreventInlining = true)]
        int IOperator.NumberOfOperands
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            get
            {
                switch (functionName)
                {
                    // These counts are what ToPostfix checks the comma count against.
                    case "min": case "max": case "pow": return 2;
                    case "clamp": case "if": return 3;
                    default: return 1;
                }
            }
        }

        /// <summary>
        /// Pops its arguments (the last one first) and pushes its value; if(c, a, b) is a when c is
        /// not 0, else b.
        /// </summary>
        [PlatformAOTOptimization(PreventInlining = true)]
        void IOperator.Evaluate(IEquationContext context, Stack<IOperand> operands, bool log)
        {
            int count = ((IOperator)this).NumberOfOperands;
            var args = new float[count];
            var logs = new string[count];
            // Filling the array backward puts the first written argument in args[0]: for "min(a,
            // b)", b is popped first into args[1].
            for (int i = count - 1; i >= 0; --i)
            {
                IOperand operand = operands.Pop();
                // Every argument is evaluated before the switch, so both branches of "if" are
                // computed whichever one is chosen.
                args[i] = log ? operand.GetValueWithLog(context, out logs[i]) : operand.GetValue(context);
            }
            float value;
            switch (functionName)
            {
                case "min": value = System.Math.Min(args[0], args[1]); break;
                case "max": value = System.Math.Max(args[0], args[1]); break;
                case "abs": value = System.Math.Abs(args[0]); break;
                case "floor": value = (float)System.Math.Floor(args[0]); break;
                case "ceil": value = (float)System.Math.Ceiling(args[0]); break;
                // Math.Round on a double rounds halves to the even neighbor, so round(2.5) is 2
                // and round(3.5) is 4.
                case "round": value = (float)System.Math.Round(args[0]); break;
                case "sqrt": value = (float)System.Math.Sqrt(args[0]); break;
                case "pow": value = (float)System.Math.Pow(args[0], args[1]); break;
                // clamp(x, lo, hi) is min(max(x, lo), hi): clamp(5, 0, 3) gives 3. If lo is above
                // hi, the result is hi.
                case "clamp": value = System.Math.Min(System.Math.Max(args[0], args[1]), args[2]); break;
                // Only "if" reaches the default, because ToPostfix creates a FunctionToken only
                // for names in Functions.
                default: value = args[0] != 0f ? args[1] : args[2]; break;
            }
            operands.Push(log ? new NumberToken(value, functionName + "(" + string.Join(", ", logs) + ")") : new NumberToken(value));
        }
    }
}
