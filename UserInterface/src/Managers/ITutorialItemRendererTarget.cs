namespace UserInterface.Managers
{
	/// <summary>
	/// Marks a tutorial target that is an item of a list: choosing it unlocks the list around it.
	/// </summary>
	public interface ITutorialItemRendererTarget
	{
	}
}
