using System;

namespace Game
{
	/// <summary>
	/// Something a skill may watch while it waits (a zone, a projectile): it tells whether it is
	/// still valid and when that changes.
	/// </summary>
	public interface IValidity
	{
		bool IsValid { get; }

		event EventHandler ValidityChangedEvent;
	}
}
