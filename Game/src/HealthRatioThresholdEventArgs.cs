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

		/// <summary>
		/// The threshold that was crossed and the health ratio that crossed it.
		/// </summary>
		public readonly float Threshold;
		public readonly float Ratio;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HealthRatioThresholdEventArgs(float threshold, float ratio)
		{
			this.Threshold = threshold;
			this.Ratio = ratio;
		}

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
