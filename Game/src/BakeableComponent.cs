/*
 * An editor-only component that implements IFastAccess explicitly and keeps one static token-key
 * map shared by all of its instances.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
	[EditorOnly]
	internal class BakeableComponent : Component, IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		protected override void OnDestroy()
		{
		}

		private void World_AnyComponentAdded(ComponentListItemArgs e)
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
