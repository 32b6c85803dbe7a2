using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// What the views draw with: the material chosen by name, and the parameters set for it by
    /// name. One toolset serves every view (RenderInfo.Toolset).
    /// </summary>
    public class RenderToolset
    {
        public static readonly RenderToolset Instance = new RenderToolset();

        private readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

        /// <summary>
        /// The material chosen last, null before any or when none of that name loads.
        /// </summary>
        public Material Material { get; private set; }

        /// <summary>
        /// The parameters set for the material, by name; a new material starts with none.
        /// </summary>
        public Dictionary<string, IMaterialParameter> Parameters { get; private set; } = new Dictionary<string, IMaterialParameter>();

        /// <summary>
        /// Chooses the material of that name, loaded once and kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMaterial(string name)
        {
            Material material;
            if (!materials.TryGetValue(name, out material))
                materials[name] = material = Material.Load(name);
            if (material != Material)
                Parameters.Clear();
            Material = material;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParameter(string name, IMaterialParameter parameter)
        {
            Parameters[name] = parameter;
        }
    }
}
