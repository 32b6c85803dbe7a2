namespace Game
{
	/// <summary>
	/// The data of a second (auto-login) session the online platform holds: whether it came from an
	/// external link.
	/// </summary>
	public abstract class AbstractRemoteSessionData
	{
		public bool IsExternalLink { get; set; }
	}
}
