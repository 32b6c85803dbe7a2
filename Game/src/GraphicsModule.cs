using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// The game's render targets by name: permanent ones, and conditional ones (drawn into, known
    /// by a number too) that a component renders into. Made over the engine's RenderTarget and
    /// drawn through its GraphicsDevice.
    /// </summary>
    public class GraphicsModule
    {
        public static GraphicsModule Instance { get; } = new GraphicsModule();

        private readonly Dictionary<string, RenderTarget> targets = new Dictionary<string, RenderTarget>();
        private readonly Dictionary<int, string> conditionalTargets = new Dictionary<int, string>();

        /// <summary>
        /// The target of that name at that size: made when missing, remade at a new size.
        /// </summary>
        private RenderTarget UpdateTarget(int width, int height, bool depth, string name)
        {
            RenderTarget target;
            if (!targets.TryGetValue(name, out target))
            {
                target = new RenderTarget(width, height, PixelFormat.Default, name);
                target.HasDepth = depth;
                targets[name] = target;
            }
            else
            {
                target.UpdateDimensions(width, height);
            }
            return target;
        }

        /// <summary>
        /// Draws into the conditional target of that name (made at that size when missing).
        /// </summary>
        public void RenderToConditionalTexture(int width, int height, Action render, bool depth, string name)
        {
            RenderTarget target = UpdateTarget(width, height, depth, name);
            GraphicsDevice.Instance.PushRenderTarget(target);
            render();
            GraphicsDevice.Instance.PopRenderTarget();
        }

        /// <summary>
        /// While enabled, the permanent target of that name exists at that size; disabled, it is
        /// released.
        /// </summary>
        public void UpdatePermanentTarget(int width, int height, bool enabled, string name)
        {
            if (enabled)
                UpdateTarget(width, height, false, name);
            else
                RenderTargetRelease(name);
        }

        /// <summary>
        /// As UpdatePermanentTarget, for the conditional target of that number.
        /// </summary>
        public void UpdateConditionalTarget(int id, int width, int height, bool enabled, string name)
        {
            conditionalTargets[id] = name;
            UpdatePermanentTarget(width, height, enabled, name);
        }

        /// <summary>
        /// Disabled, the conditional target of that number is released.
        /// </summary>
        public void UpdateConditionalTarget(int id, bool enabled)
        {
            string name;
            if (!enabled && conditionalTargets.TryGetValue(id, out name))
                RenderTargetRelease(name);
        }

        /// <summary>
        /// Releases every conditional target.
        /// </summary>
        public void ClearAllFrameBuffers()
        {
            foreach (string name in conditionalTargets.Values)
                RenderTargetRelease(name);
            conditionalTargets.Clear();
        }

        /// <summary>
        /// Releases the target of that name.
        /// </summary>
        public void RenderTargetRelease(string name)
        {
            RenderTarget target;
            if (targets.TryGetValue(name, out target))
            {
                target.Dispose();
                targets.Remove(name);
            }
        }
    }
}
