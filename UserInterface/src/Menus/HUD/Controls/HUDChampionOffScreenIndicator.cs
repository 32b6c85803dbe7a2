/*
 * A sprite that marks a champion who is off screen. Its Data setter copies the marker's type and
 * health description into fields and shows or hides the whole indicator to match the marker.
 * Private steps work on its frame, arrow, pulse, portrait and health-bar parts: RefreshDisplay,
 * LoadPortrait, KillTweens and a tween completion handler. Three tween handles are kept as fields.
 * Public static floats for the in-danger animation are shared by every instance, so one change
 * reaches all indicators at once.
 */
using System.Runtime.CompilerServices;
using Game;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDChampionOffScreenIndicator : Ixtarex.Engine.UI.Flash.Display.Sprite, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Set from Data even when the marker is hidden, so a hidden indicator still keeps the last
        /// type and health it was given.
        /// </summary>
        private OffscreenMarkerType _currentType;
        private OffscreenMarkerHealthDescription _currentHealthDescription;
        private float _offset;
        private TweenLite tween_pulse;
        private TweenLite tween_shakeX;
        private TweenLite tween_shakeY;
        /// <summary>
        /// Static and public, so any code may change these values and every indicator sees the same
        /// ones.
        /// </summary>
        public static float InDangerAnimationRepeat;
        public static float InDangerAnimationDistanceX;
        public static float InDangerAnimationDistanceY;
        public static float InDangerAnimationTimeIntervalX;
        public static float InDangerAnimationTimeIntervalY;
        private Sprite mc_holder;
        private BitmapBase mc_frame;
        private BitmapBase mc_arrow;
        private BitmapBase mc_pulse;
        private Sprite mc_portrait;
        private BitmapBase mc_healthBar;
        private BitmapBase mc_healthFill;

        /// <summary>
        /// Write-only, so callers push a marker in but cannot read it back. The setter stores the
        /// fields and toggles visibility but does not itself call RefreshDisplay.
        /// </summary>
        public OffScreenMarkersComponent.OffscreenMarker Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The indicator shows while its marker does, of the marker's kind and health.
                _currentType = value.Type;
                _currentHealthDescription = value.HealthDescription;
                Visible = value.Visible;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HUDChampionOffScreenIndicator()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshDisplay()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void KillTweens()
        {
        }

        /// <summary>
        /// Declared async void, so no caller can await it or catch its exceptions through a
        /// returned task.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void LoadPortrait()
        {
        }

        /// <summary>
        /// Runs once, before the type is first used, and so ahead of any read of the static
        /// animation values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static HUDChampionOffScreenIndicator()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TweenCompleteHandler(ITween tween, object param)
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
