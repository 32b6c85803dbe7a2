/*
 * Draws the rendered image through a colour table's texture as a full-screen post effect. The
 * tables are collected once, when the component is created, from all components of its game
 * object. Only tables without children count, and the last of those is used. A static switch gates
 * every instance at once, and PostProcessPassCount reports one pass only while that switch is on
 * and tables were found.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Post effect that draws the source through the last colour table's texture, as one pass, and
    /// only while the global switch is on and there are tables.
    /// </summary>
    [Component("Graphics/Post Process/Color table Post Process")]
    public class ColorTablePostProcessComponent : Component, IPostProcess
    {
        private string _RenderLayerName = DefaultRenderLayerNames.Orientation;
        private List<ColorTableComponent> colorTables;
        /// <summary>
        /// Static and false by default, so no instance draws until GlobalEnabled is set to true.
        /// </summary>
        private static bool globalEnabled;
        private Material colorTableMaterial;
        private Material mixMaterial;

        protected override void OnCreate()
        {
            colorTableMaterial = new Material(RenderTechniqueLibrary.Find("ColorTable"));
            mixMaterial = new Material(RenderTechniqueLibrary.Find("Default_2Texture_Mix"));
            colorTables = GameObject.AllComponents.OfType<ColorTableComponent>().ToList();
        }

        protected override void OnDestroy()
        {
            colorTableMaterial.Dispose();
            colorTableMaterial = null;

            mixMaterial.Dispose();
            mixMaterial = null;
        }

        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            if(!PostProcessEnabled) return;
            // Replaces the top of the render-target stack with target, so the draw below goes into
            // it; when every table has children, the target is still swapped in but nothing is
            // drawn.
            renderInfo.GraphicsDevice.PopRenderTarget();
            renderInfo.GraphicsDevice.PushRenderTarget(target);
            var colorTable = ColorTables.LastOrDefault();
            if(colorTable != null) {
                colorTableMaterial.SetParameter("ColorTable", colorTable.Texture, null, "mediump");
                renderInfo.GraphicsDevice.PostProcess(source, colorTableMaterial, 0);
            }
        }

        public string RenderLayer { get { return _RenderLayerName; } set { _RenderLayerName = value; } }
        public bool PostProcessEnabled
        {
            get { return globalEnabled && colorTables != null && colorTables.Count > 0; }
        }
        public int PostProcessPassCount { get { return PostProcessEnabled ? 1 : 0; } }

        public static bool GlobalEnabled
        {
            set { globalEnabled = value; }
        }

        private IEnumerable<ColorTableComponent> ColorTables
        {
            get { return colorTables.Where((c) => c.ChildCount == 0); }
        }
    }
}
