namespace UserInterface.Controls.GenericAlert
{
	/// <summary>
	/// An alert asking the player to confirm a message (its confirm and cancel buttons); the answer goes to the
	/// callback and the alert leaves the stage. It shows once placed on the stage.
	/// </summary>
	public class ConfirmationController : GenericAlert
	{
		public ConfirmationController(string message, PopUpAnswerHandler callback)
		{
			InitSymbols();
			AlertQueue.Enqueue(new PopUpArgs { MessageStrID = message, ShowConfirmButton = true, ShowCancelButton = true, Callback = callback });
		}

		protected override void Init()
		{
			base.Init();
			Alert(AlertQueue.Dequeue());
		}

		public override void Hide()
		{
			base.Hide();
			Parent?.RemoveChild(this);
		}
	}
}
