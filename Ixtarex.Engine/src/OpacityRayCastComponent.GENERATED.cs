/*
 * Fades an object's materials by writing one float, the opacity, into a named shader parameter on
 * each material provider found on the object and its children. The provider list is gathered once,
 * on the first OnUpdate. It keeps only providers whose material has the Shader/Uniform pair, and
 * each of those is given the current opacity at once. Later writes go through setOpacity, which
 * does nothing while the component is disabled. Each update afterwards compares the camera
 * distance with Rayon and marks the object visible when it is close enough. Editor and script
 * values arrive through SetFastValue, chosen by level and token.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.Math;
using System.Linq;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [ComponentAttribute("Graphics/VFX/OpacityRayCast", false)]
    public partial class OpacityRayCastComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        private float transitionSpeed;
        private float opacity;
        private List<IMaterialProvider> matProviders;
        /// <summary>
        /// Shared by all instances; it counts every construction of this type, and nothing here
        /// decrements it.
        /// </summary>
        private static int instanceCount;
        private int maxInstanceID;
        private int frameCount;
        private bool initialized;
        private bool objectVisible;

        /// <summary>
        /// Whether the component is enabled (Enabled).
        /// </summary>
        private bool enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Enabled; }
        }
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The state of the fade.
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// How far from the camera the object is seen; 0 or less turns the test off.
        /// </summary>
        public float Rayon { get; set; }

        /// <summary>
        /// The shader whose materials take the opacity (empty: any material).
        /// </summary>
        public string Shader { get; set; }

        /// <summary>
        /// The material parameter that takes the opacity.
        /// </summary>
        public string Uniform { get; set; }

        public float Opacity
        {
            get { return this.opacity; }
            // Only stores the value; materials receive it at the next setOpacity call or at the
            // first OnUpdate.
            set { this.opacity = value; }
        }

        public float SpeedFactor { get; set; }

        public float TransitionSpeed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.transitionSpeed = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OpacityRayCastComponent()
        {
            this.opacity = 0;
            this.matProviders = new List<IMaterialProvider>();
            this.transitionSpeed = 1.0f;
            // The count is read before the increment, so the first instance gets 0, the second 1,
            // and so on.
            this.maxInstanceID = OpacityRayCastComponent.instanceCount;
            OpacityRayCastComponent.instanceCount ++;
            this.Shader = "";
            this.Uniform = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnEditorUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // If this runs before the first OnUpdate, the provider list is still the empty one
            // made by the constructor, so no material is written yet.
            this.setOpacity(Scene.RenderingCamera);
        }

        /// <summary>
        /// The camera argument is not used; the method counts the call in frameCount and writes the
        /// stored opacity to every gathered provider.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setOpacity(CameraComponent cam)
        {
            if (! this.enabled)
            {
                return ;
            }
            this.frameCount ++;
            this.matProviders.ForEach(delegate (IMaterialProvider mp)
            {
                mp.setMaterialFloat(this.Shader, this.Uniform, this.opacity);
            }
            );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            // Runs once. Providers come from the object's own components plus those of all its
            // children, and each is kept only when materialExists accepts the Shader/Uniform pair.
            // Changing Shader or Uniform afterwards does not filter the list again.
            if (! this.initialized)
            {
                this.matProviders = new List<IMaterialProvider>();
                this.matProviders.AddRange(this.GameObject.Components.Concat(this.GameObject.AllChildren.SelectMany(child => child.Components)).OfType<IMaterialProvider>());
                this.matProviders = this.matProviders.FindAll(delegate (IMaterialProvider mp)
                {
                    return mp.materialExists(this.Shader, this.Uniform);
                }
                );
                this.matProviders.ForEach(delegate (IMaterialProvider mp)
                {
                    mp.setMaterialFloat(this.Shader, this.Uniform, this.opacity);
                }
                );
                this.initialized = true;
            }
            if (! this.enabled)
            {
                return ;
            }
            // A Rayon of 0 or less skips the distance test, so objectVisible is left as it was.
            if (this.Rayon <= 0)
            {
                return ;
            }
            if (! this.IsVisible(Scene.RenderingCamera))
            {
                return ;
            }
            this.objectVisible = true;
        }

        /// <summary>
        /// Whether the object is within Rayon of the camera; nothing in the scene stops the ray.
        /// </summary>
        private bool IsVisible(CameraComponent camera)
        {
            // A null camera, or one without a GameObject, counts as not visible. Example: a camera
            // at (0,0,0) and an object at (3,4,0) are 5 apart; Rayon 5 passes because the test is
            // <=, and Rayon 4.9 fails.
            return camera != null && camera.GameObject != null && Vector3.Distance(camera.GameObject.WorldPosition, this.GameObject.WorldPosition) <= this.Rayon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Values are unboxed with direct casts, so each must arrive boxed as exactly its
            // target type; a boxed double for Rayon throws InvalidCastException. Unknown levels
            // and tokens are ignored.
            switch (level)
            {
                case 0:
                {
                    switch (token)
                    {
                        case 0:
                        {
                            this.State = (int) (value);
                            break;
                        }
                        case 4:
                        {
                            this.Rayon = (float) (value);
                            break;
                        }
                        case 5:
                        {
                            this.Shader = (string) (value);
                            break;
                        }
                        case 6:
                        {
                            this.Uniform = (string) (value);
                            break;
                        }
                        case 7:
                        {
                            this.Opacity = (float) (value);
                            break;
                        }
                        case 8:
                        {
                            this.SpeedFactor = (float) (value);
                            break;
                        }
                    }
                    break;
                }
                case 1:
                {
                    switch (token)
                    {
                        // Only level 1, token 2 reaches the write-only TransitionSpeed.
                        case 2:
                        {
                            this.TransitionSpeed = (float) (value);
                            break;
                        }
                    }
                    break;
                }
            }
        }
    }
}
