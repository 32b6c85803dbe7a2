namespace Ixtarex.Engine
{
	/// <summary>
	/// Keys of a control message's JSON: the request name and its arguments.
	/// </summary>
	public static class Jsonify
	{
		public const string Action = "action";
		public const string Data = "data";
		/// <summary>Connection.MessageType of the message, by name.</summary>
		public const string Type = "type";
		/// <summary>Pairs a reply with its request.</summary>
		public const string Id = "id";
		/// <summary>A refused or failed request's reply: its "code" and "message".</summary>
		public const string Error = "error";
	}
}
