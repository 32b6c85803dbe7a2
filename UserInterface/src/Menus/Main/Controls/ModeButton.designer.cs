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
    /// Designer code for ModeButton
    /// </summary> 
    public class ModeButton : RedDotVFXButton, IFastAccess
    {
        #region public properties

        public uint TextColor { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public string DescriptionStringID { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public bool IsUnlock { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public BitmapBase AssetLock { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        #endregion  /// properties

        #region Constructors and destructors

        /// Contructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModeButton(string backgroundPath)
        {
        }


        #endregion ///---- Constructors and destructors ----

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetDisabledState()
        {
        }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshLoots(Bridges.Mission.VO.DropTableVO dropTableVo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }

    }

}
