/*
 * A container that shows a combo readout from three values: the combo count, a percent and a
 * damage bonus. It draws them through a label, a bitmap-text value inside a value holder, a bonus
 * text and a background canvas. Show and Hide override the ContainerBase versions, and like the
 * three setters they carry FastAccess names prefixed with HUDComboText.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDComboText : ContainerBase
    {
        private float _percent = 0f;
        private int _comboCount = 0;
        private float _damageBonus = 0;

        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_bgCanvas = null;
        private TextBase tf_label = null;
        private BitmapText tf_value = null;
        private TextBase tf_bonus = null;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_valueHolder = null;

        [FastAccess(Name = "HUDComboText.ComboCount")]
        public int ComboCount { set { } }

        [FastAccess(Name = "HUDComboText.Percent")]
        public float Percent { set { } }

        [FastAccess(Name = "HUDComboText.DamageBonus")]
        public float DamageBonus { set { } }

        public HUDComboText()
        {
        }

        [FastAccess(Name = "HUDComboText.Show")]
        public override void Show()
        {
        }

        [FastAccess(Name = "HUDComboText.Hide")]
        public override void Hide()
        {
        }
    }
}
