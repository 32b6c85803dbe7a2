/*
 * Component that stores, through a write-only property, the game object tracked for irradiance
 * sampling.
 */
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Util;

using Ixtarex.Templates;
using Ixtarex.Aspects;

using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[Component("Graphics/Irradiance Sample Position")]
    [KeepInHeadlessMode(false)]
	public class IrradianceSamplePositionComponent : Component, IFastAccess
	{
        /// <summary>
        /// Null until TrackedGameObject is set.
        /// </summary>
        GameObject trackedGameObject = null;

        public GameObject TrackedGameObject
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                trackedGameObject = value;
            }
        }
    }
}
