/*
 * A sprite made of a background bitmap, a circle bitmap inside its own holder sprite, and a logo
 * bitmap, with a single Tween field. It has a public StartAnimation and ClearTween and a private
 * SpinAgain that takes an object parameter. SimpleThrobber holds one of these as mc_logoThrobber.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.Throbber
{
    public class LogoThrobber : Sprite
    {
        private BitmapBase _background;
        private BitmapBase _circle;
        private Sprite _circleHolder;
        private BitmapBase _logo;
        private Tween _tween;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogoThrobber()
        {
 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartAnimation()
        {
       
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SpinAgain(object param)
        {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearTween()
        {
            
        }
    }
}
