using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The menu settings of each hero by its id (its entry animation), set by the template of the
	/// object that carries it.
	/// </summary>
	[Component("Meta/Character Config Manager", false)]
	public class CharacterConfigManagerComponent : RunningInstanceComponent<CharacterConfigManagerComponent>
	{
		public List<CharConfig> CharConfigs { get; set; } = new List<CharConfig>();

		/// <summary>
		/// The settings of the hero of that id; null when none is given.
		/// </summary>
		public CharConfig GetCharConfigByID(string id)
		{
			return CharConfigs?.FirstOrDefault(config => config.ID == id);
		}

		public class CharConfig
		{
			public string ID { get; set; }
			public EntryAnimationConfig EntryAnimation { get; set; } = new EntryAnimationConfig();
		}

		/// <summary>
		/// The morpheme network (Graph) and the animation the hero enters with.
		/// </summary>
		public class EntryAnimationConfig
		{
			public string Graph { get; set; }
			public string Animation { get; set; }
		}
	}
}
