namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// Push parameters of the cascading and multiple offer pop-ups; no caller names a member yet.
    /// </summary>
    public class ShopCascadingOfferPopUpParam
    {
    }
}
