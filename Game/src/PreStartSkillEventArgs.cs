/*
 * Skill event arguments filled in field by field before a skill starts. They record whether the
 * start is an activation, whether a player selection caused it, and the target game object.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	public class PreStartSkillEventArgs : SkillEventArgs
	{
		private bool _isSkillActivation;

		private bool _isPlayerSelection;

		/// <summary>
		/// No constructor is declared, so the two flags start false and the target starts null
		/// until their setters run.
		/// </summary>
		private GameObject _target;

		[FastAccessValue(29)]
		public bool IsSkillActivation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isSkillActivation = value;
			}
		}

		[FastAccessValue(30)]
		public bool IsPlayerSelection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isPlayerSelection = value;
			}
		}

		[FastAccessValue(31)]
		public GameObject Target
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_target = value;
			}
		}

		[FastAccessValue(32)]
		public Vector3 Direction
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[FastAccessValue(33)]
		public Vector3 Offset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
