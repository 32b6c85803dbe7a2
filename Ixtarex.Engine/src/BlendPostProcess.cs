/*
 * A post-process component listed under Graphics/Post Process/Blend that passes the name "Blend"
 * to its PostProcessComponent base and keeps a texture in a field. It also implements IFastAccess,
 * with its own static fast-access table.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Post Process/Blend", false)]
    public class BlendPostProcess : PostProcessComponent, IFastAccess
    {
        /// <summary>
        /// Private to this class. Outside code reaches it only through the write-only Texture
        /// property.
        /// </summary>
        private Texture texture;

        /// <summary>
        /// Private static, so one table serves every BlendPostProcess instance. It is separate from
        /// any table declared by a base class.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public BlendPostProcess()
            : base("Blend")
        {
        }

        public override bool PostProcessEnabled
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UpdateMaterialParameters(Material material)
        {
        }

        public Texture Texture
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        #region Fast Access
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion Fast Access
    }

}
