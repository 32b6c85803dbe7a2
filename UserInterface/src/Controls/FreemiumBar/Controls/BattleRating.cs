/*
 * A sprite that wraps a battle-rating text field and hands it out through the read-only Textfield
 * property. It also holds an int amount that starts at 0, a plus-sign flag, a default text colour,
 * a background sprite and a settable VFX manager. The amount, the flag and the colour can be
 * written but not read.
 */
using UserInterface.Components;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Controls.FreemiumBar.Controls
{
    public class BattleRating : Sprite, IFastAccess
    {
        /// <summary>
        /// Starts at 0 explicitly; _showPlus and _defaultTextColor keep their type defaults, false
        /// and 0.
        /// </summary>
        int _battleRatingAmount = 0;
        bool _showPlus;
        uint _defaultTextColor;
        Sprite battleRatingBg;

        #region Exposing Components

        TextBase tf_battleRating;
        /// <summary>
        /// Returns the field itself, not a copy, so a caller that changes its text or style changes
        /// this badge directly.
        /// </summary>
        public TextBase Textfield
        {
            get
            {
                return tf_battleRating;
            }
        }
        #endregion

        #region Fast access variables
        public int BattleRatingAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public bool ShowPlus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Private and write-only, so only this class can set the colour.
        /// </summary>
        private uint DefaultTextColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// The effects manager the badge's effects are made with.
        /// </summary>
        public Ixtarex.Engine.UI.VFX.VFXManager VfxManager { get; set; }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BattleRating() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshText() { }
    }

}
