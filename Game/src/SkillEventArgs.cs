/*
 * Stateless base class, derived from System.EventArgs, that the skill event argument types build
 * on.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
	[FastAccess]
	public class SkillEventArgs : EventArgs
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkillEventArgs()
		{
		}
	}
}
