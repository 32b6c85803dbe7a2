/*
 * Starts a skill on the blackboard's main target whenever that target changes. Run clears the
 * Target key and fails when there is no main target or when it is the one already engaged. For a
 * new target, a skill still running on the previous one is dropped and the character steps 1.5
 * units back; then the usable, non-cooling skill with the highest CastingKind is bound to the
 * target and started, and Run succeeds. skillStarted, currentSkill and currentTarget carry the
 * engagement between Runs, and Init resets them along with the blackboard flags.
 */
using Game;
using System.Linq;
using System;
using System.Collections.Generic;
using Ixtarex.Logs;
using Ixtarex.Engine;
using Math = System.Math;

namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("TargetNearest", "Behaviour Tree/Actions/Combat")]
    class BT_Action_TargetNearest : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public float MaxRangeFromSpawn { set { maxRangeFromSpawn = value; } }
        float maxRangeFromSpawn;
        /// <summary>
        /// Radius around the map's origin that a back-off never leaves; no limit unless set.
        /// </summary>
        [BlockPropertyAttribute]
        public float MaxMovementRadius { set { maxMovementRadius = value; } }
        float maxMovementRadius;

        Game.CharacterComponent character;
        Game.BlackBoardComponent BB;
        /// <summary>
        /// Snapshot of the owner's skill components taken at Init; skills added later are not
        /// considered.
        /// </summary>
        List<Game.SkillComponent> skills;
        bool skillStarted = false;
        Game.SkillComponent currentSkill;
        Game.CharacterComponent currentTarget;
        NavMeshComponent navMesh;
        Game.AreaPermissionComponent areaPermission;
        Game.GridComponent grid;

        public BT_Action_TargetNearest()
            : base()
        {
            maxRangeFromSpawn = 0.0f;
            maxMovementRadius = float.MaxValue;
        }

        public override void Init(IScriptContext context)
        {
            character = context.requestOptionalGameObjectComponent<Game.CharacterComponent>();

            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();
            BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
            BB.Set(Game.BlackBoardComponent.Keys.IsHealing, false);
            // IsMoving starts as the opposite of StandAndFight.
            BB.Set(Game.BlackBoardComponent.Keys.IsMoving, !character.StandAndFight);
            BB.Set(Game.BlackBoardComponent.Keys.Target, null);

            skills = ((GameObject)context.GetScriptOwner().GetGameObject()).GetComponents<Game.SkillComponent>().ToList();
            skillStarted = false;
            currentSkill = null;
            currentTarget = null;

            navMesh = ((GameObject)context.GetScriptOwner().GetGameObject()).GetComponent<NavMeshComponent>();
            if (navMesh == null)
            {
                DebugLogger.LogError("BT_Action_TargetNearest: Requires NavMeshComponent to exist!");
            }

            areaPermission = character.AreaPermission;
            if (areaPermission == null)
            {
                DebugLogger.LogError("BT_Action_TargetNearest: Requires AreaPermissionComponent to exist!");
            }

            // Looked up by type name through the script owner; Run dereferences it only when
            // backing off.
            grid = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.GridComponent).Name) as Game.GridComponent);
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            Game.CharacterComponent target = BB.MainTarget;
            if (target == null)
            {
                BB.Set(Game.BlackBoardComponent.Keys.Target, null);
                result.HandleResult(false, null, null);
            }
            else
            {
                // A reference comparison: the target already engaged clears Target and fails.
                if (target != currentTarget)
                {
                    BB.Set(Game.BlackBoardComponent.Keys.Target, null);
                    bool moveStopped = false;


                    if (skillStarted == true)
                    {
                        // Only an unfinished skill triggers the drop and the back-off.
                        if (currentSkill.IsSkillDone == false)
                        {
                            skillStarted = false;
                            currentSkill = null;
                            currentTarget = null;

                            const float distance = 1.5f;
                            NavMesh.ExtentInfo extentInfo = grid.ExtentInfo;

                            Vector3 backOffDirection = (target.Position - character.Position).Normalized;

                            MapExtent characterMapExtent = NavMesh.GetMapExtentZone(extentInfo, character.Position);

                            {
                                // The step normally goes straight away from the target. Inside the
                                // obstacle extent, or on the full map with a diagonal direction,
                                // it goes sideways along (y, -x) instead. A target at (3,4) seen
                                // from the origin moves the character to (-0.9,-1.2) straight
                                // back, or to (-1.2,0.9) sideways.
                                if ((characterMapExtent == extentInfo.ObstacleExtent) || ((characterMapExtent == extentInfo.FullMapExtent) && (backOffDirection.X != 0.0f) && (backOffDirection.Y != 0.0f)))
                                {
                                    backOffDirection = (target.Position - character.Position);
                                    backOffDirection = new Vector3(backOffDirection.Y, -backOffDirection.X, 0.0f).Normalized;
                                    character.Position -= backOffDirection * distance;
                                }
                                else
                                {
                                    character.Position -= backOffDirection * distance;
                                }
                            }

                            // Pulls the character back inside MaxMovementRadius around the origin
                            // in X/Y and sets Z to 0: radius 10 and position (8,8), of length
                            // about 11.31, give about (7.07,7.07,0).
                            float sqrtPos = (float)Math.Sqrt((double)character.Position.X * (double)character.Position.X + (double)character.Position.Y * (double)character.Position.Y);
                            if ((float)sqrtPos > maxMovementRadius)
                            {
                                character.Position = new Vector3(maxMovementRadius / sqrtPos * character.Position.X,
                                                                                maxMovementRadius / sqrtPos * character.Position.Y,
                                                                                0.0f);
                            }

                            moveStopped = true;
                        }
                    }

                    if (currentSkill == null)
                    {
                        int? bestSkillIdx = null;
                        int bestSkillPriority = int.MinValue;

                        if (skills != null)
                        {
                            for (int i = 0; i != skills.Count; ++i)
                            {
                                // Ties keep the earlier skill, since only a strictly higher
                                // CastingKind replaces the best one.
                                if ((skills[i].IsUsable == true) && (skills[i].SkillCurrentState != Game.SkillComponent.SkillState.SkillInCooldown))
                                {
                                    int skillPriority = skills[i].CastingKind;
                                    if (skillPriority > bestSkillPriority)
                                    {
                                        bestSkillIdx = i;
                                        bestSkillPriority = skillPriority;
                                    }
                                }
                            }
                        }

                        if (bestSkillIdx.HasValue == true)
                        {
                            currentSkill = skills[bestSkillIdx.Value];
                            currentSkill.targetCharacter = target;
                            // The target registers the character before the start request, which
                            // names the skill by its HUD slot.
                            target.RegisterTarget(character);
                            skillStarted = true;

                            currentTarget = target;
                            character.SkillManager.RequestSkillStart((int)currentSkill.SkillHudPosition);

                            result.HandleResult(true, null, null);
                        }
                    }
                } else
                {
                    BB.Set(Game.BlackBoardComponent.Keys.Target, null);
                    result.HandleResult(false, null, null);
                }
            }
        }
    }
}
