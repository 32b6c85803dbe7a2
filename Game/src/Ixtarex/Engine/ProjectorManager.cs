/*
 * Declares a graphics component registered under "Graphics/Projector". Its write-only Fade and
 * Camera properties are grouped into numbered editor categories and sit beside matching private
 * fields, alongside render, render-layer, start and destroy overrides. Two static fields, a layer
 * index starting at -1 and a switch starting false, are shared by every instance rather than held
 * per component.
 */
using System.ComponentModel;

using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [Component("Graphics/Projector", false)]
    class ProjectorManager : Component
    {
        public static int ProjectionLayer = -1;
        public static bool EnableProjector = false;

        [Category("003.Fade")]
        public float ProjectedHeight { set { } }
        [Category("003.Fade")]
        public float ProjectedDistance { set { } }
        [Category("003.Fade")]
        public float ProjectorPlane { set { } }
        [Category("004.Camera")]
        public Game.TopDownCameraComponent topDown { set { } }

        Game.TopDownCameraComponent topDownCamera;
        float m_projectedHeight;
        float m_projectedDistance;
        float m_projectorPlane;
        bool wasPushed = false;

        public override void OnBefore3DRender(RenderInfo renderInfo) { }
        public void World_OnBeginRenderLayer(int layer) { }
        public void World_OnEndRenderLayer(int layer) { }
        void UpdateTarget() { }
        public override void OnStart() { }
        override protected void OnDestroy() { }
    }
}
