/*
 * A Sprite subclass used as one list entry: it keeps a pair of a string key and a map from stat
 * type to StatValue, along with an ElementIcon. RefreshData receives a pair of that same shape,
 * and EffectsItemDataHandler has the list-view item-data handler signature.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.Arena
{
	using Ixtarex.Aspects;
	using Type = Game.Stats.Type;
	internal class ArenaSeasonEffectItem : Sprite
	{    
		#region the constructor and the refresh functions
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ArenaSeasonEffectItem ()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshData(KeyValuePair<string, Dictionary<Type, StatValue>> kv)
		{
		}
		#endregion

		#region the event handler
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EffectsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		#endregion

		#region the UI

		#endregion
		
		#region the private variables
		/// <summary>
		/// Same pair type as RefreshData's parameter; Type here is the Game.Stats.Type alias, not
		/// System.Type.
		/// </summary>
		private KeyValuePair<string, Dictionary<Type, StatValue>> _kv;

        private ElementIcon mc_elementIcon;
		#endregion
    }
}
