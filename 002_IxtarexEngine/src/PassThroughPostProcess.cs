using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Graphics/Post Process/Pass Through", false)]
    public class PassThroughPostProcess : PostProcessComponent, IFastAccess
    {
        /// <summary>
        /// No material: the source goes through as it is.
        /// </summary>
        public PassThroughPostProcess() : base(null)
        {
        }

        #region Fast Access
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion Fast Access
    }

}
