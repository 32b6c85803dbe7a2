namespace UserInterface.Managers
{
	/// <summary>
	/// A view that a tutorial step can lock, so that only the step's target answers meanwhile.
	/// </summary>
	public interface ITutorialLockable
	{
		void SetTutorialLocked(bool isLocked);
	}
}
