/*
 * Displays a stat's name, value and powered-up value in three text fields. Each setter stores its
 * value and writes its field at once, and ShowPoweredUpStat shows or hides the powered-up value
 * together with its arrow.
 */
namespace UserInterface.Menus.PowerUp.Controls
{
    using Game;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Components;

    public class PowerUpResultStatItem : Sprite
    {
        private string _statName;
        private float _statValue;
        private float _statPoweredUp;

        private TextBase tf_statName;
        private TextBase tf_statValue;
        private TextBase tf_statPoweredUp;
        private BitmapBase mc_arrow;

        [Observers.Setter]
        public string StatName
        {
            set
            {
                _statName = value;
                tf_statName.Text = value;
            }
        }

        [Observers.Setter]
        public float StatValue
        {
            set
            {
                _statValue = value;
                // The format ##0.## prints at most two decimals and drops trailing zeros: 12.5
                // gives "12.5", 3.456 gives "3.46", 7 gives "7".
                tf_statValue.Text = string.Format("{0:##0.##}", value);
            }
        }

        [Observers.Setter]
        public float StatPoweredUp
        {
            set
            {
                _statPoweredUp = value;
                tf_statPoweredUp.Text = string.Format("{0:##0.##}", value);
            }
        }

        public bool ShowPoweredUpStat
        {
            set
            {
                // Text and arrow are toggled together, so one never shows without the other.
                tf_statPoweredUp.Visible = value;
                mc_arrow.Visible = value;
            }
        }

        public PowerUpResultStatItem() : base()
        {

        }
    }
}
