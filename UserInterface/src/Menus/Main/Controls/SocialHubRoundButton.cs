/*
 * Declares an internal round button for the social hub that builds on RedDotVFXButton and
 * overrides its localization refresh. Its constructor and methods have empty bodies.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using UserInterface.Components;
using Ixtarex.Aspects;
using UserInterface.Controls.CommonButtons;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Menus.Main.Controls
{
    internal class SocialHubRoundButton : RedDotVFXButton, IFastAccess
    {
        #region Constructors and Destructors

        /// <summary>
        /// There is no base(...) call, so the parameterless RedDotVFXButton constructor runs and
        /// background is not passed on to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialHubRoundButton(string background)  
        {
        }

        #endregion ///---- Constructors and destructors ----

        #region Other methods
		
		/// <summary>
        /// Called when the localization is changed
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RefreshText()
        {
        }
		
        /// <summary>
        /// An explicit IFastAccess member, reachable only through an interface reference; it
        /// ignores token, level and value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }

        #endregion //---- Other methods ----
    }
}
