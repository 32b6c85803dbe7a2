/*
 * Sends purchases of any of the five gem pack items to the base store as "gemScreen" with the same
 * quantity; every other item passes through unchanged.
 */
using Generic = System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;

namespace Game
{
	[Component("Game Specific/MetaGame/Game Offline Store", false), KeepInHeadlessMode(true)]
	class GameOfflineStoreComponent : OfflineStoreBase
	{
		public override void BuyItem(string item, int quantity)
		{
			if (item == "LOC_IAP_PACK_GEMPACK" || item == "LOC_IAP_PACK_GEMPACK_2" || item == "LOC_IAP_PACK_GEMPACK_3" || item == "LOC_IAP_PACK_GEMPACK_4" || item == "LOC_IAP_PACK_GEMPACK_5")
			{
				base.BuyItem("gemScreen", quantity);
			}
			else
			{
				base.BuyItem(item, quantity);
			}			
		}
	}
}
