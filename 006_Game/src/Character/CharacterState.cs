using System.Linq;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game.Character
{
	/// <summary>
	/// Phase of a character state: not running, running, blending out, done.
	/// </summary>
	public enum UpdateState
	{
		InActive,
		Update,
		FinalUpdate,
		Finished
	}

	/// <summary>
	/// What a character state allows, as given by the unit's CharacterStates file in the template.
	/// </summary>
	public class CharacterStateData
	{
		public Time BlendOutTime;
		public bool CanOverridePosition;
		public bool CanSlideToDestination;
		public bool CanMove = true;
		public bool CanRotate = true;
		public bool CanPlayerMove = true;
		public bool CanUseAutoAttack = true;
		public bool CanCullMorpheme = true;
		public bool CanUseSkill = true;
		public bool IsOnStage = true;
		public Game.Movements.MovementConstraint MovementConstraints;
	}

	/// <summary>
	/// A state of a character (stunned, rooted, pushed, ...), run by the CharacterStateMachine or
	/// kept as a flag by the CharacterStateFlagList. Enter starts it, Exit blends it out over
	/// StateData.BlendOutTime, then it is finished; RemoveOnUpdateState takes it out.
	/// </summary>
	public abstract class CharacterState
	{
		float blendOutElapsed;

		public string Name { get; set; }
		public GameObject GameObject { get; set; }
		public UpdateState State { get; protected set; }
		public CharacterStateData StateData { get; set; } = new CharacterStateData();
		/// <summary>
		/// Names of the states that end this one when they come next.
		/// </summary>
		public JArray StopStates { get; set; }

		public virtual void Enter()
		{
			State = UpdateState.Update;
		}

		public virtual void Exit()
		{
			blendOutElapsed = 0f;
			State = UpdateState.FinalUpdate;
		}

		public virtual void Cleanup()
		{
		}

		/// <summary>
		/// A state blending out is finished once its blend-out time has gone by.
		/// </summary>
		public virtual void Update(Time dt)
		{
			if (State == UpdateState.FinalUpdate)
			{
				blendOutElapsed += dt;
				if (blendOutElapsed >= StateData.BlendOutTime)
					State = UpdateState.Finished;
			}
		}

		public void Finish()
		{
			if (State == UpdateState.Update)
				Exit();
			State = UpdateState.Finished;
		}

		public void RemoveOnUpdateState()
		{
			Cleanup();
			State = UpdateState.InActive;
		}

		/// <summary>
		/// True when this state may take the place of <paramref name="other"/>: there is none, it is
		/// no longer running, or it names this state among its stop states.
		/// </summary>
		public virtual bool HasToSwitchState(CharacterState other)
		{
			if (other == null || other.State == UpdateState.InActive || other.State == UpdateState.Finished)
				return true;
			return other.StopStates != null && other.StopStates.Any(s => (string)s == Name);
		}

		public virtual bool CanOverridePosition { get { return StateData.CanOverridePosition; } }
		public virtual bool CanSlideToDestination { get { return StateData.CanSlideToDestination; } }
		public virtual bool CanMove { get { return StateData.CanMove; } }
		public virtual bool CanRotate { get { return StateData.CanRotate; } }
		public virtual bool CanUsePlayerMoveInput { get { return StateData.CanPlayerMove; } }
		public virtual bool CanUseAutoAttack { get { return StateData.CanUseAutoAttack; } }
		public virtual bool CanCullMorpheme { get { return StateData.CanCullMorpheme; } }
		public virtual bool IsOnStage { get { return StateData.IsOnStage; } }

		public virtual bool CanUseSkill(SkillComponent skill)
		{
			return StateData.CanUseSkill;
		}

		public override string ToString()
		{
			return Name ?? GetType().Name;
		}
	}
}
