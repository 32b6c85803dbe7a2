using Ixtarex;
using Ixtarex.Engine;

namespace Game.Character
{
	/// <summary>
	/// Restrict the character's vision. This is targetted at the monster AI which check the game's line of sight
	/// </summary>
	class MOBAVisionRestrictedState : CharacterState
	{
		bool visionRestricted;
		float visionRange;
		float maxRestrictedVisionRange;

		/// <summary>
		/// Update this instance.
		/// </summary>
		/// <param name="dt">Delta time.</param>
		public override void Update(Time dt)
		{
			return;
		}

		/// <summary>
		/// Events when a character stat is changed
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event argument.</param>
		void CharacterStatsChanged(object sender, System.EventArgs e)
		{
			return;
		}

		public float RestrictedVisionRange
		{
			get
			{
				return visionRange;
			}
			private set
			{
				// Any positive value counts as restricted; zero or a negative value lifts the
				// restriction.
				visionRange = value;
				visionRestricted = value > 0;
				if (visionRestricted)
				{
					GameObject.Enabled = false;
				}
				else if (visionRange >= maxRestrictedVisionRange)
				{
					// Reactivation needs both no restriction and a stored range at least the
					// maximum; otherwise the active state is left as it is.
					GameObject.Enabled = true;
				}
			}
		}
	}
}
