namespace Game.Util
{
	/// <summary>
	/// Looks up variables by name; HasVariableValue lets a caller test a name before reading it.
	/// </summary>
	internal interface IEquationContext
	{
		float GetVariableValue(string variableName);

		bool HasVariableValue(string variableName);
	}
}
