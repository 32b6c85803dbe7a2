/*
 * Marker component with no behaviour; its create hook does nothing.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Util;

namespace Game
{
	class DoNotSaveComponent : Component, IFastAccess
	{
		protected override void OnCreate()
		{
		}
	}
}
