using System;

namespace Game
{
	/// <summary>
	/// The profile's side of a second (auto-login) session: the session's data once the platform gives it,
	/// and a plain relay of the login's stages and of the link request to whoever drives the platform's login.
	/// </summary>
	public class OnlinePlatformCommunicator : IOnlinePlatformCommunicator
	{
		/// <summary>
		/// The one communicator.
		/// </summary>
		public static readonly OnlinePlatformCommunicator Instance = new OnlinePlatformCommunicator();

		/// <summary>
		/// Raised with the stage's name when the login reaches its first stage.
		/// </summary>
		public static event Action<string> FirstStageReached;

		/// <summary>
		/// Raised when the second session is to be linked.
		/// </summary>
		public static event Action SecondSessionLinkRequested;

		/// <summary>
		/// The second session's data (null: there is none).
		/// </summary>
		public AbstractRemoteSessionData Data { get; set; }

		public bool HasAutoLoginSession()
		{
			return Data != null;
		}

		public AbstractRemoteSessionData GetData()
		{
			return Data;
		}

		public void FirstStage(string stage)
		{
			Action<string> handler = FirstStageReached;
			if (handler != null)
				handler(stage);
		}

		public void LinkSecondSession()
		{
			Action handler = SecondSessionLinkRequested;
			if (handler != null)
				handler();
		}
	}
}
