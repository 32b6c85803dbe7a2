/*
 * Declares a post-process component with no per-instance settings, listed under Graphics/Post
 * Process/Pass Through, which hands "PassThrough" to the PostProcessComponent constructor.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Graphics/Post Process/Pass Through", false)]
    public class PassThroughPostProcess : PostProcessComponent, IFastAccess
    {
        public PassThroughPostProcess()
            : base("PassThrough")
        {
        }

        #region Fast Access
        /// <summary>
        /// Private static, so every instance shares this one map and PostProcessComponent cannot
        /// reach it.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Explicit implementation, callable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion Fast Access
    }

}
