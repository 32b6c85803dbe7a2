namespace UserInterface.Components
{
    /// <summary>
    /// What a tooltip shows: its text.
    /// </summary>
    public class TooltipDetails
    {
        public string Text { get; private set; }

        public TooltipDetails(string text)
        {
            Text = text;
        }
    }
}
