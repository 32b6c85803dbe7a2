using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace UserInterface.Utilities
{
	/// <summary>
	/// The values the UI keeps on the device between runs, each under its own name, in a group
	/// (kept in the world's local storage as "name.group").
	/// </summary>
	public static class UIConstant
	{
		public static readonly PersistentKey mobaDaily_count = new PersistentKey("mobaDaily_count");
		public static readonly PersistentKey mobaDaily_cycle = new PersistentKey("mobaDaily_cycle");
		public static readonly PersistentKey achievement_tier = new PersistentKey("achievement_tier");
		public static readonly PersistentKey is_cavan_rough = new PersistentKey("is_cavan_rough");
		public static readonly PersistentKey cavan_skipToFirstWin = new PersistentKey("cavan_skipToFirstWin");
	}

	/// <summary>
	/// The groups of the kept values.
	/// </summary>
	public static class BitwiseFlags
	{
		/// <summary>
		/// The group of a value kept once for the whole device.
		/// </summary>
		public const string EMPTY_GROUP = "";
	}

	/// <summary>
	/// A value kept on the device under a name, one for each group; 0 or false until it is set.
	/// </summary>
	public class PersistentKey
	{
		private readonly string name;

		public PersistentKey(string name)
		{
			this.name = name;
		}

		private string Key(string group)
		{
			return name + "." + group;
		}

		public int GetPersistentInt(string group)
		{
			JToken value = GameApplication.Instance.World.LocalStorage?.Get(Key(group));
			return value == null ? 0 : value.Value<int>();
		}

		public void SetPersistentInt(string group, int value)
		{
			GameApplication.Instance.World.LocalStorage?.Set(Key(group), value);
		}

		public bool GetPersistentBool(string group)
		{
			JToken value = GameApplication.Instance.World.LocalStorage?.Get(Key(group));
			return value != null && value.Value<bool>();
		}

		public void SetPersistentBool(string group, bool value)
		{
			GameApplication.Instance.World.LocalStorage?.Set(Key(group), value);
		}
	}
}
