using System;
using System.Collections.Generic;


namespace Ixtarex.Sequences
{
	/// <summary>
	/// Message reports whatever Column was last set to, or 0 if it was never set.
	/// </summary>
	public class EvalException : Exception
	{
		int m_Column;

		public EvalException( string message, int position ) :
			base( message)
		{
		}

		public int Column
		{
			set { m_Column = value; }
		}

		/// <summary>
		/// With Column 7 and base message "Operand expected", this gives "Error at column 7:
		/// Operand expected".
		/// </summary>
		public override string Message
		{
			get { return string.Format("Error at column {0}: {1}", m_Column, base.Message); }
		}
	}

	/// <summary>
	/// Carries one symbol lookup to ProcessSymbol handlers. Its properties are write-only.
	/// </summary>
	public class SymbolEventArgs : EventArgs
	{
		string m_Name;
		object m_Result;
		SymbolStatus m_Status;
		IScriptContext m_Context;

		public string Name
		{
			set { m_Name = value; }
		}

		public object Result
		{
			set { m_Result = value; }
		}

		public SymbolStatus Status
		{
			set { m_Status = value; }
		}

		public IScriptContext Context
		{
			set { m_Context = value; }
		}

	}

	/// <summary>
	/// Carries one function call to ProcessFunction handlers. The result is held as a float.
	/// </summary>
	public class FunctionEventArgs : EventArgs
	{
		string m_Name;
		List<object> m_Parameters;
		float m_Result;
		FunctionStatus m_Status;

		public string Name
		{
			set { m_Name = value; }
		}

		public List<object> Parameters
		{
			set { m_Parameters = value; }
		}

		public float Result
		{
			set { m_Result = value; }
		}

		public FunctionStatus Status
		{
			set { m_Status = value; }
		}

	}

	/// <summary>
	/// Holds the evaluator's parse states, handler events and error message templates.
	/// </summary>
	public class Eval
	{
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
	
		/// <summary>
		/// Handlers follow delegate combine rules. A handler added twice runs twice, and one
		/// removal drops only its last instance.
		/// </summary>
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
		/// <summary>
		/// Every template takes the position as {0}. An EvalException built from one adds its own
		/// column prefix in front.
		/// </summary>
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
		protected string ErrLogicalWithNumerical = 
			"Error at position {0}: Cannot mix logical and numerical expressions";

		protected string ErrNoneBooleanValue = 
			"Error at position {0}: Expression must return a boolean value";


	}
}
