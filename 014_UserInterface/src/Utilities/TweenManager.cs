namespace UserInterface.Utilities
{
	/// <summary>
	/// Settings shared by every TweenMax.
	/// </summary>
	public class TweenManager
	{
		static TweenManager instance;

		public static TweenManager Instance() {
			if (instance == null) instance = new TweenManager();
			return instance;
		}

		/// <summary>
		/// Updates a second the tweens' ticker runs at; 0 leaves it to the stage.
		/// </summary>
		public int FrameRate { get; set; }
	}
}
