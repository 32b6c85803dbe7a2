namespace Ixtarex.Util
{
	/// <summary>
	/// Which cache an entry lives in: World holds the data a world's objects share by id.
	/// </summary>
	public enum CacheType
	{
		World
	}

	/// <summary>
	/// How long a cache entry is kept: Late entries stay until they are deleted.
	/// </summary>
	public enum CacheLifespan
	{
		Late
	}
}
