/*
 * Result of a lateral movement request, carrying the inherited Success flag; Object and
 * EndPosition are write-only properties.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

using System.Runtime.CompilerServices;

namespace Game
{
	internal class LateralMovementRequestEventArgs : MovementRequestEventArgs
	{
		private Ixtarex.Engine.GameObject movedObject;

		public Ixtarex.Engine.GameObject Object
		{
			set
			{
			}
		}

		public Ixtarex.Engine.Vector3 EndPosition
		{
			set
			{
			}
		}
	}
}
