/*
 * Describes a pop-up and the answer it gives back. PopUpArgs carries the message and title string
 * ids and the callback; a caller such as ConfirmationController fills one with an object
 * initializer and queues it. PopUpAnswer is what that callback receives: an action, with optional
 * params. OK, YES and NO are ready-made answers shared by every caller.
 */
namespace UserInterface.Controls.GenericAlert
{
	/// <summary>
	/// Answers a pop-up: the pop-up that answers and the answer.
	/// </summary>
	public delegate void PopUpAnswerHandler(object sender, PopUpAnswer args);

	public class PopUpArgs
	{
        private string _messageStrID;
        private string _titleStrID;
        private string _confirmLabelID;
        private string _cancelLabelID;
        private string _iconPath;
        private bool _showConfirmButton;
        private bool _showCancelButton;
        private bool _showCloseButton;
        private bool _dismissAfter;
        private PopUpAnswerHandler _callback;
        private object _callbackParams;
        private bool _isHandoverCodePopup;

        /// <summary>
        /// The string id of the alert's body text. ConfirmationController sets it from the message
        /// it is given.
        /// </summary>
        public string MessageStrID
        {
            get
            {
                return _messageStrID;
            }
            set
            {
                _messageStrID = value;
            }
        }

        public string TitleStrID
        {
            get
            {
                return _titleStrID;
            }
            set
            {
                _titleStrID = value;
            }
        }

        public string ConfirmLabelID
        {
            set
            {
            }
        }

        public string CancelLabelID
        {
            set
            {
            }
        }


        public string IconPath
        {
            set
            {
            }
        }

        public bool ShowConfirmButton
        {
            set
            {
            }
        }

        public bool ShowCancelButton
        {
            set
            {
            }
        }

        public bool ShowCloseButton
        {
            set
            {
            }
        }

        public bool DismissAfter
        {
            set
            {
            }
        }

        public PopUpAnswerHandler Callback
        {
            get
            {
                return _callback;
            }
            set
            {
                _callback = value;
            }
        }

        public object CallbackParams
        {
            set
            {
            }
        }

        public bool IsHandoverCodePopup
        {
            set
            {
            }
        }

        /// <summary>
        /// Every field starts at its default (null strings and callback, false flags), so each
        /// caller sets only the members it needs.
        /// </summary>
        public PopUpArgs()
        {
        }
    }

	public class PopUpAnswer
	{
		private object _params;
		private PopUpAnswer.PopUpAction _action;

		/// <summary>
		/// Confirm is 0, the enum's default, so a PopUpAnswer made with new and no Action set reads
		/// as a confirm.
		/// </summary>
		public enum PopUpAction
		{
			Confirm = 0,
			Cancel,
			Close
		};

		/// <summary>
		/// The answer of the OK (confirm) button.
		/// </summary>
		public static readonly PopUpAnswer OK = new PopUpAnswer { Action = PopUpAnswer.PopUpAction.Confirm };

		/// <summary>
		/// The answers of the yes (confirm) and no (cancel) buttons.
		/// </summary>
		public static readonly PopUpAnswer YES = new PopUpAnswer { Action = PopUpAnswer.PopUpAction.Confirm };
		/// <summary>
		/// OK, YES and NO are single static instances with public setters. Changing Params or
		/// Action on one changes it for every caller that uses it, so give a per-call answer a new
		/// PopUpAnswer instead.
		/// </summary>
		public static readonly PopUpAnswer NO = new PopUpAnswer { Action = PopUpAnswer.PopUpAction.Cancel };

		/// <summary>
		/// Extra data sent back with the answer; it is null unless the code that builds the answer
		/// sets it.
		/// </summary>
		public object Params
		{
			get
			{
				return _params;
			}
			set
			{	
				_params = value;
			}
		}

		public PopUpAnswer.PopUpAction Action
		{
			get
			{
				return _action;
			}
			set
			{				
				_action = value;
			}
		}

		public PopUpAnswer()
		{
		}
	}
}
