using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;

namespace UserInterface.Components
{
    /// <summary>
    /// Shows a tooltip's details on the UI root's stage.
    /// </summary>
    public class TooltipComponent
    {
        public static TooltipComponent Instance { get; } = new TooltipComponent();

        /// <summary>
        /// A simple tooltip with the details' text, on the stage until its delay ends.
        /// </summary>
        public void Show(TooltipDetails details)
        {
            SimpleTooltip tooltip = new SimpleTooltip(autoDispose: true);
            tooltip.Text = details.Text;
            tooltip.Show();
            RootManager.Instance.Stage.AddChild(tooltip);
        }
    }
}
