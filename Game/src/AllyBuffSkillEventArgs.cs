/*
 * Buff skill event arguments extended with one more game object, which is stored through its
 * setter after construction.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	public class AllyBuffSkillEventArgs : BuffSkillEventArgs
	{
		private GameObject _gameObject;

		[FastAccessValue(32)]
		public GameObject GameObject
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_gameObject = value;
			}
		}
	}
}
