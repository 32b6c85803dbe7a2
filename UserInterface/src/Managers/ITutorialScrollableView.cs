using Ixtarex.Engine.UI.Animation;
using UserInterface.Bridges.Tutorial;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Managers
{
	/// <summary>
	/// A scrolling view that can bring a tutorial target into sight.
	/// </summary>
	public interface ITutorialScrollableView
	{
		/// <summary>
		/// Scrolls to the target (the item at listIndex of a list); the scroll's tween, or null when
		/// no scroll is needed.
		/// </summary>
		Tween ScrollToTarget(TutorialTarget target, CompleteDelegate onComplete, object param, int listIndex);
	}
}
