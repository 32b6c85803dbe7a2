namespace Ixtarex.Util
{
	/// <summary>
	/// Items kept for reuse, by type.
	/// </summary>
	public static class Pool
	{
		/// <summary>
		/// Gives an item of that type; true when it is one given back before. Nothing gives an item
		/// back yet, so each is new (false).
		/// </summary>
		public static bool TryGetItem<T>(out T item) where T : new()
		{
			item = new T();
			return false;
		}
	}
}
