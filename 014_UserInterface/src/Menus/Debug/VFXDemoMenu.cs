using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Components;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.Debug
{
    public partial class VFXDemoMenu : MenuBase, IFastAccess
    {
        String _vfxPath;

        HUDCharacterIntro mc_characterIntro;

        Single _vfxUniformScale;

        Int32 rotation;

        VFXPool vfxPool;

        #region Properties

        public String VFXPath
        {
            set
            {
                this._vfxPath = value;
            }
        }

        public Single VFXUniformScale
        {
            set
            {
                this._vfxUniformScale = value;
            }
        }

        #endregion

        #region Inherited Methods

        protected override void Init()
        {
            base.Init();
        }

        #endregion

        #region Helper Methods

        void StartCharacterIntro()
        {
            if (!this.mc_characterIntro.IsAnimationEmpty)
            {
                this.mc_characterIntro.AddStoryTipEventListener(StoryTipEvent.COMPLETE, TweenCompleteHandler);
            }
        }

        #endregion

        #region Event Handlers

        void VFXDemo_Push(Object sender, MenuEventArgs e)
        {
        }

        void VFXDemo_Pop(Object sender, EventArgs e)
        {
            if (this.mc_vfxContainer.numChildren > 0)
            {
                this.mc_vfxContainer.removeChildren(0, this.mc_vfxContainer.numChildren - 1);
            }
            this.mc_vfxContainer.removeEventListener(TouchEvent.TOUCH_TAP, this.Stage_TouchTap);
        }

        void Stage_TouchTap(Object sender, TouchEventArgs touchEvent)
        {

        }

        void TweenCompleteHandler(Object sender)
        {
            if (sender == this.mc_characterIntro)
            {
                this.mc_characterIntro.ResetIntro();
            }
        }

        void RebuildVFXPool()
        {

        }

        void VFXTweenHandler(ITween t, System.Object p)
        {

        }

        #endregion Event Handlers
    }
}
