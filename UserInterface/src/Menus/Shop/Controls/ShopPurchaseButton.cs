/*
 * A shop purchase button that extends PurchaseButton and also implements IHasRedDot. Callers set a
 * red-dot icon and its visibility, an old cost as a nullable float with a separate display string,
 * and a promo-glow flag, all through write-only properties. They then call RefreshDisplay, as its
 * summary asks, and DrawStrike is public alongside it. Every layout parameter of the constructor
 * except the background has a default, so new ShopPurchaseButton(path) is valid. The constructor
 * chains to the parameterless base constructor.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;
namespace UserInterface.Menus.Shop.Controls
{
    public class ShopPurchaseButton : PurchaseButton, IHasRedDot, IFastAccess
    {
        #region --- MEMBERS ---

        private NewsIcon assetRedDot;

        private bool showRedDot;

        /// <summary>
        /// Nullable, so null is a state of its own, separate from an old cost of 0.
        /// </summary>
        private float? oldCost;

        private string oldCostDisplay;

        private bool showPromoGlow;

        #endregion

        #region --- PROPERTIES ---

        public NewsIcon AssetRedDot { [M(O.NoInlining)] set { assetRedDot = value; } }

        /// <summary>
        /// The property is used to hide / show the Red dot icon assigned in AssetRedDot
        /// </summary>
        public bool ShowRedDot { [M(O.NoInlining)] set { showRedDot = value; } }

        public float? OldCost { [M(O.NoInlining)] set { oldCost = value; } }

        public string OldCostDisplay { [M(O.NoInlining)] set { oldCostDisplay = value; } }

        /// <summary>
        /// Overrides only the setter and forwards the value to the base property, so the handling
        /// stays in PurchaseButton.
        /// </summary>
        public override bool ShowThrobber { [M(O.NoInlining)] set { base.ShowThrobber = value; } }

        public bool ShowPromoGlow { [M(O.NoInlining)] set { showPromoGlow = value; } }
        #endregion

        #region --- CONSTRUCTORS ---

        [M(O.NoInlining)]
        public ShopPurchaseButton(string background, float iconWidth = 90, float iconHeight = 90, float iconX = 0, float iconY = 0,
            float costX = 0, float costY = 0, float distance = 20, float labelX = 0, float labelY = 0, bool isCentered = true,
            float heightboundRatio = 1)
            : base()
        {

        }

        #endregion

        #region --- METHODS (PUBLIC) ---
        /// <summary>
        /// Refreshes the display, call it after setting all necessary properties
        /// </summary>
        [M(O.NoInlining)]
        public override void RefreshDisplay()
        {
        }

        [M(O.NoInlining)]
        public void DrawStrike()
        {
        }
        #endregion

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
