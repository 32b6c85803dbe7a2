namespace UserInterface.Utilities
{
	/// <summary>
	/// An event that carries nothing (a panel's OnClose).
	/// </summary>
	public delegate void EventDelegate();
}
