using UserInterface.Bridges.Tutorial;

namespace UserInterface.Managers
{
	/// <summary>
	/// A highlighted target that is a scrolling view.
	/// </summary>
	public class TutorialScroller : TutorialHighlightTarget
	{
		public TutorialScroller(TutorialTarget originTarget) : base(originTarget)
		{
		}

		/// <summary>
		/// Scrolls the view back to its own tutorial target.
		/// </summary>
		public void ToTutorialTarget()
		{
			((ITutorialScrollableView)DisplayObject).ScrollToTarget(TutorialTarget, null, null, -1);
		}
	}
}
