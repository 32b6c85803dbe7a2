/*
 * A small row that pairs a currency icon with a line of description text, both set through two
 * write-only string properties.
 */
namespace UserInterface.Menus.ActionResult.Controls
{
    using Components;
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Controls.CommonMisc;

    internal class MobaRewardDescriptionItem : Sprite
    {
        private CurrencyIcon mc_currencyIcon;
        private TextBase tf_desc;

        public string CurrencyIcon
        {
            set
            {
            }
        }

        public string Description
        {
            set
            {
            }
        }
    }
}
