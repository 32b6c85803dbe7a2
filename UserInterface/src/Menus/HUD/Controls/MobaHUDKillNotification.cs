/*
 * A container that takes kill events through Push, each with the killer and victim
 * CharacterComponent and a flag for whether each side is the player. It keeps two lists of
 * MobaHUDKillNotificationItem, one named as a pool and one as the items in use, and both start
 * null.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD.Controls
{
    internal class MobaHUDKillNotification : ContainerBase
	{
        private List<MobaHUDKillNotificationItem> pool_items = null;
        private List<MobaHUDKillNotificationItem> list_items = null;

        [FastAccess(Name = "MobaHUDKillNotification")]
        public MobaHUDKillNotification()
        {
        }

        [FastAccess(Name = "MobaHUDKillNotification Push")]
        public void Push(CharacterComponent killerCharacter, CharacterComponent victimCharacter, bool killerIsPlayer, bool victimIsPlayer)
		{
		}

		private void ReleaseInstance(MobaHUDKillNotificationItem item)
		{
        }

		private void OnItemRemovedHandler(ITween tween, object param)
		{
		}
    }
}
