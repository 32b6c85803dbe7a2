/*
 * A post-process component listed under Graphics/Post Process/Saturation that holds one saturation
 * value and writes it to its material's "Saturation" parameter. The value reaches the material in
 * two ways: in UpdateMaterialParameters, and at once in the Saturation setter whenever the
 * inherited material field is set.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Post Process/Saturation", false)]
    public class SaturationPostProcess : PostProcessComponent, IFastAccess
    {
        /// <summary>
        /// Starts at 0, which means grey output until Saturation is assigned.
        /// </summary>
        private float saturation;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public SaturationPostProcess()
            : base("Saturation")
        {
        }

        /// <summary>
        /// Forwards the base class's value unchanged.
        /// </summary>
        public override bool PostProcessEnabled
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.PostProcessEnabled; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UpdateMaterialParameters(Material material)
        {
            // material must be non-null, because it is dereferenced without a check.
            material.SetParameter("Saturation", saturation);
        }

        /// <summary>
        /// 0 draws the image in grey, 1 leaves it as it is.
        /// </summary>
        public float Saturation
        {
			// Returns the stored value whether or not a material exists.
			get { return saturation; }
			[MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                saturation = value;
                // material is the inherited field. While it is null the value is only stored, and
                // UpdateMaterialParameters writes it when given a material. Values are not
                // clamped, so anything outside 0 to 1 reaches the shader as given.
                if (material != null)
                    material.SetParameter("Saturation", saturation);
            }
        }

        #region Fast Access
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion Fast Access
    }

}
