namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// The display the menus are shown in, with an area over them that takes the touches while a
    /// menu plays its focus animation (capture_area). The one made last is the main one.
    /// </summary>
    public class MainDisplay : Sprite
    {
        private static MainDisplay instance;

        /// <summary>
        /// Covers the stage over the menus while it captures; made the first time it captures.
        /// </summary>
        private Sprite captureArea;

        public MainDisplay()
        {
            instance = this;
        }

        /// <summary>
        /// The main display (one is made when none was).
        /// </summary>
        public static MainDisplay GetInstance()
        {
            return instance ?? new MainDisplay();
        }

        /// <summary>
        /// Puts child on top of what the display shows, under the capture area: a child already
        /// shown in it, at any depth, comes to the top with the branch that holds it.
        /// </summary>
        public void addChildTop(DisplayObject child)
        {
            DisplayObject branch = child;
            while (branch != null && branch.Parent != this)
            {
                branch = branch.Parent;
            }
            if (branch == null)
            {
                AddChild(child);
                branch = child;
            }
            SetChildIndex(branch, NumChildren - 1);
            if (captureArea != null)
            {
                SetChildIndex(captureArea, NumChildren - 1);
            }
        }

        /// <summary>
        /// While true, the touches on the stage go to the capture area over the menus, and to none
        /// of them.
        /// </summary>
        public bool capture_area
        {
            get { return captureArea != null && captureArea.Visible; }
            set
            {
                if (captureArea == null)
                {
                    if (!value)
                    {
                        return;
                    }
                    captureArea = new Sprite();
                    captureArea.MouseEnabled = true;
                    AddChild(captureArea);
                }
                if (Stage != null)
                {
                    captureArea.Width = Stage.StageWidth;
                    captureArea.Height = Stage.StageHeight;
                }
                captureArea.Visible = value;
                SetChildIndex(captureArea, NumChildren - 1);
            }
        }
    }
}
