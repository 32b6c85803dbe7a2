namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// A button whose movie carries an effect (ready, claim, upgrade, purchase buttons).
    /// </summary>
    public class VFXButton : SimpleButton
    {
    }
}
