using System;
using System.Collections.Generic;

using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

using Ixtarex.Aspects;

namespace UserInterface.Controls.GenericAlert
{
	public class GenericAlert : PopUp
	{
		/// <summary>
		/// The root's alert (its main instance).
		/// </summary>
		public static GenericAlert Instance
		{
			get { return UserInterface.Managers.RootManager.Instance.ControlsByType.GetValueOrDefault(typeof(GenericAlert)) as GenericAlert; }
		}

		/// <summary>
		/// Raised when the confirm button answers the alert shown.
		/// </summary>
		public event PopUpAnswerHandler OkButtonTouchEnd;

		public bool IsMainInstance
		{
			set
			{
				_isMainInstance = value;
			}
		}

		/// <summary>
		/// The setter is protected, so only GenericAlert and its subclasses can replace the queue.
		/// Outside callers still get the Queue itself and can enqueue to it or clear it.
		/// </summary>
		public Queue<PopUpArgs> AlertQueue
        {
            get;
            protected set;
		}

		public TextBase TextFieldMessage
        {
			get;
			protected set;
		}
		public TextBase TextFieldTitle
        {
			get;
			protected set;
		}

		#region Alert

		protected PopUpArgs _currentPopUp;
		protected Queue<PopUpArgs> _queue;
		protected bool _isBusy;
		protected float _baseY;
		private bool _isMainInstance;

		protected TextBase tf_message;
		protected TextBase tf_title;
		protected BitmapBase mc_icon;
		protected Sprite btn_confirm;
		protected Sprite btn_cancel;

		#endregion

		#region Initialization

		public GenericAlert() : base() { AlertQueue = _queue = new Queue<PopUpArgs>(); } 

		protected override void RegisterEventListeners()
		{
			btn_confirm.TouchEnd += TouchEndHandler;
			btn_cancel.TouchEnd += TouchEndHandler;
		}

		protected override void UnregisterEventListeners()
		{
			btn_confirm.TouchEnd -= TouchEndHandler;
			btn_cancel.TouchEnd -= TouchEndHandler;
		}

		#endregion
	
		#region Show/Hide

		public override void Show() 
		{
			base.Show();
			_isBusy = true;
			Visible = true;
		}

		/// <summary>
		/// The next alert of the queue shows once this one is hidden.
		/// </summary>
		public override void Hide() 
		{
			base.Hide();
			Visible = false;
			_isBusy = false;
			ResolveQueue();
		}

		#endregion

		#region Stage Listeners

		protected void StageResizedHandler(object sender, EventArgs e)
		{
		}
		
		#endregion

		#region Main methods

		public void Alert(PopUpArgs args) { _queue.Enqueue(args); ResolveQueue(); }

		/// <summary>
		/// The root's alert with one button: the title, the message and the button's label; the answer goes to the callback.
		/// </summary>
		public static void ShowSingleButton(string title, string message, string buttonLabel, PopUpAnswerHandler callback)
		{
			Instance.Alert(new PopUpArgs { TitleStrID = title, MessageStrID = message, ConfirmLabelID = buttonLabel, ShowConfirmButton = true, Callback = callback });
		}
		public void AlertUrgent(PopUpArgs args) { }

		/// <summary>
		/// With only a message given, the defaults show a single confirm button with no title,
		/// icon, callback, cancel button or close button. showConfirmButton and dismissAfter
		/// default to true, and every other flag to false.
		/// </summary>
		public void Alert(
			string message,
			string title = "",
			string confirmLabel = "menu.common_btn_ok",
			string cancelLabel = "menu.common_btn_cancel",
			PopUpAnswerHandler callback = null,
			bool showCancelButton = false,
			bool showCloseButton = false,
			string iconPath = null,
			object callbackParam = null,
			bool showConfirmButton = true,
			bool dismissAfter = true,
			bool isHandoverCodePopup = false,
			bool isUrgent = false
			) { }


		/// <summary>
		/// Shows the message (after the alerts waiting), with a cancel button where the callbacks
		/// answer NO; the answer goes to the callback given for it. The button label, width and panel are the movie's.
		/// </summary>
		public void Show(string buttonLabel, string message, Dictionary<PopUpAnswer, EventHandler<PopUpAnswer>> callbacks, string title, int width, string panelName)
		{
			Alert(new PopUpArgs { TitleStrID = title, MessageStrID = message, ShowCancelButton = callbacks.ContainsKey(PopUpAnswer.NO),
				Callback = (sender, answer) => { foreach (KeyValuePair<PopUpAnswer, EventHandler<PopUpAnswer>> pair in callbacks) if (pair.Key.Action == answer.Action && pair.Value != null) pair.Value(sender, pair.Key); } });
		}

		/// <summary>
		/// The same alert with its title given and the movie's panel named (the width is the panel's).
		/// </summary>
		public void Show(string buttonLabel, string title, string message, Dictionary<PopUpAnswer, EventHandler<PopUpAnswer>> callbacks, string panelName)
		{
			Show(buttonLabel, message, callbacks, title, 0, panelName);
		}

		public void Flush() { }

		/// <summary>
		/// The alert shows that title and message (string ids).
		/// </summary>
		public void UpdateContent(string title, string message)
		{
			CurrentGenericAlert = new PopUpArgs { TitleStrID = title, MessageStrID = message };
		}

		/// <summary>
		/// What a screen asks an alert to show: its title, message and button labels, and
		/// whether it can be cancelled.
		/// </summary>
		public class PopUpParams
		{
			public bool Cancellable;
			public string Title;
			public string Message;
			public string[] Buttons;
			public int Type;
		}

		/// <summary>
		/// Shows the alert on the root's generic alert (after those already waiting); the callback
		/// hears its answer.
		/// </summary>
		public static void DisplayAlert(object sender, PopUpParams popupParams, PopUpAnswerHandler callback)
		{
			UserInterface.Managers.RootManager.Instance.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = popupParams.Title, MessageStrID = popupParams.Message, ShowCancelButton = popupParams.Cancellable, Callback = callback });
		}

		#endregion


		#region State

		public PopUpArgs CurrentGenericAlert
		{
			get
			{
				return _currentPopUp;
			}
				set
			{
				_currentPopUp = value;
				SetupPopUp();
			}
		}

		#endregion

		#region Handlers

		/// <summary>
		/// A tap on the confirm or cancel button hides the alert and answers its callback.
		/// </summary>
		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			PopUpArgs answered = _currentPopUp;
			Hide();
			if (answered != null && answered.Callback != null)
				answered.Callback(this, sender == btn_cancel ? PopUpAnswer.NO : PopUpAnswer.YES);
			if (sender == btn_confirm && OkButtonTouchEnd != null)
				OkButtonTouchEnd(this, PopUpAnswer.OK);
		}

		#endregion

		#region Queue

		private void ResolveQueue()
		{
			if (_isBusy || _queue.Count == 0)
				return;

			CurrentGenericAlert = _queue.Dequeue();
			Show();
		}

		#endregion

		#region Config
		protected virtual void SetupPopUp()
		{
			tf_title.SetText(_currentPopUp.TitleStrID, false);
			tf_message.SetText(_currentPopUp.MessageStrID, false);
		}
		#endregion Config
	}
}
