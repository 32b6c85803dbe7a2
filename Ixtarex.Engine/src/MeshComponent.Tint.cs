namespace Ixtarex.Engine
{
    public partial class MeshComponent
    {
        /// <summary>
        /// The mesh's opacity in percent (100 opaque), set on each of its materials' "AlphaValue".
        /// </summary>
        public float Transparency
        {
            set
            {
                foreach (Material material in Materials)
                    material.SetParameter("AlphaValue", value / 100f);
            }
        }

        /// <summary>
        /// Whether its materials blend by their alpha, set on each material's "AlphaEnabled".
        /// </summary>
        public bool AlphaEnabled
        {
            set
            {
                foreach (Material material in Materials)
                    material.SetParameter("AlphaEnabled", value ? 1 : 0);
            }
        }

        /// <summary>
        /// The tint of its materials, set on each material's "Color" (components 0..1).
        /// </summary>
        public Color Color
        {
            set
            {
                foreach (Material material in Materials)
                    material.SetParameter("Color", new Vector4(value.R / 255f, value.G / 255f, value.B / 255f, value.A / 255f));
            }
        }
    }
}
