namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// A notification's message: its localized message id, and the language (a culture code) it
	/// is written in.
	/// </summary>
	public class MessageId
	{
		public string Id { get; private set; }

		public string Language { get; private set; }

		public MessageId(string id, string language)
		{
			Id = id;
			Language = language;
		}
	}
}
