using Ixtarex.Engine;

using Ixtarex.Aspects;

using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// This component has no fields, so every fast-access token is rejected with FastAccessException.
    /// </summary>
    [ComponentAttribute("Util/Rotation Suppressor", false)]
    internal class RotationSuppressorComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    throw new FastAccessException(token);
            }
        }
    }
}
