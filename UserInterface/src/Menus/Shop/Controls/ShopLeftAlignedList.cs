/*
 * A left-aligned list layout for the shop that keeps LeftAlignedList's behavior as is and adds
 * only a parameterless constructor.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Shop.Controls
{	
	public class ShopLeftAlignedList : LeftAlignedList
	{
        #region --- CONSTRUCTORS ---

        [M(O.NoInlining)]
		public ShopLeftAlignedList() 
		{
		}
		
		#endregion
	}
}
