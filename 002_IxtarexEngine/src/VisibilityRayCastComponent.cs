using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    [Component("VisibilityRayCastComponent", true)]
    public abstract partial class VisibilityRayCastComponent : Component
    {
        /// <summary>
        /// Ray length used when InfiniteRay is set.
        /// </summary>
        private float infiniteLength = 1000;
        private float lastValue;

        private float visibleValue = 1;
        private float hiddenValue = 0;
        private float _Epsilon = 0.00001f;

        private bool infiniteRay;
        private int maxFrameId;
        private int currentFrameId;
        private static int nextInstanceId;

        private VisibilityRayCastImportance importance;
        private Dictionary<CameraComponent, ValueInfo> cameraValues = new Dictionary<CameraComponent, ValueInfo>();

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
            if (maxFrameId < frameId || currentFrameId < nextInstanceId)
            {
                maxFrameId = frameId;
                currentFrameId = nextInstanceId;
            }
            nextInstanceId++;

            foreach (KeyValuePair<CameraComponent, ValueInfo> camData in cameraValues)
            {
                ValueInfo info = camData.Value;
                info.Dirty = true;
                // The ray length is infiniteLength, or else the sum of the velocity and
                // acceleration lengths. A null result from IsVisible means hidden.
                if (camData.Key.IsVisible(position, (infiniteRay ? infiniteLength : eulerVelocity.len + sphericalVelocity.len + accel.len), importance) == null)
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
            // Values are pushed to UpdateValue only outside the editor.
            if (!Editor.Mode)
            {
                foreach (KeyValuePair<CameraComponent, ValueInfo> camData in cameraValues)
                {
                    ValueInfo info = camData.Value;
                    if (info.Dirty)
                        UpdateValueInfo(info, Time.frame / 3);
                    UpdateValue(info.Value);
                }
            }
        }

        private void UpdateValueInfo(ValueInfo info, Time delta)
        {
            bool refreshValue = initialized || info.Dirty != info.Visible;
            if (refreshValue)
            {
                float value = info.Visible ? visibleValue : hiddenValue;
                if (initialized)
                {
                    // Moves toward the target by 1 - 0.5^(delta/halfLife), e.g. with delta equal
                    // to halfLife, 0 heading to 1 becomes 0.5.
                    float b = delta / halfLife;
                    float a = Math.Abs(value - info.Value);
                    // Within Epsilon of the target the value is left as it is.
                    if (a > _Epsilon)
                        info.Value += (value - info.Value) * (1 - (float)Math.Pow(0.5, b));
                }
                else
                {
                    // The first refresh jumps to the target instead of fading.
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
}
