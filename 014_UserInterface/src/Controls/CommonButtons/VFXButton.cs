namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// SimpleButton that plays the common button VFX; the base of PurchaseButton and of
    /// RedDotVFXButton.
    /// </summary>
    public class VFXButton : SimpleButton
    {
    }
}
