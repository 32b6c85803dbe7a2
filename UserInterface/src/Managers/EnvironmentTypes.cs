namespace UserInterface.Managers
{
	/// <summary>
	/// The environment a root runs in (RootManager.Environment); no caller names a value yet.
	/// </summary>
	public enum EnvironmentTypes
	{
	}
}
