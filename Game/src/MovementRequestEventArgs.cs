/*
 * Shared base for the follow, lateral and launch-upward request results, adding a read-write
 * Success flag to skill event data.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

using System.Runtime.CompilerServices;

namespace Game
{
	internal class MovementRequestEventArgs : SkillEventArgs
	{
		private bool success;

		public bool Success
		{
			get
			{
				return success;
			}
			set
			{
				success = value;
			}
		}
	}
}
