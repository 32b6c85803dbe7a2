/*
 * Shows a text on the object's HudComponent. The Text, FontSize and Glow setters store a changed
 * value and flag a refresh. UpdateDebugText runs each frame and copies text and font size to the
 * hud; only when flagged or forced does it redraw, or clear the text if the object is inactive.
 * TextColor and Offset go straight to the hud, so values set before OnStart finds the hud are
 * dropped. Activation forces a redraw; deactivation and stop clear the hud text.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Scriptable]
    [Component(categoryAndName: "Util/Debug Text")]
    class DebugTextComponent : Component
    {
        private string text;
        [Scriptable]
        public string Text
        {
            set
            {
                // Equal values leave the flag alone, so assigning the same text every frame does
                // not redraw.
                if (text != value)
                {
                    text = value;
                    needHudUpdate = true;
                }
            }
        }

        [Scriptable]
        public Color TextColor
        {
            set
            {
                if (hud != null)
                {
                    hud.Color = value;
                    hud.HudText.SetColor(value);
                }
            }
        }

        private int fontSize;
        [Scriptable]
        public int FontSize
        {
            set
            {
                if (fontSize != value)
                {
                    fontSize = value;
                    needHudUpdate = true;
                }
            }
        }

        [Scriptable]
        public Vector3 Offset
        {
            set
            {
                if (hud != null)
                {
                    hud.Offset = value;
                }
            }
        }

        private bool glow;
        [Scriptable]
        public bool Glow
        {
            set
            {
                if (glow != value)
                {
                    glow = value;
                    needHudUpdate = true;
                }
            }
        }

        private HudComponent hud;
        private bool needHudUpdate = false;
        private string id;

        public override void OnStart()
        {
            hud = GameObject.GetComponent<HudComponent>();
            UpdateDebugText();
            // PostInitialize runs after the first UpdateDebugText has copied text and font size to
            // the hud.
            hud.PostInitialize();
        }

        public override void OnUpdate()
        {
            UpdateDebugText();
        }

        public override void OnStop()
        {
            RemoveDebugText();
        }

        public override void OnActivate()
        {
            UpdateDebugText(true);
        }

        public override void OnDeactivate()
        {
            RemoveDebugText();
        }

        public void UpdateDebugText(bool forceUpdate = false)
        {
            // Before OnStart has found the hud, updates are skipped, though setters may already
            // have raised needHudUpdate for the first call.
            if (hud == null)
                return;

            hud.Text = text;
            hud.FontSize = fontSize;

            if (needHudUpdate || forceUpdate)
            {
                needHudUpdate = false;

                if (GameObject.Active)
                    hud.UpdateText();
                else
                    hud.ClearHudText();

            }
        }

        public void RemoveDebugText()
        {
            if (hud != null)
                hud.ClearHudText();
        }
    }
}
