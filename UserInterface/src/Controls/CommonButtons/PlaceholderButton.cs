/*
 * A button created with an empty label and the text size
 * UICT.Menu.ProfileMenu.Label_PlaceholderBtn, passed to the base constructor as named arguments.
 * Its disabled state is the base's.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
    public class PlaceholderButton : ButtonBase, IFastAccess
    {
        public uint Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

    #region Constructor / Init

        /// <summary>
        /// C# overload resolution prefers a constructor that needs no omitted optional arguments. A
        /// call like new PlaceholderButton() therefore picks this form, which chains to the full
        /// constructor with width 412 and the other defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlaceholderButton() : this(412) { }

        /// <summary>
        /// The base constructor receives only label and textSize, as named arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlaceholderButton(float width = 412, float height = 138, uint color = 0xD35400, int labelSize = 50, bool isCentered = false) : base(label: "", textSize: UICT.Menu.ProfileMenu.Label_PlaceholderBtn) { }

    #endregion

    #region States

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetDisabledState()
        {

            // Disabling falls through to the base state unchanged.
            base.SetDisabledState();

        }

    #endregion

    #region IFastAccess

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            
        }

        #endregion
    }
}
