using System;
using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// Plain EventArgs, not SkillEventArgs, so it has no FastAccessValue entries.
	/// </summary>
	public class HealthRatioThresholdEventArgs : EventArgs
	{
		private Ixtarex.Engine.GameObject _gameObject;

		public Ixtarex.Engine.GameObject GameObject
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_gameObject = value;
			}
		}
	}
}
