/*
 * An expression evaluator. Tokenize splits the text into tokens and records each token's start
 * column in a parallel list. Evaluate then reads those tokens by precedence climbing:
 * ParseExpression applies binary operators and ParseOperand reads literals, variables, unary
 * operators, parentheses and function calls. Symbols go first to the ProcessSymbol handlers and
 * then to the script context. Functions go only to the ProcessFunction handlers, and their float
 * result becomes a number token. The token list, positions and cursor are instance fields, so
 * calls on one Eval must not overlap. Every failure is thrown as an EvalException with the column
 * where it occurred.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


namespace Ixtarex.Sequences
{
	/// <summary>
	/// Message reports the column where the expression went wrong.
	/// </summary>
	public class EvalException : Exception
	{
		/// <summary>
		/// Set from the position given to the constructor. The write-only Column property can
		/// replace it.
		/// </summary>
		int m_Column;

		public EvalException( string message, int position ) :
			base( message)
		{
			m_Column = position;
		}

		public int Column
		{
			set { m_Column = value; }
		}

		public override string Message
		{
			get { return string.Format("Error at column {0}: {1}", m_Column, base.Message); }
		}
	}

	public class SymbolEventArgs : EventArgs
	{
		string m_Name;
		object m_Result;
		SymbolStatus m_Status;
		IScriptContext m_Context;

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public object Result
		{
			get { return m_Result; }
			set { m_Result = value; }
		}

		public SymbolStatus Status
		{
			get { return m_Status; }
			set { m_Status = value; }
		}

		public IScriptContext Context
		{
			get { return m_Context; }
			set { m_Context = value; }
		}

		/// <summary>
		/// The token naming the symbol.
		/// </summary>
		public Token Symbol { get; set; }

	}

	public class FunctionEventArgs : EventArgs
	{
		string m_Name;
		List<object> m_Parameters;
		/// <summary>
		/// CallFunction wraps this in a DecimalToken, so every function yields a number.
		/// </summary>
		float m_Result;
		FunctionStatus m_Status;

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public List<object> Parameters
		{
			get { return m_Parameters; }
			set { m_Parameters = value; }
		}

		public float Result
		{
			get { return m_Result; }
			set { m_Result = value; }
		}

		public FunctionStatus Status
		{
			get { return m_Status; }
			set { m_Status = value; }
		}

	}

	public class Eval
	{
		/// <summary>
		/// Tokenize uses this to record what the last token was. Only Operand has an effect: after
		/// it, '-' and '!' are binary rather than unary.
		/// </summary>
		protected enum State
		{
			None,
			Operand,
			Operator,
			Quote,
			UnaryOperator
		}
	
		public delegate void ProcessSymbolHandler(object sender, SymbolEventArgs e);
		public delegate void ProcessFunctionHandler(object sender, FunctionEventArgs e);
	
		ProcessSymbolHandler m_ProcessSymbol;
		ProcessFunctionHandler m_ProcessFunction;
	
		public event ProcessSymbolHandler ProcessSymbol
		{
			add                                                         
			{
				m_ProcessSymbol += value;
			}
			remove
			{
				m_ProcessSymbol -= value;
			}
		}

		public event ProcessFunctionHandler ProcessFunction
		{
			add
			{
				m_ProcessFunction += value;
			}
			remove
			{
				m_ProcessFunction -= value;
			}
		}



		// Error messages.
		protected string ErrInvalidOperand = 
			"Error at position {0}: Invalid operand encountered";
		protected string ErrOperandExpected = 
			"Error at position {0}: Operand expected";
		protected string ErrOperatorExpected = 
			"Error at position {0}: Operator expected";
		protected string ErrUnmatchedClosingParen = 
			"Error at position {0}: Unmatched closing parenthesis";
		protected string ErrQuoteNotClosed = 
			"Error at position {0}: Quoted string is not closed";
		protected string ErrMultipleDecimalPoints = 
			"Error at position {0}: Multiple decimal points encountered";
		protected string ErrUnexpectedCharacter = 
			"Error at position {0}: Unexpected character";
		protected string ErrUndefinedSymbol = 
			"Error at position {0}: Undefined symbol encountered";
		protected string ErrUndefinedFunction = 
			"Error at position {0}: Undefined function encountered";
		protected string ErrClosingParenExpected = 
			"Error at position {0}: Closing parenthesis expected";
		protected string ErrWrongParamCount = 
			"Error at position {0}: Invalid parameter count";
		/// <summary>
		/// Raised when an operator's Eval throws InvalidCastException while combining its operands.
		/// </summary>
		protected string ErrLogicalWithNumerical = 
			"Error at position {0}: Cannot mix logical and numerical expressions";

		protected string ErrNoneBooleanValue = 
			"Error at position {0}: Expression must return a boolean value";

		public Eval()
		{
		}

		/// <summary>
		/// Symbols the handlers leave unresolved are read as variables of <paramref name="scriptContext"/>.
		/// </summary>
		public Eval(IScriptContext scriptContext)
		{
			ScriptContext = scriptContext;
		}

		public IScriptContext ScriptContext { get; set; }

		/// <summary>
		/// The expression <see cref="Run"/> evaluates.
		/// </summary>
		public string Expression { get; set; }

		/// <summary>
		/// Evaluates <see cref="Expression"/>.
		/// </summary>
		public object Run()
		{
			return Evaluate(Expression);
		}

		List<Token> tokens;
		List<int> positions;
		int current;

		/// <summary>
		/// Evaluates an expression of numbers, quoted strings, true/false, variables, function
		/// calls and the registered operators, binding tighter operators (higher priority) first.
		/// Gives a float, bool, string, enum or vector; throws EvalException on a malformed expression.
		/// </summary>
		public object Evaluate(string expression)
		{
			// A null expression is read as empty. An empty expression then fails in ParseOperand
			// with "Operand expected" at position 0.
			Tokenize(expression ?? "");
			current = 0;

			ValueToken result = ParseExpression(0);

			// Tokens that remain after a complete expression are an error. For "(1))", the last
			// ')' at column 3 is left over and reported as an unmatched closing parenthesis. For
			// "1 2", the reported error is "Operator expected" at column 2.
			if (current < tokens.Count)
			{
				GenericToken generic = tokens[current] as GenericToken;
				throw Error(generic != null && generic.Name == ")" ? ErrUnmatchedClosingParen : ErrOperatorExpected, positions[current]);
			}
			return result.Value;
		}

		/// <summary>
		/// Splits an expression into tokens.
		/// </summary>
		public List<Token> Tokenize(string expression)
		{
			tokens = new List<Token>();
			positions = new List<int>();

			TextParser parser = new TextParser(expression);
			State state = State.None;

			for (parser.MovePastWhitespace(); !parser.EndOfText; parser.MovePastWhitespace())
			{
				int start = parser.Position;
				char c = parser.Peek();

				// A number starts with a digit, or with '.' followed by a digit, so ".5" reads as
				// 0.5. For "1.2.3", the error is reported at the second '.'.
				if (char.IsDigit(c) || (c == '.' && char.IsDigit(parser.Peek(1))))
				{
					string number = "";
					while (char.IsDigit(parser.Peek()) || parser.Peek() == '.')
					{
						if (parser.Peek() == '.' && number.Contains("."))
							throw Error(ErrMultipleDecimalPoints, parser.Position);
						number += parser.Peek();
						parser.MoveAhead();
					}
					// The invariant culture keeps '.' as the decimal separator whatever the
					// machine's locale.
					Add(new DecimalToken(float.Parse(number, CultureInfo.InvariantCulture)), start);
					state = State.Operand;
				}
				else if (c == '"' || c == '\'')
				{
					parser.MoveAhead();
					string text = "";
					while (parser.Peek() != c)
					{
						if (parser.EndOfText)
							throw Error(ErrQuoteNotClosed, start);
						text += parser.Peek();
						parser.MoveAhead();
					}
					parser.MoveAhead();
					Add(new StringToken(text), start);
					state = State.Operand;
				}
				else if (char.IsLetter(c) || c == '_')
				{
					string name = "";
					// Dots are part of a name, so "player.health" is one variable token.
					while (char.IsLetterOrDigit(parser.Peek()) || parser.Peek() == '_' || parser.Peek() == '.')
					{
						name += parser.Peek();
						parser.MoveAhead();
					}
					// Whitespace is skipped before looking for '(', so "max (a, b)" is still read
					// as a function call.
					parser.MovePastWhitespace();

					// Only lower-case true and false are literals. Other casings are read as
					// variables.
					if (name == "true" || name == "false")
						Add(new BoolToken(name == "true"), start);
					else if (parser.Peek() == '(')
						Add(new GenericToken(name), start);
					else
						Add(new VariableToken(name), start);
					state = State.Operand;
				}
				else if (c == '(' || c == ')' || c == ',')
				{
					parser.MoveAhead();
					Add(new GenericToken(c.ToString()), start);
					// After ')' the next '-' is binary, as in "(a) - b". After '(' or ',' it is
					// unary, as in "(-a".
					state = c == ')' ? State.Operand : State.None;
				}
				else
				{
					// After an operand an operator is binary; elsewhere '-' and '!' are unary.
					if (state != State.Operand && (c == '-' || (c == '!' && parser.Peek(1) != '=')))
					{
						parser.MoveAhead();
						Add(c == '-' ? (Token)new OperatorUnaryMinus() : new OperatorUnaryNot(), start);
						state = State.UnaryOperator;
						continue;
					}

					string remaining = parser.Remaining;
					// The first entry of TokenFactory.Symbols that the remaining text starts with
					// is taken. Where two symbols overlap, their order in that list decides which
					// one is matched.
					string symbol = TokenFactory.Symbols.FirstOrDefault(s => remaining.StartsWith(s, StringComparison.Ordinal));

					if (symbol == null)
						throw Error(ErrUnexpectedCharacter, start);

					for (int i = 0; i < symbol.Length; i++)
						parser.MoveAhead();
					Add(TokenFactory.Create(symbol), start);
					state = State.Operator;
				}
			}
			return tokens;
		}

		void Add(Token token, int position)
		{
			tokens.Add(token);
			positions.Add(position);
		}

		int Position
		{
			// Gives the column of the current token. Past the end it gives one more than the last
			// token's start, and with no tokens it gives 0. For "1 +", the operand expected after
			// '+' is reported at column 3.
			get { return current < positions.Count ? positions[current] : (positions.Count > 0 ? positions[positions.Count - 1] + 1 : 0); }
		}

		/// <summary>
		/// Precedence climbing. Suppose '*' has a higher priority p2 than '+' (p1). For "1 + 2 *
		/// 3", '+' is taken and its right side is read with minimum priority p1+1. That reading
		/// takes '*' and returns 6, and the result is 1 + 6 = 7.
		/// </summary>
		ValueToken ParseExpression(int minPriority)
		{
			ValueToken left = ParseOperand();

			while (current < tokens.Count)
			{
				OperatorToken op = tokens[current] as OperatorToken;

				// Stops at anything that is not a binary operator, or at an operator weaker than
				// the caller allows. The caller then deals with that token.
				if (op == null || op.Type == OperatorType.Unary || op.Priority < minPriority)
					break;

				int position = Position;
				current++;
				// Operators of equal priority group from the left: a - b + c is (a - b) + c.
				ValueToken right = ParseExpression(op.Priority + 1);
				left = Apply(op, left, right, position);
			}
			return left;
		}

		ValueToken ParseOperand()
		{
			if (current >= tokens.Count)
				throw Error(ErrOperandExpected, Position);

			int position = Position;
			Token token = tokens[current++];

			if (token is ValueToken)
				return (ValueToken)token;

			if (token is VariableToken)
				return ResolveSymbol((VariableToken)token, position);

			OperatorToken op = token as OperatorToken;
			// The operand of a unary operator extends over following operators of at least the
			// unary operator's own priority.
			if (op != null && op.Type == OperatorType.Unary)
				return Apply(op, ParseExpression(op.Priority), null, position);

			GenericToken generic = token as GenericToken;
			if (generic != null && generic.Name == "(")
			{
				ValueToken value = ParseExpression(0);
				Expect(")");
				return value;
			}

			// Tokenize makes named GenericTokens only for names followed by '(', so any such token
			// here is a function call.
			if (generic != null && generic.Name != ")" && generic.Name != ",")
				return CallFunction(generic.Name, position);

			throw Error(ErrOperandExpected, position);
		}

		void Expect(string name)
		{
			GenericToken generic = current < tokens.Count ? tokens[current] as GenericToken : null;
			// Expect is used for '(' as well as ')', but always reports "Closing parenthesis
			// expected".
			if (generic == null || generic.Name != name)
				throw Error(ErrClosingParenExpected, Position);
			current++;
		}

		ValueToken Apply(OperatorToken op, ValueToken left, ValueToken right, int position)
		{
			try
			{
				// Unary operators receive null as their right operand.
				return op.Eval(left, right);
			}
			catch (InvalidCastException)
			{
				throw Error(ErrLogicalWithNumerical, position);
			}
		}

		/// <summary>
		/// ProcessSymbol handlers may resolve the symbol (Status OK and Result); otherwise it is
		/// read as a variable of the script context.
		/// </summary>
		ValueToken ResolveSymbol(VariableToken token, int position)
		{
			// The status starts as UndefinedSymbol. A handler must set it to OK for its Result to
			// be used.
			SymbolEventArgs e = new SymbolEventArgs { Name = token.Name, Symbol = token, Context = ScriptContext, Status = SymbolStatus.UndefinedSymbol };

			if (m_ProcessSymbol != null)
				m_ProcessSymbol(this, e);

			if (e.Status == SymbolStatus.OK)
				return TokenValues.From(e.Result);

			object value = ScriptContext != null ? ScriptContext.GetVariable(token.Name) : null;
			// A context variable whose value is null counts as undefined.
			if (value == null)
				throw Error(ErrUndefinedSymbol, position);
			return TokenValues.From(value);
		}

		/// <summary>
		/// Functions are left to the ProcessFunction handlers.
		/// </summary>
		ValueToken CallFunction(string name, int position)
		{
			Expect("(");
			List<object> parameters = new List<object>();

			GenericToken next = current < tokens.Count ? tokens[current] as GenericToken : null;
			// Allows an empty argument list, as in "f()".
			if (next == null || next.Name != ")")
			{
				// Each argument is a full expression, evaluated before the handlers see the call.
				parameters.Add(ParseExpression(0).Value);
				while (current < tokens.Count && tokens[current] is GenericToken && ((GenericToken)tokens[current]).Name == ",")
				{
					current++;
					parameters.Add(ParseExpression(0).Value);
				}
			}
			Expect(")");

			FunctionEventArgs e = new FunctionEventArgs { Name = name, Parameters = parameters, Status = FunctionStatus.UndefinedFunction };

			if (m_ProcessFunction != null)
				m_ProcessFunction(this, e);

			// Any status other than these two counts as success, and Result is used.
			if (e.Status == FunctionStatus.UndefinedFunction)
				throw Error(ErrUndefinedFunction, position);
			if (e.Status == FunctionStatus.WrongParameterCount)
				throw Error(ErrWrongParamCount, position);
			return new DecimalToken(e.Result);
		}

		EvalException Error(string template, int position)
		{
			return new EvalException(string.Format(template, position), position);
		}
	}
}
