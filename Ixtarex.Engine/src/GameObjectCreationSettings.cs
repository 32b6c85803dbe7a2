namespace Ixtarex.Engine
{
	/// <summary>
	/// How the other side makes a GameObject that the server created: the template it was made from,
	/// its name and the path of its parent. Synchronized in SynchronizationComponent's
	/// ObjectsCreationSettings under the object's network id.
	/// </summary>
	public class GameObjectCreationSettings
	{
		public string Template { get; set; }
		public string Name { get; set; }
		public string ParentPath { get; set; }
	}
}
