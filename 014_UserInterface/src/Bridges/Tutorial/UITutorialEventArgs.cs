using System;
using UserInterface.Bridges.Tutorial.VO;

namespace UserInterface.Bridges.Tutorial
{
    /// \addtogroup UserInterface
    /// @{

	// Event parameter that is dispatched when "actions" are invoked by the UI
	// The EventArgs parameter allows UI to communicate with the game and
	// vice versa
	public class UITutorialEventArgs : EventArgs
	{
		/// <summary>
		/// All four properties are set-only. These fields stay null until assigned and can be read
		/// only inside this class.
		/// </summary>
		private string _viewId;
		private string _actionId;
		private string _tutorialId;
		private TutorialVO _tutorialVO;

		public string TutorialId
		{
			set
			{
				_tutorialId = value;
			}
		}

		public string ViewId
		{
			set
			{
				_viewId = value;
			}
		}

		public string ActionId
		{
			set
			{
				_actionId = value;
			}
		}

		/// <summary>
		/// The tutorial, view or action the event is about, the tutorial that follows, whether the
		/// tutorial's completion is ignored, and who asked for it.
		/// </summary>
		public string TargetId { get; private set; }
		public string Next { get; private set; }
		public bool IgnoreCompletion { get; private set; }
		public object Sender { get; private set; }

		public UITutorialEventArgs(string id, string next, bool ignoreCompletion = false, object sender = null)
		{
			TargetId = id;
			Next = next;
			IgnoreCompletion = ignoreCompletion;
			Sender = sender;
		}

		public TutorialVO TutorialVO
		{
			get
			{
				return _tutorialVO;
			}
			set
			{
				_tutorialVO = value;
			}
		}
	}
	/** @} */ // end of group
}
/// \endcond
