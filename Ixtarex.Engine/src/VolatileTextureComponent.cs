/*
 * A component listed under "Graphics/Volatile Texture". It holds a material path, a parameter name
 * and a texture name as settings, and a sequence of MaterialComponent objects. It overrides both
 * the runtime and the editor update hooks, alongside a private Update method.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using glitch.util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Volatile Texture", false)]
    public class VolatileTextureComponent : Component, IFastAccess
    {
        private string materialPath;
        private string parameterName;
        private string textureName;
        /// <summary>
        /// Typed as a sequence rather than a list, so it exposes enumeration only.
        /// </summary>
        private IEnumerable<MaterialComponent> materialComponents;
        /// <summary>
        /// Static, so one fast-access token map is shared by every instance of the class.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }

        /// <summary>
        /// Overridden alongside OnUpdate, so the component receives update calls in the editor as
        /// well as at runtime.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnEditorUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Update()
        {
        }

        public string MaterialPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string ParameterName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string TextureName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VolatileTextureComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
