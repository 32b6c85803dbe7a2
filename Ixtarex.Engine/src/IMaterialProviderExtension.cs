/*
 * Extension methods that collect materials from IMaterialProvider objects and apply settings to
 * sequences of materials. MaterialProviderEnumerator flattens several providers, and GetMaterials
 * filters one provider after dropping nulls. materialExists and setMaterialFloat both go through
 * MaterialsOf. That helper keeps materials that have a valid parameter with the uniform's name
 * and, unless the shader argument is empty, that list the shader in ShaderNames. The returned
 * sequences are lazy LINQ queries, so each enumeration walks the provider's material sequence
 * again.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public static class IMaterialProviderExtension
    {
        /// <summary>
        /// The materials of every provider, one after another.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Material> MaterialProviderEnumerator(this IEnumerable<IMaterialProvider> providers)
        {
            // SelectMany walks the providers in order and yields all of one provider's materials
            // before moving to the next. Nothing is read until the result is enumerated. A null
            // providers argument makes SelectMany throw at once.
            return System.Linq.Enumerable.SelectMany(providers, p => p.Materials);
        }

        /// <summary>
        /// The provider's materials that match the predicate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Material> GetMaterials(this IMaterialProvider provider, System.Func<Material, bool> predicate)
        {
            // provider.Materials is fetched when GetMaterials is called, but filtered only during
            // enumeration. The null test comes first and && short-circuits, so predicate never
            // receives null. A null provider throws NullReferenceException right here.
            return System.Linq.Enumerable.Where(provider.Materials, m => m != null && predicate(m));
        }

        /// <summary>
        /// Whether the provider has a material of the shader (any shader when it is empty) with
        /// the uniform.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool materialExists(this IMaterialProvider provider, string shader, string uniform)
        {
            // Any stops at the first match. Only materials up to the first one that has the
            // uniform, and the shader if one is given, are examined.
            return System.Linq.Enumerable.Any(MaterialsOf(provider, shader, uniform));
        }

        /// <summary>
        /// Sets the uniform of the provider's materials of the shader (any shader when it is empty).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setMaterialFloat(this IMaterialProvider provider, string shader, string uniform, float value)
        {
            // Only materials that already report a valid parameter named uniform are reached.
            // Materials without it are left untouched.
            foreach (Material material in MaterialsOf(provider, shader, uniform))
                material.SetParameter(uniform, value);
        }

        /// <summary>
        /// Example: shader "" with uniform "Tint" keeps every non-null material whose
        /// GetParameter("Tint").IsValid is true. Shader "Water" also requires "Water" to be among
        /// the material's ShaderNames.
        /// </summary>
        private static IEnumerable<Material> MaterialsOf(IMaterialProvider provider, string shader, string uniform)
        {
            // The uniform test runs first. ShaderNames is read only for materials that have the
            // parameter, and not at all when shader is "".
            return provider.GetMaterials(m => m.GetParameter(uniform).IsValid && (shader == "" || System.Linq.Enumerable.Contains(m.ShaderNames, shader)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBlendMode(this IEnumerable<Material> materials, BlendMode value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCullMode(this IEnumerable<Material> materials, CullMode value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDepthTestEnabled(this IEnumerable<Material> materials, bool value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDepthWriteEnabled(this IEnumerable<Material> materials, bool value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDepthFunction(this IEnumerable<Material> materials, CompareFunction value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPolygonMode(this IEnumerable<Material> materials, PolygonMode value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParameter(this IEnumerable<Material> materials, string name, float value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParameter(this IEnumerable<Material> materials, string name, Vector2 value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParameter(this IEnumerable<Material> materials, string name, Vector3 value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParameter(this IEnumerable<Material> materials, string name, Color value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParameter(this IEnumerable<Material> materials, string name, Color32 value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParameter(this IEnumerable<Material> materials, string name, Texture value)
        {
        }
    }
}
