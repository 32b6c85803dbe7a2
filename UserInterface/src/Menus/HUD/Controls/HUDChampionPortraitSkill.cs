/*
 * A sprite for one skill slot that keeps a default icon path, a current icon path, a cooldown
 * ratio and an in-cooldown flag. It has a circular bar as its cooldown display and a private Load
 * that takes a path string.
 */
using System.Runtime.CompilerServices;
using Game;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDChampionPortraitSkill : Ixtarex.Engine.UI.Flash.Display.Sprite, Ixtarex.Aspects.IFastAccess
    {
        private string _defaultSkillIcon;
        private string _skillIcon;
        /// <summary>
        /// The ratio and the flag are separate fields, so either can be set without the other.
        /// </summary>
        private float _cooldownRemainingRatio;
        private bool _isInCooldown;
        private Ixtarex.Engine.UI.Controls.Drawing.CircularBar mc_cooldown;

        public string DefaultSkillIcon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public string SkillIcon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public float CooldownRemainingRatio
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public bool IsInCooldown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Load(string value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HUDChampionPortraitSkill()
        {
        }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
