using System.Collections.Generic;

namespace Game.Util
{
	/// <summary>
	/// Evaluate works on an operand stack shared with the caller; NumberOfOperands gives this
	/// operator's operand count.
	/// </summary>
	internal interface IOperator : IToken
	{
		int NumberOfOperands { get; }

		void Evaluate(IEquationContext context, Stack<IOperand> operands, bool log);
	}
}
