using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The movement of the character it sits on, as its controls see it: the direction it travels
	/// and its dash, which the touch controls start anew along that direction.
	/// </summary>
	[Component("Character/Character Movement", false)]
	public class CharacterMovementComponent : Component
	{
		/// <summary>
		/// Where the character moved over the last frame, on the ground (unit length; zero while it
		/// stands still or has no character).
		/// </summary>
		public Vector3 TravelDirection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				CharacterComponent character = GameObject.GetComponent<CharacterComponent>();
				if (character == null)
					return Vector3.Zero;
				Vector3 direction = new Vector3(character.Velocity.X, 0f, character.Velocity.Z);
				direction.Normalize();
				return direction;
			}
		}

		/// <summary>
		/// The direction the dash goes, as last started.
		/// </summary>
		public Vector3 DashDirection { get; private set; }

		/// <summary>
		/// Set on a character its faction has just revived.
		/// </summary>
		public bool DisableMovement { get; set; }

		/// <summary>
		/// Raised when the dash starts anew.
		/// </summary>
		public event EventHandler DashReset;

		/// <summary>
		/// Starts the dash anew along that direction.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetDash(Vector3 direction)
		{
			DashDirection = direction;
			DashReset?.Invoke(this, EventArgs.Empty);
		}
	}
}
