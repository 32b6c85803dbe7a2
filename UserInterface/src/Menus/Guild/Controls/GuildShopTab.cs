/*
 * Empty container for the guild shop page; it adds no fields or behaviour to Sprite.
 */
#region

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

#endregion
 
namespace UserInterface.Menus.Guild.Controls
{
    [UI_VarSyncPrimitive]

    class GuildShopTab  : Sprite
    {
        #region Initialization

        public GuildShopTab()
        {
        }
        #endregion
    }

}
