using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Components
{
    /// <summary>
    /// A sprite that is a button: a touch ending on it is a click while it answers touches (a
    /// response radius above 0; at 0 it takes none).
    /// </summary>
    public class SpriteButton : Sprite
    {
        public event TouchEventHandler ClickHandler;

        public float TouchResponseRadius { get; set; }

        public SpriteButton()
        {
            TouchEnd += (sender, touchEvent) =>
            {
                if (TouchResponseRadius > 0)
                    ClickHandler?.Invoke(this, touchEvent);
            };
        }
    }
}
