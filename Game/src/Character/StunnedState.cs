using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game.Character
{
	/// <summary>
	/// Everything related to the stunned state in CharacterState.
	/// </summary>
	class StunnedState : CharacterState
	{
		/// <summary>
		/// Identifier of the stun buff.
		/// </summary>
		readonly string StunBuffID;
		/// <summary>
		/// The instance of the stun buff.
		/// </summary>
		BuffData stunBuff;
		/// <summary>
		/// Indicates if the stun animation has been used.
		/// </summary>
		bool usedStunAnim;
		/// <summary>
		/// Is the character stunned?
		/// </summary>
		bool stunned = false;

		/// <summary>
		/// The stunned state of a character whose buffs are given: the buff of that identifier
		/// stuns it while it lasts.
		/// </summary>
		public StunnedState(string stunBuffID, BuffComponent buffs)
		{
			StunBuffID = stunBuffID;
			if (buffs != null)
			{
				buffs.OnBuffAdded += OnBuffAdded;
				buffs.OnBuffRemoved += OnBuffRemoved;
			}
		}

		/// <summary>
		/// Everything to do when the state is entered.
		/// </summary>
		public override void Enter()
		{
		}

		/// <summary>
		/// Everything to do when the state is cleaned up.
		/// </summary>
		public override void Cleanup()
		{
		}

		/// <summary>
		/// Triggered on a buff added event.
		/// If the buff is a stun buff, it tells the character happened,
		/// and the character stops using auto attack.
		/// </summary>
		/// <param name="sender">The created buff data.</param>
		/// <param name="e">This is the event (for instance, when does this event happen, what type of event it is).</param>
		void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
		{
			if (string.IsNullOrEmpty(StunBuffID) || e.Buff?.Id != StunBuffID)
				return;
			stunBuff = e.Buff;
			stunned = true;
			e.Character.CharacterMode = CharacterMode.Stunned;
		}

		/// <summary>
		/// Triggered on a buff removed event.
		/// If the buff removed is the stun buff, it tells the character happened,
		/// and the character goes back to default state.
		/// </summary>
		/// <param name="sender">The removed buff data.</param>
		/// <param name="e">This is the event (for instance, when does this event happen, what type of event it is).</param>
		void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
		{
			// Only once no instance of the stun buff is left.
			if (!stunned || e.Buff != stunBuff || ((BuffComponent)sender).Buffs.ContainsKey(stunBuff))
				return;
			stunBuff = null;
			stunned = false;
			e.Character.CharacterMode = CharacterMode.Normal;
		}

		/// <summary>
		/// Gets a value indicating whether this character can move.
		/// </summary>
		/// <value><c>true</c> if the character can move otherwise(doesn't have the stun buff in stat), <c>false</c> otherwise (has the stun buff in stat).</value>
		public override bool CanMove
		{
			get
			{
				// Returns false without checking stunned or stunBuff; being in this state is
				// enough to block movement.
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this character can rotate.
		/// </summary>
		/// <value><c>true</c> if the character can rotate otherwise(doesn't have the stun buff in stat), <c>false</c> otherwise (has the stun buff in stat).</value>
		public override bool CanRotate
		{
			get
			{
				// Likewise unconditional, so a stunned character cannot turn in place.
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this character can use auto attack.
		/// </summary>
		/// <value><c>true</c> if the character can use auto attack otherwise(doesn't have the stun buff in stat), <c>false</c> otherwise (has the stun buff in stat).</value>
		public override bool CanUseAutoAttack
		{
			get
			{
				// Unconditional as well, so auto attack stays blocked while this state is current.
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this character can cull morpheme.
		/// </summary>
		/// <value><c>true</c> if the character can cull morpheme otherwise(doesn't have the stun buff in stat), <c>false</c> otherwise (has the stun buff in stat).</value>
		public override bool CanCullMorpheme
		{
			get
			{
				// Also false without any buff check.
				return false;
			}
		}
	}
}
