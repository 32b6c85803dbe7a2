/*
 * Turns the main camera's color-table post-process off while the object named "miranda_main" is in
 * the application's current world and below the mirror plane height, and turns it back on
 * otherwise. Render runs this check at the start of each world render and on every editor update.
 * While menu reflections are enabled, the post-process render target is scaled by 1 /
 * targetDownscale each frame. Deactivation restores a scale of 1.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Sequences;

namespace Game
{
    internal class ReflectionComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Static, so one switch covers every instance; while it is off, OnPostUpdate leaves the
        /// render-target scale untouched.
        /// </summary>
        public static bool EnableMenusReflections = false;

        GameObject go1, go2;
        public GameObject ToRender { set { go1 = value; } }
        public GameObject ToMirror { set { go2 = value; } }
        float mirrorPlaneHeight;
        public float PlaneHeight { set { mirrorPlaneHeight = value; } }
        float reflectionIntensity = 1.0f;
        public float ReflectionIntensity { set { reflectionIntensity = value; } }

        float targetDownscale = 0;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public override void OnActivate()
        {
            // Render is called at the start of each world render from activation until OnDestroy
            // unsubscribes it.
            World.OnBeginRender_Event += Render;
        }

		public override void OnPostUpdate()
        {
            if(EnableMenusReflections){
                // UpdateTarget sets targetDownscale to 1 at the VERYHIGH graphics level and to 2
                // below it, giving a scale of 1 or 0.5.
                PostProcessManager.RenderTargetSizeScale = 1 / targetDownscale;
            }
        }

        public override void OnEditorUpdate()
        {
            Render();
        }

        void Render()
        {
            // With no ToRender object set, the check is skipped and the grading keeps its current
            // state.
            if (go1 != null)
            {
                GameObject mirandashit = GameObject.Find("miranda_main");

                if (mirandashit != null &&
                    mirandashit.World == GameApplication.Instance.World &&
                    mirandashit.WorldPosition.Y < mirrorPlaneHeight)
                {
                    // The object counts as under the mirror plane only when its world position Y
                    // is strictly lower than the plane height.
                    ColorTablePostProcessComponent disabledGrading = World.MainCamera.GameObject.GetComponent<ColorTablePostProcessComponent>();
                    if (disabledGrading != null)
                        disabledGrading.Enabled = false;
                    return;
                }

                ColorTablePostProcessComponent cg = World.MainCamera.GameObject.GetComponent<ColorTablePostProcessComponent>();
                if (cg != null)
                    cg.Enabled = true;
            }
        }

        void UpdateTarget()
        {
            if (GameSettings.PCFXGraphicsLevel == GameSettings.PCFX_LEVEL.VERYHIGH)
                targetDownscale = 1;
            else
                targetDownscale = 2;
        }

        protected override void OnDestroy()
        {
            World.OnBeginRender_Event -= Render;
        }

		public override void OnDeactivate()
		{
            // The scale is reset only once the world's total running time is over one second.
            if(World.TotalTime > 1)
                PostProcessManager.RenderTargetSizeScale = 1;
		}

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    throw new FastAccessException(token);
            }
        }
    }
}
