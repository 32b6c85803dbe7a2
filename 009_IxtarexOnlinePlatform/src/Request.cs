using System.Text;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A request as the log shows it: method, URL, headers and the caller that sent it.
	/// </summary>
	internal class Request
	{
		private readonly FedRequestMessage message;
		private readonly string file;
		private readonly string member;

		public Request(FedRequestMessage message, string file, string member)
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
