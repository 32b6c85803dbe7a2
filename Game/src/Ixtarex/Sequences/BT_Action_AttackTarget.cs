using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Registered as "AttackCurrentTarget", not by its class name, so graphs refer to it by that
    /// name.
    /// </summary>
    [SequenceBlock("AttackCurrentTarget", "Behaviour Tree/Actions/Combat")]
    class BT_Action_AttackTarget : BT_ActionBlock
    {
        /// <summary>
        /// Write-only block property; the stopInRange field holds the flag.
        /// </summary>
        [BlockProperty]
        public bool StopInRange { set {} }

        Game.BlackBoardComponent BB;
        Game.CharacterComponent charComp;
        Game.HudComponent hud;
        Game.AITargetingComponent aiTargeting;

        bool stopInRange;

        public BT_Action_AttackTarget() { }

        public override void Init(IScriptContext context)
        {
            BB = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.BlackBoardComponent).Name) as Game.BlackBoardComponent);
            charComp = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.CharacterComponent).Name) as Game.CharacterComponent);
            aiTargeting = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.AITargetingComponent).Name) as Game.AITargetingComponent);
        }

        /// <summary>
        /// Casts the character's first usable skill at the blackboard's main target, as an aimed
        /// press of the input does (the skill picks the target, then triggers toward it); in range
        /// while its skills cool down, it waits. Fails without a live target or a skill, while the
        /// character's state forbids its auto attack (a stun), and while the target is out of the
        /// skill's range.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            Game.CharacterComponent target = BB.MainTarget;
            Game.SkillComponent skill = charComp.SkillManager == null ? null : System.Linq.Enumerable.FirstOrDefault(charComp.SkillManager.ActiveSkills, s => s.IsUsable) ?? System.Linq.Enumerable.FirstOrDefault(charComp.SkillManager.ActiveSkills);
            if (target == null || target.Health == null || !target.Health.Alive || skill == null || !charComp.CanUseAutoAttack)
            {
                result.Return(RunResult.Failure);
                return;
            }

            Vector3 offset = target.Position - charComp.Position;
            // Out of the skill's range, the AI looks again for the nearest foe (one may have come
            // within reach since the target was picked).
            if (offset.Length > skill.Range && aiTargeting != null && aiTargeting.FindTarget(BB) is Game.CharacterComponent nearest)
                offset = (target = nearest).Position - charComp.Position;
            // Still out of range, the character walks toward its target (the tree runs the block
            // again), but a building, which stays where it stands, and a character of a lane, which
            // its tree walks along the lane meanwhile; in range, it stops there.
            if (offset.Length > skill.Range)
            {
                Game.GoToAction goTo = charComp.HumanInput as Game.GoToAction;
                if (!charComp.IsMobaBuilding && charComp.Lane == null && (goTo == null || Vector3.Distance(goTo.Position, target.Position) > skill.Range))
                    charComp.GoTo(target.Position);
                result.Return(RunResult.Failure);
                return;
            }
            charComp.StopFollowPath(charComp.Position);
            // In range while its skill cools down, the character waits there for it.
            if (skill.IsUsable)
            {
                skill.targetCharacter = target;
                skill.TriggerSkill(target, offset, offset.Length > 0f ? offset.Normalized : Vector3.Front, false);
            }
            result.Return(RunResult.Success);
        }
    }
}
