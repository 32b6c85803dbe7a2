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

		/// <summary>
		/// The tutorial that follows, whether the tutorial's completion is ignored, and who asked
		/// for it.
		/// </summary>
		private string _nextTutorialId;
		private bool _ignoreCompletion;
		private object _sender;

		/// <summary>
		/// A tutorial's begin or start.
		/// </summary>
		public UITutorialEventArgs(string tutorialId, string nextTutorialId, bool ignoreCompletion, object sender)
		{
			_tutorialId = tutorialId;
			_nextTutorialId = nextTutorialId;
			_ignoreCompletion = ignoreCompletion;
			_sender = sender;
		}

		/// <summary>
		/// A view entered or left, or an action done, with the tutorial it belongs to.
		/// </summary>
		public UITutorialEventArgs(string viewId, TutorialVO tutorialVO)
		{
			_viewId = viewId;
			_tutorialVO = tutorialVO;
		}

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
		/// The view, or else the action, the event is about.
		/// </summary>
		public string TargetId
		{
			get
			{
				return _viewId ?? _actionId;
			}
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

		public UITutorialEventArgs()
		{
		}
	}
	/** @} */ // end of group
}
/// \endcond
