namespace Ixtarex.Templates
{
	/// <summary>
	/// What an analytics event the game records is about.
	/// </summary>
	public static class AnalyticEvent
	{
		/// <summary>
		/// The part of the game the event happens in.
		/// </summary>
		public enum EventArea
		{
			Menu,
		}
	}
}
