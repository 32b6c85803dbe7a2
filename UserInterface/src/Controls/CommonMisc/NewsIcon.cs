using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// The red dot that marks something new (a symbol of the movies).
    /// </summary>
    public class NewsIcon : MovieClip
    {
        /// <summary>
        /// Whether what the icon marks has been opened: the dot shows only while it has not.
        /// </summary>
        public bool IsOpened
        {
            set { Visible = !value; }
        }

        /// <summary>
        /// The badge type the icon stands as (kept until UpdateToNewBadgeType shows another).
        /// </summary>
        public BadgeMode Mode { get; set; }

        /// <summary>
        /// The icon takes that type and shows its frame.
        /// </summary>
        public void UpdateToNewBadgeType(BadgeMode mode)
        {
            Mode = mode;
            GotoAndStop(mode.ToString());
        }
    }
}
