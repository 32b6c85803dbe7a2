namespace UserInterface.Utilities
{
	/// <summary>
	/// Named parameters handed to a menu or popup when it opens.
	/// </summary>
	public interface IEventParams
	{
		void AddParam(string key, object value);
	}
}
