using System;
using System.Runtime.CompilerServices;
namespace Game
{
	public class HealthChangedEventArgs : EventArgs
	{
		public readonly float NewHealth;
		public readonly float PreviousHealth;

		/// <summary>
		/// Takes the new value first; HealthComponent passes (amount, previous) in that order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HealthChangedEventArgs(float newHealth, float previousHealth)
		{
			this.NewHealth = newHealth;
			this.PreviousHealth = previousHealth;
		}
	}
}
