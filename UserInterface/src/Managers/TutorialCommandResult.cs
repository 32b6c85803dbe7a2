/*
 * Holds a tutorial command's result: a settable flag for whether the next tutorial step plays.
 */
namespace UserInterface.Managers
{
	public class TutorialCommandResult
	{
		#region properties

		public bool PlayNextStep { get; set; }

		#endregion properties

		#region methods

		public TutorialCommandResult(bool canPlayNextStep = true)
		{
		}

		#endregion methods
	}
}
