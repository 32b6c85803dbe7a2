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

		/// <summary>
		/// Stops the tween where it is; it runs again only when played.
		/// </summary>
		public void Delete(Ixtarex.Engine.UI.Animation.Tween tween)
		{
			tween.Kill();
		}
	}
}
