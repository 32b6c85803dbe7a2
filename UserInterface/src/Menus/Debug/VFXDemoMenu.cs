/*
 * Debug menu that plays a visual effect from a configurable file wherever its container is tapped.
 * Init hooks the menu's Push and Pop events. Each push builds a fresh VFXPool from the current
 * VFXPath and starts listening for taps, and each pop empties the container and stops listening.
 * VFXPath is read when the pool is built and VFXUniformScale at each tap. The menu also holds a
 * character intro that resets itself when its completion event fires.
 */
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

        Sprite mc_vfxContainer;

        /// <summary>
        /// A Single field starts at 0, so instances are scaled to 0 until VFXUniformScale is set.
        /// </summary>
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
            this.Push += this.VFXDemo_Push;
            this.Pop += this.VFXDemo_Pop;
        }

        #endregion

        #region Helper Methods

        void StartCharacterIntro()
        {
            // The completion listener is added only when the intro has an animation.
            if (!this.mc_characterIntro.IsAnimationEmpty)
            {
                this.mc_characterIntro.AddStoryTipEventListener(StoryTipEvent.COMPLETE, TweenCompleteHandler);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The demo plays the effect file set in VFXPath where its container is tapped.
        /// </summary>
        void VFXDemo_Push(Object sender, MenuEventArgs e)
        {
            this.RebuildVFXPool();
            this.mc_vfxContainer.TouchTap += this.Stage_TouchTap;
        }

        void VFXDemo_Pop(Object sender, EventArgs e)
        {
            if (this.mc_vfxContainer.NumChildren > 0)
            {
                // This removes the pool as well, so the next push's rebuild finds it detached.
                this.mc_vfxContainer.RemoveAllChildren();
            }
            this.mc_vfxContainer.TouchTap -= this.Stage_TouchTap;
        }

        /// <summary>
        /// An instance of the effect plays where the container was tapped, at the demo's scale.
        /// </summary>
        void Stage_TouchTap(Object sender, TouchEventArgs touchEvent)
        {
            Ixtarex.Engine.Vector2 at = this.mc_vfxContainer.GlobalToLocal(touchEvent.LocationInStage);
            VFX vfx = this.vfxPool.GetInstance();
            vfx.X = at.X;
            vfx.Y = at.Y;
            // The same value on both axes keeps the effect's proportions.
            vfx.ScaleX = vfx.ScaleY = this._vfxUniformScale;
        }

        void TweenCompleteHandler(Object sender)
        {
            // Only completion of the intro itself triggers a reset.
            if (sender == this.mc_characterIntro)
            {
                this.mc_characterIntro.ResetIntro();
            }
        }

        /// <summary>
        /// A pool of the effect file set in VFXPath replaces the container's former one.
        /// </summary>
        void RebuildVFXPool()
        {
            // The parent check skips removal when Pop has already emptied the container.
            if (this.vfxPool != null && this.vfxPool.Parent == this.mc_vfxContainer)
            {
                this.mc_vfxContainer.RemoveChild(this.vfxPool);
            }
            this.vfxPool = new VFXPool(this._vfxPath);
            this.mc_vfxContainer.AddChild(this.vfxPool);
        }

        void VFXTweenHandler(ITween t, System.Object p)
        {

        }

        #endregion Event Handlers
    }
}
