/*
 * An image icon for shop items built on ImageLoaderBase, which receives the constructor's width
 * and height. It adds a public Center method and an explicit IFastAccess member.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Shop.Controls
{
    public class ShopItemIcon : ImageLoaderBase, IFastAccess
    {
        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Both sizes are forwarded unchanged to ImageLoaderBase.
        /// </summary>
        [M(O.NoInlining)]
        public ShopItemIcon(float width, float height)
            : base(width, height)
        {
        }

        #endregion

        #region --- METHODS (PUBLIC) ---

        [M(O.NoInlining)]
        public void Center()
        {
        }

        #endregion

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
