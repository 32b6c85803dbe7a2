/*
 * Base for post effects that draw through one material loaded from a file. The material is loaded
 * when the component is created, tied to the game object and marked sRGB. It is also watched, so a
 * change to its data re-applies the subclass's parameters through UpdateMaterialParameters. Each
 * PostProcess call re-applies those parameters and then has the graphics device draw the source
 * with the given pass. With no material, the effect reports itself disabled with zero passes.
 */
using System;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    public class PostProcessComponent : Component, IPostProcess, IDisposable
    {
        private bool useDepth;
        protected Material material;
        private string materialFileName;

        protected PostProcessComponent(string materialFileName, bool useDepth = false)
        {
            this.materialFileName = materialFileName;
            this.useDepth = useDepth;
        }

        /// <summary>
        /// The material is loaded as the component is created.
        /// </summary>
        protected override void OnCreate()
        {
            UpdateMaterial();
        }

        /// <summary>
        /// What the component is part of: its game object, the user of its material.
        /// </summary>
        private GameObject parent
        {
            get { return GameObject; }
        }

        private void material_DataChanged()
        {
            UpdateMaterialParameters(material);
        }

        protected virtual void UpdateMaterial()
        {
            var newMaterial = Material.Load(materialFileName);
            // If the load hands back the material already held, nothing is torn down or subscribed
            // twice.
            if (newMaterial == material)
                return;

            // Disposing first unhooks the old material's handler, so only the new material calls
            // back into this component.
            DisposeMaterial();

            material = newMaterial;

            if (material != null)
            {
                material.DataChanged += material_DataChanged;
                material.SRGB = true;
                material.Use(parent);
            }
        }

        public virtual void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            if (material != null && PostProcessEnabled)
            {
                UpdateMaterialParameters(material);
                renderInfo.GraphicsDevice.PostProcess(source, material, pass);
            }
        }

        public virtual bool PostProcessEnabled
        {
            get { return material != null; }
        }

        public string RenderLayer
        {
            get { return DefaultRenderLayerNames.Orientation; }
        }

        public virtual int PostProcessPassCount
        {
            // A material with no passes, or no material at all, gives 0, so the effect is skipped.
            get { return material != null && material.PassCount > 0 ? material.PassCount : 0; }
        }

        protected virtual void UpdateMaterialParameters(Material material)
        {
        }

        public virtual void Dispose()
        {
            DisposeMaterial();
        }

        protected virtual void DisposeMaterial()
        {
            if (material != null)
            {
                material.DataChanged -= material_DataChanged;
                material.Dispose();
                material = null;
            }
        }
    }
}
