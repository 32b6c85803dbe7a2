/*
 * A sprite that keeps a float multiplier, a player-stat type and a text field, tf_amount, and
 * offers a public RefreshDisplay method. Multiplier and BoosterType can be written but not read,
 * because each declares a setter and no getter.
 */
using System;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using UserInterface.Utilities;
using Game;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Controls.CommonMisc
{
    public class BoosterIcon : Sprite, IFastAccess
    {
        private float _multiplier;
        private PlayerStats.Type _boosterType;

        public float Multiplier
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public PlayerStats.Type BoosterType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        TextBase tf_amount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoosterIcon() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshDisplay() { }
    }
}
