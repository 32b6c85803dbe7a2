/*
 * A Sprite row that shows a gear stat as two text fields, name and value. Unlike the champion stat
 * row, the value is set as a string, so any formatting is done before it arrives.
 */
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Components;

namespace UserInterface.Menus.Inventory.Controls
{
	public class GearStatItem : Sprite, Ixtarex.Aspects.IFastAccess
	{
		protected TextBase tf_statName;

		protected TextBase tf_statValue;

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public string StatName
		{
			set
			{
			}
		}

		public string StatValue
		{
			set
			{
			}
		}

		public GearStatItem()
		{
		}

		protected void RefreshDisplay()
		{
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
    }
}
