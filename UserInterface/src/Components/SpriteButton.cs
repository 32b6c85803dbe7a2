using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Components
{
    /// <summary>
    /// A sprite that is a button: a touch ending on it is a click while it answers touches (a
    /// response radius above 0; at 0 it takes none).
    /// </summary>
    public class SpriteButton : Sprite
    {
        /// <summary>
        /// The accessor removes before adding, as the lists' events do, so a handler is never
        /// registered twice.
        /// </summary>
        private TouchEventHandler clickHandler;
        public event TouchEventHandler ClickHandler { add { clickHandler -= value; clickHandler += value; } remove { clickHandler -= value; } }

        public float TouchResponseRadius { get; set; }

        public SpriteButton()
        {
            TouchEnd += (sender, touchEvent) =>
            {
                if (TouchResponseRadius > 0)
                    clickHandler?.Invoke(this, touchEvent);
            };
        }
    }
}
