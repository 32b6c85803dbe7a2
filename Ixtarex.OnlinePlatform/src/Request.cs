using System.Text;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A request as the log shows it: method, URL, headers and the caller that sent it.
	/// </summary>
	public class Request
	{
		/// <summary>
		/// How a request ended: its reply was a success, or not.
		/// </summary>
		public enum Status
		{
			SUCCESS,
			FAILURE,
		}

		private readonly FedRequestMessage message;
		private readonly string file;
		private readonly string member;

		internal Request(FedRequestMessage message, string file, string member)
		{
			this.message = message;
			this.file = file;
			this.member = member;
		}

		public override string ToString()
		{
			var text = new StringBuilder();
			text.Append(message.Method).Append(' ').Append(message.RequestUri).AppendLine();
			text.Append(message.Headers.ToString());
			text.Append("sent by ").Append(member).Append(" in ").Append(file);
			return text.ToString();
		}
	}
}
