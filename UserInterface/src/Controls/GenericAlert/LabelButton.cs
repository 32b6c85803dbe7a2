namespace UserInterface.Controls.GenericAlert
{
    /// <summary>
    /// A button of an alert: its label and the handler its tap answers with (none: the alert only closes).
    /// </summary>
    public class LabelButton
    {
        public string Label { get; }
        public PopUpAnswerHandler Handler { get; }

        public LabelButton(string label, PopUpAnswerHandler handler = null)
        {
            Label = label;
            Handler = handler;
        }
    }
}
