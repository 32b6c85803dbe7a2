/*
 * Displays one stat row of a power-up: name, current value and, when it rises, an arrow and the
 * powered-up value, laid out side by side. SetData fills the values from a PowerUpStat and a
 * ChampionVO, and IsPreview then decides whether the increase shows. The setters that change text
 * or the increase flag call RefreshDisplay. RefreshDisplay recomputes visibility and X positions
 * from the current text widths, so the last call wins.
 */
namespace UserInterface.Menus.PowerUp.Controls
{
    using System;
    using Game;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Components;
    using UserInterface.Managers;
    using UserInterface.Bridges.PlayerProfile.VO;

    public class PowerUpStatItem : Sprite
    {
        /// <summary>
        /// Horizontal offset of the group; RefreshDisplay positions around half of it.
        /// </summary>
        private float _padding= 30;
        /// <summary>
        /// Gap placed on each side of the arrow.
        /// </summary>
        private float _arrowPadding = 20;

        private string _statName;
        private float _statValue;
        private float _statPoweredUp;
        private bool _hasIncreased;
        private Game.Stats.Type _statType;

        private TextBase tf_statName;
        private TextBase tf_statValue;
        private TextBase tf_statPoweredUp;
        private BitmapBase mc_arrow;
        private Sprite mc_background;

        public Sprite BackgroundAsset
        {
            get
            {
                return mc_background;
            }
            private set
            {
                mc_background = value;
            }
        }

        public TextBase StatNameAsset
        {
            get
            {
                return tf_statName;
            }
            private set
            {
                tf_statName = value;
            }
        }

        public TextBase StatValueAsset
        {
            get
            {
                return tf_statValue;
            }
            private set
            {
                tf_statValue = value;
            }
        }

        public TextBase StatPoweredUpAsset
        {
            get
            {
                return tf_statPoweredUp;
            }
            private set
            {
                tf_statPoweredUp = value;
            }
        }

        public Sprite ArrowAsset
        {
            get
            {
                return mc_arrow;
            }
            // The setter casts to BitmapBase, so only a BitmapBase can be stored as the arrow.
            private set
            {
                mc_arrow = (BitmapBase)value;
            }
        }

        [Observers.Setter]
        public string StatName
        {
            set
            {
                _statName = value;
                tf_statName.Text = value;
                RefreshDisplay();
            }
        }

        [Observers.Setter]
        public float StatValue
        {
            set
            {
                _statValue = value;
                // Formats with ##0.## (up to two decimals) and goes through StatValueStr, which
                // triggers the re-layout.
                StatValueStr = string.Format("{0:##0.##}", value);
            }
        }

        [Observers.Setter]
        public float StatPoweredUp
        {
            set
            {
                _statPoweredUp = value;
                StatPoweredUpStr = string.Format("{0:##0.##}", value);
                RefreshDisplay();
            }
        }

        public string StatValueStr
        {
            set
            {
                tf_statValue.Text = value;
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Makes value and arrow visible, but RefreshDisplay hides them again unless _hasIncreased
        /// is set.
        /// </summary>
        public string StatPoweredUpStr
        {
            set
            {
                tf_statPoweredUp.Visible = true;
                mc_arrow.Visible = true;
                tf_statPoweredUp.Text = value;
                RefreshDisplay();
            }
        }

        [Observers.Setter]
        public bool HasIncreased
        {
            set
            {
                _hasIncreased = value;
                RefreshDisplay();
            }
        }

        public Game.Stats.Type StatType
        {
            set
            {
                _statType = value;
            }
        }

        public PowerUpStatItem() : base()
        {

        }

        /// <summary>
        /// Shows the row's stat: its name, the champion's value (its stats before combat), and its
        /// powered-up value: the one the stat reports, else the row's champion's.
        /// </summary>
        public void SetData(PowerUpStat stat, ChampionVO champion)
        {
            Game.Stats.Type type = stat.Stat.type;
            StatType = type;
            StatName = LocalizationManager.GetString(type.ToString());
            // The current value comes from the champion argument.
            StatValue = ValueOf(champion, type);
            // eported_Value is nullable. When it is null, the value is taken from stat.Champion's
            // pre-combat stats, not from the champion argument.
            StatPoweredUp = stat.Stat.eported_Value ?? ValueOf(stat.Champion, type);
        }

        /// <summary>
        /// Whether the row previews the power-up: its arrow and powered-up value show where the
        /// value rises.
        /// </summary>
        public bool IsPreview
        {
            // Example: value 40 and powered 45 shows the increase, 45 and 45 hides it, and false
            // hides it either way. Run it after SetData, since it compares the stored values.
            set { HasIncreased = value && _statPoweredUp > _statValue; }
        }

        /// <summary>
        /// The champion's value of that stat before combat; 0 for none (or the power row).
        /// </summary>
        private static float ValueOf(ChampionVO champion, Game.Stats.Type type)
        {
            // Indexes PreCombatStats by the type; champion null, PreCombatStats null or the POWER
            // type all return 0.
            return champion?.PreCombatStats == null || type == PowerUpStat.POWER ? 0f : champion.PreCombatStats[type];
        }

        /// <summary>
        /// Sizes the background from the arguments and lays out at once; mc_background must be
        /// non-null here or the first line throws.
        /// </summary>
        public PowerUpStatItem(float bgWidth, float bgHeight)
            : base()
        {
            mc_background.Width = bgWidth;
            mc_background.Height = bgHeight;
            RefreshDisplay();
        }

        /// <summary>
        /// Centres the group around half of _padding. Example: value 40 wide, arrow 30, upgraded
        /// value 50 gives totalWidth = 40 + 2*20 + 30 + 50 = 160, so the value starts at 15 - 80 =
        /// -65. With no increase, a value 40 wide starts at 15 - 20 = -5.
        /// </summary>
        private void RefreshDisplay()
        {
            // Visibility is rewritten from _hasIncreased on each call, overriding anything a
            // setter showed.
            tf_statPoweredUp.Visible = _hasIncreased;
            mc_arrow.Visible = _hasIncreased;
            float arrowX, poweredUpX, totalWidth;
            if (tf_statPoweredUp.Visible)
            {
                arrowX = tf_statValue.X + tf_statValue.Width + _arrowPadding;
                poweredUpX = arrowX + mc_arrow.Width + _arrowPadding;

                totalWidth = tf_statValue.Width + 2 * _arrowPadding + mc_arrow.Width + tf_statPoweredUp.Width;
                tf_statValue.X = 0.5f * _padding - 0.5f * totalWidth;

                mc_arrow.X = arrowX;
                tf_statPoweredUp.X = poweredUpX;
            }
            else
                tf_statValue.X = 0.5f * _padding - 0.5f * tf_statValue.Width;
        }
    }
}
