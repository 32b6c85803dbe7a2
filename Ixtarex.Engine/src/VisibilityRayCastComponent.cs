/*
 * Base for components that turn whether cameras can see the object into a smoothed number and pass
 * it to the subclass. Each update adds the world's main camera to a per-camera table the first
 * time it is seen and tests each camera's ray. It then blends that camera's value toward
 * VisibleValue or HiddenValue, using the half-life set by TransitionHalfLife. Before render,
 * outside the editor, each camera's value is handed to UpdateValue. The component's first blend
 * takes the target outright.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    [Component("VisibilityRayCastComponent", true)]
    public abstract partial class VisibilityRayCastComponent : Component
    {
        private float infiniteLength = 1000;
        private float lastValue;

        private float visibleValue = 1;
        private float hiddenValue = 0;
        private float _Epsilon = 0.00001f;

        private bool infiniteRay;
        private int maxFrameId;
        private int currentFrameId;
        /// <summary>
        /// Static, so every instance's update advances the same counter.
        /// </summary>
        private static int nextInstanceId;
        private bool initialized;
        private Time halfLife;

        private VisibilityRayCastImportance importance;
        private Dictionary<CameraComponent, ValueInfo> cameraValues = new Dictionary<CameraComponent, ValueInfo>();

        /// <summary>
        /// Per-camera state: Dirty is set by each update and cleared once the value has been
        /// blended.
        /// </summary>
        class ValueInfo
        {
            public bool Visible;
            public float Value;
            public bool Dirty;
        }

        protected abstract void UpdateValue(float value);

        public VisibilityRayCastComponent()
        {
        }

        public VisibilityRayCastImportance Importance { set { importance = value; } }

        public override void OnEditorUpdate()
        {
            Update(Time.frame / 3);
        }

        public override void OnUpdate()
        {
            Update(Time.frame);
        }

        private void Update(Time delta)
        {
            int frameId = Time.frameId;
            // The frame id and the counter's current value are recorded here; the counter then
            // grows by one for this call.
            if (maxFrameId < frameId || currentFrameId < nextInstanceId)
            {
                maxFrameId = frameId;
                currentFrameId = nextInstanceId;
            }
            nextInstanceId++;

            // The world's main camera is followed from the first update it is seen in.
            CameraComponent camera = World.MainCamera;
            if (camera != null && !cameraValues.ContainsKey(camera))
                cameraValues.Add(camera, new ValueInfo());

            foreach (KeyValuePair<CameraComponent, ValueInfo> camData in cameraValues)
            {
                ValueInfo info = camData.Value;
                info.Dirty = true;
                // The ray from the camera is infiniteLength long, or else reaches the object.
                Vector3 position = GameObject.WorldPosition;
                // With InfiniteRay off, the length passed is the camera-to-object distance itself.
                if (!IsVisible(camData.Key, position, (infiniteRay ? infiniteLength : Vector3.Distance(camData.Key.GameObject.WorldPosition, position))))
                {
                    info.Visible = false;
                }
                else
                {
                    info.Visible = true;
                }
                UpdateValueInfo(info, delta);
            }
        }

        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            if (!Editor.Mode)
            {
                foreach (KeyValuePair<CameraComponent, ValueInfo> camData in cameraValues)
                {
                    ValueInfo info = camData.Value;
                    // Only entries not yet blended since their last update are blended here, with
                    // a third of a frame as the step.
                    if (info.Dirty)
                        UpdateValueInfo(info, Time.frame / 3);
                    UpdateValue(info.Value);
                }
            }
        }

        /// <summary>
        /// Whether a ray of the length from the camera reaches the position; nothing in the scene
        /// stops a ray here.
        /// </summary>
        private static bool IsVisible(CameraComponent camera, Vector3 position, float length)
        {
            return camera.GameObject != null && Vector3.Distance(camera.GameObject.WorldPosition, position) <= length;
        }

        private void UpdateValueInfo(ValueInfo info, Time delta)
        {
            // initialized is one flag for the whole component, not per camera, so only the first
            // camera's first blend jumps straight to its target.
            bool refreshValue = initialized || info.Dirty;
            if (refreshValue)
            {
                float value = info.Visible ? visibleValue : hiddenValue;
                if (initialized)
                {
                    // The value closes 1 - 0.5^(delta / halfLife) of the gap. With delta equal to
                    // the half-life it goes halfway, from 0 to 0.5 toward 1; two half-lives reach
                    // 0.75 in total.
                    float b = delta / halfLife;
                    float a = Math.Abs(value - info.Value);
                    // Gaps at or below Epsilon are left alone, so the value stops just short of
                    // the target rather than creeping forever.
                    if (a > _Epsilon)
                        info.Value += (value - info.Value) * (1 - (float)Math.Pow(0.5, b));
                }
                else
                {
                    info.Value = value;
                    initialized = true;
                }
                info.Dirty = false;
            }
        }

        public float VisibleValue { set { visibleValue = value; } }
        public float HiddenValue { set { hiddenValue = value; } }
        public float Epsilon { set { _Epsilon = value; } }
        public bool InfiniteRay { set { infiniteRay = value; } }
        public Time TransitionHalfLife { set { halfLife = value; } }
    }

    /// <summary>
    /// How much a ray cast matters to the renderer, by its numbering.
    /// </summary>
    public enum VisibilityRayCastImportance
    {
    }
}
