using UserInterface.Bridges.Tutorial;

namespace UserInterface.Managers
{
	/// <summary>
	/// A highlighted target that the player presses.
	/// </summary>
	public class TutorialButton : TutorialHighlightTarget
	{
		public TutorialButton(TutorialTarget originTarget) : base(originTarget)
		{
		}

		/// <summary>
		/// Stops handing the button's touches on to the tutorial.
		/// </summary>
		public void RemoveListeners()
		{
			RemoveForwardEventListeners();
		}
	}
}
