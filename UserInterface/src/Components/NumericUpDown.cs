namespace UserInterface.Components
{
    /// <summary>
    /// A number with up and down buttons (the debug menus' value pickers): its value, set through
    /// SetValue, which tells its listeners the new and the former value when asked to.
    /// </summary>
    public class NumericUpDown : ControlBase
    {
        public delegate void ChangeHandler(float newValue, float prevValue);

        public event ChangeHandler Change;

        public float Value { get; private set; }

        public void SetValue(float value, bool notify)
        {
            float prevValue = Value;
            Value = value;
            if (notify)
                Change?.Invoke(value, prevValue);
        }
    }
}
