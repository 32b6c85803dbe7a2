using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Main.Controls
{
    public class MainPromoButton : RedDotVFXButton, IFastAccess
    {
        #region --- MEMBERS ---

        private string remainedTimeStr;

        private bool mouseEnabled;

        #endregion

        #region --- PROPERTIES ---

        /// <summary>
        /// The remained time string to display to this promo.
        /// Should not contains words "Event Offer" or "Limited Offer"
        /// </summary>
        public string RemainedTimeStr { [M(O.NoInlining)] set { remainedTimeStr = value; } }

        /// <summary>
        /// Stores into this class's own field. No base member is set by this setter.
        /// </summary>
        public bool MouseEnabled { [M(O.NoInlining)] set { mouseEnabled = value; } }
        
        #endregion

        #region --- CONSTRUCTORS ---

        [M(O.NoInlining)]
        public MainPromoButton()
            : base()
        {
        }

        #endregion

        #region --- METHODS (PUBLIC) ---

        /// <summary>
        /// Shows the red dot indicator on this promo button.
        /// </summary>
        [M(O.NoInlining)]
        public void ShowPromo()
        {
        }

        #endregion

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference.
        /// </summary>
        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
