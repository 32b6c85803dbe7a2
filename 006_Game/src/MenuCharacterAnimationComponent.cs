using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Base for components that animate heroes in menus. The game database is cached on create for
	/// use by derived classes.
	/// </summary>
	internal abstract class MenuCharacterAnimationComponent : Component, IFastAccess
	{
		public bool UseGameplaySkin
		{
			set
			{
				this.useGameplaySkin = value;
			}
		}

		protected override void OnCreate()
		{
			this.gameDatabase = GameDatabase.Instance;
		}

		protected MenuCharacterAnimationComponent()
		{
		}

		private bool useGameplaySkin;
		protected GameDatabase gameDatabase;
		private OutfitDataComponent outfitDataComponent;
		private NavMeshComponent navMesh;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
