/*
 * A Sprite that shows one player account. It has text fields for the item name, player name, level
 * and time played, a level progress bar, a battle rating control, and two currency items of the
 * internal type, one for soft and one for hard currency. It also keeps a profile flag, the level,
 * and a flag for showing the level percentage. All of its properties are write-only. Its only
 * constructor requires the profile flag, so no instance can be created without choosing it.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Controls.FreemiumBar.Controls;

namespace UserInterface.Menus.Setting.Controls
{
    public class AccountConflictItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Set through the constructor argument or the IsSnsProfile property; both take the same
        /// bool.
        /// </summary>
        private bool _isSnsProfile;
        private int _playerLevel;
        /// <summary>
        /// Kept as a field next to PlayerLevelPercent, so the percent display has its own on/off
        /// state apart from the level number.
        /// </summary>
        private bool _showLevelPercent;
        private UserInterface.Components.TextBase tf_itemName;
        private UserInterface.Components.TextBase tf_playerName;
        private UserInterface.Components.TextBase tf_playerLevel;
        private UserInterface.Components.TextBase tf_played;
        private UserInterface.Components.ProgressBar cmp_playerLevel;
        /// <summary>
        /// The soft and hard amounts each get their own currency item, so the two values live in
        /// separate child sprites.
        /// </summary>
        private AccountConflictCurrencyItem mc_softCurrency;
        private AccountConflictCurrencyItem mc_hardCurrency;
        private UserInterface.Controls.FreemiumBar.Controls.BattleRating mc_battleRating;
        /// <summary>
        /// Static and shared by every AccountConflictItem; null until assigned.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        public bool IsSnsProfile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public string Avatar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public string PlayerName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public int PlayerLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        /// <summary>
        /// Unlike the int properties, this takes a float, so fractional progress values reach the
        /// item unrounded.
        /// </summary>
        public float PlayerLevelPercent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public bool ShowLevelPercent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        /// <summary>
        /// Write-only like every property here; to read these values back you must use the fields
        /// or the child controls.
        /// </summary>
        public int Hard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public int Soft
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public int BattleRating
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public int DaysOfPlayed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        /// <summary>
        /// The only constructor, so every caller must pass the profile flag; `new
        /// AccountConflictItem()` will not compile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccountConflictItem(bool isSnsProfile)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshPercentDisplay()
        {
        }
        /// <summary>
        /// Explicit interface implementation, callable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
