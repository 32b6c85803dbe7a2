namespace Game.Util
{
	/// <summary>
	/// One token of a parsed equation: an operand (a value) or an operator (which takes operands).
	/// </summary>
	internal interface IToken
	{
	}
}
