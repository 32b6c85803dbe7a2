namespace Game.Util
{
	/// <summary>
	/// A token that yields a float from a context; the log variant also returns text through
	/// logStr.
	/// </summary>
	internal interface IOperand : IToken
	{
		float GetValue(IEquationContext context);

		float GetValueWithLog(IEquationContext context, out string logStr);
	}
}
