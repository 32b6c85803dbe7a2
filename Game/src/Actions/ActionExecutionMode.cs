namespace Game
{
	/// <summary>
	/// When an action that Actions.Executor runs stops before its end.
	/// </summary>
	public enum ActionExecutionMode
	{
		/// <summary>
		/// It runs to its end.
		/// </summary>
		None,
		/// <summary>
		/// It stops once the component it works on is destroyed.
		/// </summary>
		Autostop,
		/// <summary>
		/// It stops also once that component's object has stopped (disabled, taken out of the scene or
		/// destroyed).
		/// </summary>
		AutostopWithParent
	}
}
