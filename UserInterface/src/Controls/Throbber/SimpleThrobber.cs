/*
 * A PopUp whose Show and Hide call the PopUp base first and then set _shown and Visible to the
 * same value, so the two agree after either call. Animation state is kept in a Tween, a list of
 * BitmapBase parts, a current index and a target alpha, all protected so subclasses such as
 * Throbber can reach them. The speed, Shown and DebugShow properties are write-only.
 */
using System.Runtime.CompilerServices;
using UserInterface.Components;
using Ixtarex.Engine.UI.Animation;
using System.Collections.Generic;
using UserInterface.Managers;

namespace UserInterface.Controls.Throbber
{
    public class SimpleThrobber : PopUp
    {
        protected Tween _tween;
        protected List<BitmapBase> _animatedParts;
        protected int _currentIndex;
        protected float _newAlpha;

        private int _animationSpeedSwitch;
        private int _animationSpeedParts;
        private bool _shown;
        private LogoThrobber mc_logoThrobber;

        public int AnimationSpeedSwitch
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
  
            }
        }

        public int AnimationSpeedParts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
        
            }
        }

        public bool Shown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
          
            }
        }

        public bool DebugShow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
               
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleThrobber()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Show()
        {
            // The base call runs first, so the flags change only after PopUp.Show returns; if it
            // throws, _shown and Visible keep their old values. Throbber.Show reaches this method
            // through its own base.Show.
            base.Show();
            _shown = true;
            Visible = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Hide()
        {
            base.Hide();
            _shown = false;
            Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {
      
        }
  
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearTween()
        {
       
        }
    }
}
