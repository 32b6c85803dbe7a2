namespace Ixtarex.Engine
{
	/// <summary>
	/// Keys of a control message's JSON: the request name and its arguments.
	/// </summary>
	public static class Jsonify
	{
		public const string Action = "action";
		public const string Data = "data";
	}
}
