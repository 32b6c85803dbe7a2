using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The CRM matchers the profile saves with its standard section: the value to save for each matcher
	/// ("m_..." names), the latest major level unlocked and the arena score a season starts with, set by
	/// the template of the object that carries it (the game definition). The running one is Self.
	/// </summary>
	[Component("Meta/CrmMatchersManager", false)]
	public class CrmMatchersManager : Component
	{
		/// <summary>
		/// A matcher's name and the value to save for it.
		/// </summary>
		public class MatchersToSave
		{
			public string Name { get; set; }
			public object NewValue { get; set; }
		}

		/// <summary>
		/// The running matchers, set from their creation to their destruction.
		/// </summary>
		public static CrmMatchersManager Self { get; private set; }

		/// <summary>
		/// The values to save, by matcher name.
		/// </summary>
		public Dictionary<string, MatchersToSave> Values { get; set; } = new Dictionary<string, MatchersToSave>();

		/// <summary>
		/// The id of the latest major level the player unlocked.
		/// </summary>
		public int latestMajorLevelUnlocked;

		/// <summary>
		/// The arena score a season's save data starts with.
		/// </summary>
		public int arenaScore;

		/// <summary>
		/// The latest major level unlocked of the running matchers (0 without them).
		/// </summary>
		public static int LatestMajorLevelUnlocked
		{
			get { return Self != null ? Self.latestMajorLevelUnlocked : 0; }
		}

		/// <summary>
		/// The season's starting arena score of the running matchers (0 without them).
		/// </summary>
		public static int ARENA_SCORE
		{
			get { return Self != null ? Self.arenaScore : 0; }
		}

		/// <summary>
		/// The value to save for that matcher; null when there is none.
		/// </summary>
		public MatchersToSave GetValue(string name)
		{
			MatchersToSave value;
			return name != null && Values != null && Values.TryGetValue(name, out value) ? value : null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			Self = this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if (Self == this)
				Self = null;
		}
	}
}
