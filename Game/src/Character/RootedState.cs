using System.Linq;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using Game.Data;

namespace Game.Character
{
	/// <summary>
	/// Rooted character state.
	/// It is a state whithin a CharacterState.
	/// </summary>
	class RootedState : CharacterState
	{
		/// <summary>
		/// Identifier of the root buff.
		/// </summary>
		readonly string RootBuffID;
		/// <summary>
		/// The instance of the root buff.
		/// </summary>
		BuffData rootBuff;
		/// <summary>
		/// True if rooted.
		/// </summary>
		bool rooted;

		/// <summary>
		/// The rooted state of a character whose buffs are given: the buff of that identifier
		/// roots it while it lasts.
		/// </summary>
		public RootedState(string rootBuffID, BuffComponent buffs)
		{
			RootBuffID = rootBuffID;
			if (buffs != null)
			{
				buffs.OnBuffAdded += OnBuffAdded;
				buffs.OnBuffRemoved += OnBuffRemoved;
			}
		}

		/// <summary>
		/// Raises the buff added event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event parameters.</param>
		void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
		{
			if (string.IsNullOrEmpty(RootBuffID) || e.Buff?.Id != RootBuffID)
				return;
			rootBuff = e.Buff;
			rooted = true;
			Enter();
		}

		/// <summary>
		/// Raises the buff removed event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event parameters.</param>
		void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
		{
			// Only once no instance of the root buff is left; a skill's recovery holding the
			// character releases it at its end instead.
			if (!rooted || e.Buff != rootBuff || ((BuffComponent)sender).Buffs.ContainsKey(rootBuff))
				return;
			rootBuff = null;
			rooted = false;
			if (e.Character?.StateMachine == null || !e.Character.StateMachine.IsRecovering)
				Finish();
		}

		/// <summary>
		/// True once the root buff is no longer on the character: the state then holds the
		/// character only until it is released (CharacterComponent.ReleaseReleasedRoots).
		/// </summary>
		public bool IsReleased
		{
			get
			{
				BuffComponent buffs = GameObject?.GetComponent<BuffComponent>();
				return buffs?.Buffs == null || string.IsNullOrEmpty(RootBuffID) || !buffs.Buffs.Keys.Any(b => b.Id == RootBuffID);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance can move.
		/// </summary>
		/// <value><c>true</c> if the character can move; otherwise, <c>false</c>.</value>
		public override bool CanMove
		{
			get
			{
				// Returns false regardless of rooted or rootBuff, so no movement is possible for
				// as long as this state is current.
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this character can rotate.
		/// </summary>
		/// <value><c>true</c> if the character can rotate otherwise(doesn't have the root buff in stat), <c>false</c> otherwise (has the root buff in stat).</value>
		public override bool CanRotate
		{
			get
			{
				// Also false regardless of the buff, so a rooted character cannot even turn in
				// place.
				return false;
			}
		}
	}
}
