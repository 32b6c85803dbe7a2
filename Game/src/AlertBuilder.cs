using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Game
{
	/// <summary>
	/// An alert the game asks the UI to show: a relay (the UI shows alerts, the game cannot call it). Show raises Showing with
	/// the alert; the UI that shows it gives the player's answer through Answer, which Show's task returns.
	/// </summary>
	public class AlertBuilder
	{
		public static event Action<AlertBuilder> Showing;

		private readonly TaskCompletionSource<string> answer = new TaskCompletionSource<string>();

		/// <summary>
		/// The buttons of a plain alert, in order.
		/// </summary>
		public List<string> Buttons { get; } = new List<string>();

		/// <summary>
		/// The texts of a rich-button alert; null for a plain one.
		/// </summary>
		public AlertRichButton.RichButtonConfig RichButton { get; private set; }

		public static AlertBuilder Create()
		{
			return new AlertBuilder();
		}

		public static AlertBuilder CreateRichButtonAlert(AlertRichButton.RichButtonConfig config)
		{
			return new AlertBuilder { RichButton = config };
		}

		public AlertBuilder AddButton(string text)
		{
			Buttons.Add(text);
			return this;
		}

		public Task<string> Show()
		{
			Showing?.Invoke(this);
			return answer.Task;
		}

		/// <summary>
		/// The player's answer to the alert.
		/// </summary>
		public void Answer(string text)
		{
			answer.TrySetResult(text);
		}

		public class AlertRichButton
		{
			public class RichButtonConfig
			{
				public string Title { get; set; }
				public string MessageTitle { get; set; }
				public string MessageContent { get; set; }
				public string ButtonText { get; set; }
				public string CancelText { get; set; }
				public string ResponseAcceptText { get; set; }
				public string ResponseDenyText { get; set; }
				public string ResponseCancelText { get; set; }
			}
		}
	}
}
