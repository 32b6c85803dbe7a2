namespace Game
{
	/// <summary>
	/// What the profile asks the online platform about a second (auto-login) session: whether there is
	/// one and its data, the login's first stage, and linking it.
	/// </summary>
	public interface IOnlinePlatformCommunicator
	{
		bool HasAutoLoginSession();
		AbstractRemoteSessionData GetData();
		void FirstStage(string stage);
		void LinkSecondSession();
	}
}
