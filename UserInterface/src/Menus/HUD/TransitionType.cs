namespace UserInterface.Menus.HUD
{
    /// <summary>
    /// A kind of HUD transition, as the HUD keeps them in its transition list.
    /// </summary>
    public enum TransitionType
    {
    }
}
