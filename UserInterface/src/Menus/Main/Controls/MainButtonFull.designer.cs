using System.ComponentModel;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Menus.Main.Controls
{
    /// <summary>
    /// Designer code for MainButtonFull
    /// </summary> 
    public class MainButtonFull : RedDotVFXButton, IFastAccess
    {
        #region public properties

        public string DescriptionStringID { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public bool MouseEnabled { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        #endregion  /// properties

        #region Constructors and destructors

        /// Contructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainButtonFull(string backgroundPath)
        {
        }


        #endregion ///---- Constructors and destructors ----

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }

    }

}
