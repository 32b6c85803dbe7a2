namespace Ixtarex.Engine
{
	/// <summary>
	/// What SynchronizationComponent keeps about one synchronized GameObject, under its network id.
	/// </summary>
	public class GameObjectSyncInfo
	{
		public GameObjectSyncInfo(GameObject gameObject, int id)
		{
			GameObject = gameObject;
			Id = id;
		}

		public GameObject GameObject { get; private set; }
		public int Id { get; private set; }
	}
}
