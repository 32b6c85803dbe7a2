namespace UserInterface.Components
{
    /// <summary>
    /// The touch-hold state of a control: while IsHoldActive is off, a hold on it does nothing.
    /// </summary>
    public class HoldableComponent
    {
        public bool IsHoldActive { get; set; }
    }
}
