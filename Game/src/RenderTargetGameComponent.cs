/*
 * Renders and binds a shared velocity map on each update and in the editor, and gives up its
 * render targets when destroyed or deactivated. Its settings arrive only through setters. Each
 * call to Render reads the width, height, post-process flag, filter and material list as they
 * stand at that moment. The object to render is only stored.
 */
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// On every post-update and editor update, it optionally draws into "Velocity map Accum"
    /// (the screen blur it drew has no counterpart here), then binds "velocitymap_rt" to each
    /// material's "rtSampler".
    /// </summary>
    class RenderTargetGameComponent : Component
    {
        int width = 0;
        int height = 0;

        bool postProcessEnabled = false;

        /// <summary>
        /// Used by every binding until UpdateTarget switches it to plain linear filtering.
        /// </summary>
        TextureFilter filter = TextureFilter.LinearMipLinear;

        GameObject toRender = null;
        /// <summary>
        /// While this is null, no material gets bound.
        /// </summary>
        List<MaterialComponent> diffuseSamplers = null;

        public int Width
        {
            set { width = value; }
        }

        public int Height
        {
            set { height = value; }
        }

        public bool PostProcessEnabled
        {
            set { postProcessEnabled = value; }
        }

        public TextureFilter Filter
        {
            set { filter = value; }
        }

        public GameObject ToRender
        {
            set { toRender = value; }
        }

        public List<MaterialComponent> DiffuseSamplers
        {
            set { diffuseSamplers = value; }
        }

        public override void OnPostUpdate()
        {
            Render();
        }

        public override void OnEditorUpdate()
        {
            Render();
        }
        
        void Render()
        {
            if (postProcessEnabled)
                GraphicsModule.Instance.RenderToConditionalTexture(width, height, () => { }, false, "Velocity map Accum");

            if (diffuseSamplers != null)
            {
                foreach(var materialComponent in diffuseSamplers)
                {
                    materialComponent.SetParam("rtSampler", "velocitymap_rt", filter);
                }
            }
        }

        void UpdateTarget()
        {
            filter = TextureFilter.Linear;
          
            // Rebuilds both named targets at the set size, passing the post-process flag through.
            GraphicsModule.Instance.UpdatePermanentTarget(width, height, postProcessEnabled, "Shared: Target");
            GraphicsModule.Instance.UpdateConditionalTarget(98, width, height, postProcessEnabled, "Velocity map Accum");
        }

        protected override void OnDestroy()
        {
            GraphicsModule.Instance.ClearAllFrameBuffers();
            GraphicsModule.Instance.RenderTargetRelease("Shared: Target");
            GraphicsModule.Instance.RenderTargetRelease("Velocity map Accum");
        }

        public override void OnDeactivate()
        {
            // Releases the shared target both before and after clearing the frame buffers, then
            // releases the velocity map target.
            GraphicsModule.Instance.RenderTargetRelease("Shared: Target");
            GraphicsModule.Instance.ClearAllFrameBuffers();
            GraphicsModule.Instance.UpdateConditionalTarget(32, false);
            GraphicsModule.Instance.RenderTargetRelease("Shared: Target");
            GraphicsModule.Instance.RenderTargetRelease("Velocity map Accum");
        }
    }
}
