/*
 * A Sprite that pairs a CurrencyIcon with an amount text field and keeps the current and required
 * amounts as integers. Currency and both amounts come in only through write-only setters. Values
 * can also be set by integer token through IFastAccess.SetFastValue, with a static
 * FastTokenKey-to-int map shared by all instances.
 */
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Menus.Inventory.Controls
{
	public class AwakeningMaterialItem : Sprite, Ixtarex.Aspects.IFastAccess
	{
		private int _currentAmount;

		private int _requiredAmount;

		private CurrencyIcon mc_icon;

		private TextBase tf_amount;

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public string Currency
		{
			set
			{
			}
		}

		public int CurrentAmount
		{
			set
			{
			}
		}

		public int RequiredAmount
		{
			set
			{
			}
		}

		private TextBase AssetAmount
		{
			set
			{
			}
		}

		public AwakeningMaterialItem(string currencyId = "")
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
