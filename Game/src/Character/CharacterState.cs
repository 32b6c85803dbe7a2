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

		string[] animationRules;

		/// <summary>
		/// Template-set: the animation rules this state holds (e.g. "Safe"), registered with the
		/// AnimationManager's "AnimationRules" set.
		/// </summary>
		public string[] AnimationRules
		{
			get { return animationRules; }
			set
			{
				animationRules = value;
				AnimationManager.RegisterRules(nameof(AnimationRules), value);
			}
		}
	}

	/// <summary>
	/// A state of a character (stunned, rooted, pushed, ...), run by the CharacterStateMachine or
	/// kept as a flag by the CharacterStateFlagList. Enter starts it, Exit blends it out over
	/// StateData.BlendOutTime, then it is finished; RemoveOnUpdateState takes it out. A plain
	/// CharacterState, forbidding nothing, is a character's default state.
	/// </summary>
	public class CharacterState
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

namespace Game
{
    using System.Collections.Generic;

    /// <summary>
    /// The animation rules by set ("AnimationRules"): a rule's index is its place among the
    /// rule names that the character states' data declare (CharacterStateData.AnimationRules), in
    /// the order first met.
    /// </summary>
    public static class AnimationManager
    {
        static readonly Dictionary<string, List<string>> rules = new Dictionary<string, List<string>>();

        /// <summary>
        /// Adds the rule names of the set not known yet.
        /// </summary>
        public static void RegisterRules(string rulesName, IEnumerable<string> ruleNames)
        {
            if (ruleNames == null)
                return;
            List<string> names;
            if (!rules.TryGetValue(rulesName, out names))
                rules[rulesName] = names = new List<string>();
            foreach (string ruleName in ruleNames)
                if (!names.Contains(ruleName))
                    names.Add(ruleName);
        }

        /// <summary>
        /// The index of the rule of that name in the set; false when no state declares it.
        /// </summary>
        public static bool GetRulesIndexFromName(string rulesName, string ruleName, out int index)
        {
            List<string> names;
            index = rules.TryGetValue(rulesName, out names) ? names.IndexOf(ruleName) : -1;
            return index >= 0;
        }

        /// <summary>
        /// True when the state's data holds the rule of that index in the set (intendedRulesIndex is
        /// then that index, else -1); a missing state answers whenNoState.
        /// </summary>
        public static bool HasRulesIndex(string rulesName, Character.CharacterState state, uint rulesIndex, out int intendedRulesIndex, bool whenNoState)
        {
            intendedRulesIndex = -1;
            if (state == null)
                return whenNoState;
            List<string> names;
            string[] stateRules = rulesName == nameof(Character.CharacterStateData.AnimationRules) ? state.StateData.AnimationRules : null;
            if (stateRules == null || !rules.TryGetValue(rulesName, out names) || rulesIndex >= names.Count)
                return false;
            if (System.Array.IndexOf(stateRules, names[(int)rulesIndex]) < 0)
                return false;
            intendedRulesIndex = (int)rulesIndex;
            return true;
        }
    }

    /// <summary>
    /// The kinds of character state, named as the states (CharacterState.Name) are.
    /// </summary>
    public enum CharacterStates
    {
        None,
        Rooted,
        Provoked,
        Pulled,
        Pushed,
        Silenced,
        Stunned,
        MOBAVisionRestricted
    }
}
