namespace UserInterface.Utilities
{
	/// <summary>
	/// TweenMax calls FindArrayProperties here to list a settings object's members.
	/// </summary>
	public class ReflectionUtilities {

	}
}
