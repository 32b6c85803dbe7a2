using System;
using Ixtarex.Engine;

namespace Game
{
    public partial class HudComponent
    {
        /// <summary>
        /// The debug text the HUD shows for its object (DebugTextComponent): its text, size, colour
        /// and offset from the object. The UI draws it when told through the static events.
        /// </summary>
        public string Text { get; set; }
        public int FontSize { get; set; }
        public Color Color { get; set; }
        public Vector3 Offset { get; set; }

        /// <summary>
        /// Raised when the HUD's debug text is to be drawn as it now is, and when it is to be cleared.
        /// </summary>
        public static event Action<HudComponent> DebugTextUpdated;
        public static event Action<HudComponent> DebugTextCleared;

        /// <summary>
        /// The debug text's element: setting its colour sets the HUD's.
        /// </summary>
        public class HudTextElement
        {
            private readonly HudComponent hud;

            public HudTextElement(HudComponent hud)
            {
                this.hud = hud;
            }

            public void SetColor(Color color)
            {
                hud.Color = color;
            }
        }

        private HudTextElement hudText;

        public HudTextElement HudText
        {
            get { return hudText ?? (hudText = new HudTextElement(this)); }
        }

        /// <summary>
        /// The HUD starts showing its debug text (with the text and size given before).
        /// </summary>
        public void PostInitialize()
        {
            UpdateText();
        }

        public void UpdateText()
        {
            DebugTextUpdated?.Invoke(this);
        }

        public void ClearHudText()
        {
            DebugTextCleared?.Invoke(this);
        }
    }
}
