namespace Game
{
	/// <summary>
	/// What the game server last told of the player's own profile: the tutorial step it answered.
	/// </summary>
	public class SelfProfileInfo
	{
		/// <summary>
		/// The tutorial step the server last answered ("" when cleared).
		/// </summary>
		public string tutorialStep = "";
	}
}
