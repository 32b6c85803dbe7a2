/*
 * Skill event arguments that pair a target game object with a direction vector, both of which can
 * be read and written after construction. The parameterless constructor leaves Target null and
 * Direction at its default value. The other constructor assigns both values through their public
 * setters.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	public class SkillTriggerWithTargetEventArgs : SkillEventArgs
	{
		private GameObject _target;
		private Vector3 _direction;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkillTriggerWithTargetEventArgs()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkillTriggerWithTargetEventArgs(GameObject target, Vector3 direction)
		{
			Target = target;
			Direction = direction;
		}

		[FastAccessValue(29)]
		public GameObject Target
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _target;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_target = value;
			}
		}

		[FastAccessValue(30)]
		public Vector3 Direction
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _direction;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_direction = value;
			}
		}
	}
}
