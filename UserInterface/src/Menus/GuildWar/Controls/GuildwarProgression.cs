/*
 * Shows guild war progress: a fill bar and percentage text for HP, a localized threshold line, and
 * a countdown timer whose display format depends on how much time remains.
 */
namespace UserInterface.Menus.GuildWar.Controls
{
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Display;
    using System;
    using UserInterface.Components;
    using UserInterface.Managers;
    using UserInterface.Utilities;

    internal class GuildwarProgression : Sprite
    {
        private float _thresholdHP;
        private float _hp;
        private Sprite mc_bar;
        private Sprite mc_barMask;
        private BitmapBase mc_barFill;
        private TimerText mc_refreshTimer;
        private BitmapBase mc_Progression;
        private TextBase tf_progression;
        private TextBase tf_threshold;

        public float ThresholdHP
        {
            set
            {
                // Acts only on a change. "[TIER_HP]" in the MAP_Threshold string becomes the value
                // plus a percent sign, so 30 gives "30%".
                if (this._thresholdHP != value)
                {
                    this._thresholdHP = value;
                    string str = LocalizationManager.GetString("MAP_Threshold").Replace("[TIER_HP]", string.Concat(value, "%"));
                    this.tf_threshold.Text = str;
                }
            }
        }

        public float HP
        {
            set
            {
                // The value is stored even when it falls outside 0 to 100, but only in-range
                // values redraw. For example, 75 scales the fill to 0.75 and shows "Progression
                // 75%".
                if (this._hp != value)
                {
                    this._hp = value;
                    if (value >= 0f && value <= 100f)
                    {
                        this.mc_barFill.ScaleX = value / 100f;
                        this.tf_progression.Text = string.Concat("Progression ", value, "%");
                    }
                }
            }
        }

        public TimerText RemainingTimeAssets
        {
            get
            {
                return this.mc_refreshTimer;
            }
        }

        public Ixtarex.Engine.Time RemainingTime
        {
            set
            {
                // The timer is stopped and restarted with an interval of 1000 so that the new time
                // and format take effect together.
                this.mc_refreshTimer.StopTimer();
                this.mc_refreshTimer.interval = 1000;
                this.mc_refreshTimer.Timer = value;
                // The first bound the value falls below picks the format: 90000 is not below 60000
                // but is below 3600000, so it uses "mmm:ss".
                if (value < 60000)
                {
                    this.mc_refreshTimer.format = "mm:ss";
                }
                else if (value < 3600000)
                {
                    this.mc_refreshTimer.format = "mmm:ss";
                }
                else if (value < 86400000)
                {
                    this.mc_refreshTimer.format = "hh:mm";
                }
                else if (value < 604800000)
                {
                    this.mc_refreshTimer.format = "dd:hh";
                }
                else if (value >= 604800000)
                {
                    this.mc_refreshTimer.format = "d";
                }
                this.mc_refreshTimer.precision = 0;
                this.mc_refreshTimer.StartTimer();
            }
        }

        public GuildwarProgression()
        {
        }
    }
}
