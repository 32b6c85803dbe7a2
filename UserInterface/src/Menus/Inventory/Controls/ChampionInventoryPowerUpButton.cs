using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionInventoryPowerUpButton : RedDotButton, IFastAccess
	{
		/// <summary>
		/// All arguments go straight to RedDotButton. The defaults leave it uncentered, with
		/// adjustTextfield on, basic shadow off and heightBoundRatio at 1.
		/// </summary>
		public ChampionInventoryPowerUpButton(string background = "", bool isCentered = false, bool adjustTextfield = true, bool useBasicShadow = false, float heightBoundRatio = 1.0f)
			: base(background, isCentered, adjustTextfield, useBasicShadow, heightBoundRatio)
		{

		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
