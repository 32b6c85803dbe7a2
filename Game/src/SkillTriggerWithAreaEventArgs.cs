/*
 * Skill event arguments for an area trigger. They can be built with no values, or built from an
 * offset vector and a direction vector that the second constructor passes to the Offset and Dir
 * setters.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	public class SkillTriggerWithAreaEventArgs : SkillEventArgs
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkillTriggerWithAreaEventArgs()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkillTriggerWithAreaEventArgs(Vector3 offset, Vector3 dir)
		{
			Offset = offset;
			Dir = dir;
		}

		[FastAccessValue(29)]
		public Vector3 Offset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[FastAccessValue(30)]
		public Vector3 Dir
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
