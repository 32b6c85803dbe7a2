namespace Ixtarex.Util.ObjectPool
{
	/// <summary>
	/// What the pooled and native-backed objects share: the lock their release runs under, so
	/// no two threads release a native object at once.
	/// </summary>
	public static class ObjectPoolManager
	{
		public static readonly object poolLock = new object();
	}
}
