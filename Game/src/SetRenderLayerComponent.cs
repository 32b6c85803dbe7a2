/*
 * At creation, puts the object's MeshComponent on the render layer numbered by RenderLayer, which
 * is 1 unless set. An object without a MeshComponent is left unchanged, and SetLayer is called
 * only from OnCreate.
 */
using Ixtarex.Engine;

using Ixtarex.Aspects;

using System.Collections.Generic;

namespace Game
{
    internal class SetRenderLayerComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        private int renderLayer = 1;
        public int RenderLayer { set { renderLayer = value; } }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void SetLayer()
        {
            MeshComponent visual = GameObject.GetComponent<MeshComponent>();
            if (visual != null)
                visual.RenderLayer = new RenderLayer(renderLayer);
        }

        protected override void OnCreate()
        {
            SetLayer();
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
