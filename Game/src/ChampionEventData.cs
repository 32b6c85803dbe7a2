/*
 * Adds to level data a champion event's dungeon name, image path and display-name string id, each
 * set through a write-only property.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// Extends LevelData with these three strings only.
	/// </summary>
	public class ChampionEventData : LevelData
	{
		private string dungeonName;

		private string imgPath;

		private string displayNameStringId;

		public string DungeonName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.dungeonName = value;
			}
		}

		public string ImgPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.imgPath = value;
			}
		}

		public string DisplayNameStringID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.displayNameStringId = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChampionEventData()
		{
		}
	}
}
