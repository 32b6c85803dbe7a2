using Game;
using System.Linq;
using System;
using System.Collections.Generic;
using Ixtarex.Logs;
using Ixtarex.Engine;
using Math = System.Math;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Reads the main targetable from the character's targetables grid. When the target changes, it
    /// cancels a running skill with a back-off step and casts the highest-priority ready skill at
    /// the new target.
    /// </summary>
    [SequenceBlockAttribute("TargetNearest", "Behaviour Tree/Actions/Combat")]
    class BT_Action_TargetNearest : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public float MaxRangeFromSpawn { set { maxRangeFromSpawn = value; } }
        float maxRangeFromSpawn;

        Game.CharacterComponent character;
        Game.BlackBoardComponent BB;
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
        }

        /// <summary>
        /// character and BB are required here. The retreat and heal flags are reset, IsMoving is
        /// set to the opposite of standAndFight, and Target is cleared.
        /// </summary>
        public override void Init(IScriptContext context)
        {
            character = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.CharacterComponent).Name) as Game.CharacterComponent);

            BB = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.BlackBoardComponent).Name) as Game.BlackBoardComponent);
            BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
            BB.Set(Game.BlackBoardComponent.Keys.IsHealing, false);
            BB.Set(Game.BlackBoardComponent.Keys.IsMoving, !character.standAndFight);
            BB.Set(Game.BlackBoardComponent.Keys.Target, null);

            skills = ((GameObject)context.GetScriptOwner().GetGameObject()).GetComponents<Game.SkillComponent>().ToList();
            skillStarted = false;
            currentSkill = null;
            currentTarget = null;

            navMesh = ((GameObject)context.GetScriptOwner().GetGameObject()).GetComponent<NavMeshComponent>();
            if (navMesh == null)
            {
                Ixtarex.Log.Error("BT_Action_TargetNearest: Requires NavMeshComponent to exist!");
            }

            areaPermission = character.AreaPermission;
            if (areaPermission == null)
            {
                Ixtarex.Log.Error("BT_Action_TargetNearest: Requires AreaPermissionComponent to exist!");
            }

            grid = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.GridComponent).Name) as Game.GridComponent);
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            int offsetX = 0;
            int offsetY = 0;
            if (character.GameObject != null)
            {
                // Objects with a MapTileComponent read cell (5, 5) instead of (0, 0).
                if (character.GameObject.GetComponent<MapTileComponent>() != null)
                {
                    offsetX = 5;
                    offsetY = 5;
                }
            }


            Game.CharacterComponent target = character.targetables[offsetX + 0, offsetY + 0].mainTargetable;
            if (target == null)
            {
                BB.Set(Game.BlackBoardComponent.Keys.Target, null);
                result.HandleResult(false, null, null);
            }
            else
            {
                // When the target is unchanged, the block clears Target and fails, so success
                // comes only on the run that casts.
                if (target != currentTarget)
                {
                    BB.Set(Game.BlackBoardComponent.Keys.Target, null);
                    bool moveStopped = false;


                    if (skillStarted == true)
                    {
                        // A skill still running when the target changes is dropped, and the
                        // character is pushed 1.5 units away from the new target.
                        if (currentSkill.Stopped == false)
                        {
                            skillStarted = false;
                            currentSkill = null;
                            currentTarget = null;

                            const float distance = 1.5f;
                            NavMesh.ExtentInfo extentInfo = grid.ExtentInfo;

                            Vector3 backOffDirection = (target.Position - character.Position).Normalized;

                            MapExtent characterMapExtent = NavMesh.GetMapExtentZone(extentInfo, character.Position);

                            ClassicMapCreator.ClassicMapAIData.OverrideRegions region = ClassicMapExternalController.CheckForOverridenRegion(extentInfo, character.Position, character.GetRadius());

                            if (region != null)
                                Ixtarex.Log.Warning("Overriding collider region");


                            // If we are inside an expanded collider, make sure we also remove the expandedCollider with the original colliderRadiusSize
                            if (region != null && region.expandColliderRegion)
                                character.Position -= backOffDirection * (character.GetRadius() + character.GetRadius());
                            else
                            {
                                // In the obstacle extent, or on the full map when moving
                                // diagonally, the push goes perpendicular to the line to the
                                // target instead of straight back.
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

                            // The position is pulled onto the MAX_RADIUS circle around the origin
                            // with Z set to 0. For example, radius 10 and position (8, 8) give
                            // about (7.07, 7.07).
                            float sqrtPos = (float)Math.Sqrt((double)character.Position.X * (double)character.Position.X + (double)character.Position.Y * (double)character.Position.Y);
                            if ((float)sqrtPos > WorldUtils.WorldExtent.LIMIT_MOVEMENT_RECT.MAX_RADIUS)
                            {
                                character.Position = new Vector3(WorldUtils.WorldExtent.LIMIT_MOVEMENT_RECT.MAX_RADIUS / sqrtPos * character.Position.X,
                                                                                WorldUtils.WorldExtent.LIMIT_MOVEMENT_RECT.MAX_RADIUS / sqrtPos * character.Position.Y,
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
                                // A ready skill is not stopped, is cooled down and has not
                                // fizzled. The highest casting kind wins, and ties keep the
                                // earliest index because the comparison is strict.
                                if ((skills[i].Stopped == false) && (skills[i].CooledDown == true) && (skills[i].fizzled == false))
                                {
                                    int skillPriority = SkillDataComponent.GetCastingKindFromSkillData(skills[i].skillData);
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
                            // Attack info is refreshed before the skill copies
                            // target.attackInfoData, so the copy sees the new data.
                            target.UpdateAttackInfoData(character);
                            currentSkill.targetCharacter = target;
                            currentSkill.attackInfoData = target.attackInfoData;
                            Vector3 targetPos = target.Position;

                            currentSkill.targetVectorDir = targetPos - character.Position;
                            currentSkill.targetVectorMag = currentSkill.targetVectorDir.Magnitude();
                            currentSkill.targetVectorDir = currentSkill.targetVectorDir.Normalized;
                            target.AddSkillSource(currentSkill);
                            skillStarted = true;

                            currentTarget = target;
                            currentSkill.cast();
                            AffectedByMineProperties.MesmerismAttack attackInfo = target.attackInfoData;
                            target.mesmerismSpell = null;

                            int spellThatMesmerizes = SkillDataComponent.GetMesmerizingSpellForSkill(currentSkill.skillData);
                            // attackInfo reaches the target only through the assignment below, and
                            // only when the skill has a mesmerizing spell. -1 means it has none.
                            if (spellThatMesmerizes != -1)
                            {
                                attackInfo.targetPosition = target.Position;
                                attackInfo.sourcePosition = character.Position;
                                attackInfo.SpellToBecomeMesmerized = spellThatMesmerizes;
                                target.attackInfoData = attackInfo;
                            }

                            result.HandleResult(true, null, null);

                            // After a forced back-off, enemy units ask their squad manager for an
                            // update with 1.0.
                            if (moveStopped == true)
                            {
                                if (character.team == Game.CharacterTeam.Enemy)
                                {
                                    EnemyLevelBuilderComponent comp = EnemyLevelBuilderManager.GetLevelBuilderForDataUpdate();
                                    if (comp == null)
                                    {
                                        Ixtarex.Log.Error("BT_Action_TargetNearest: Couldn't find EnemyLevelBuilderComponent!");
                                    }
                                    else
                                    {
                                        EnemySquadManager squadManager = comp.GetSquadManagerForCollab(character.collabIdx);
                                        if (squadManager == null)
                                        {
                                            Ixtarex.Log.Error("BT_Action_TargetNearest: Couldn't find squadManager!");
                                        }
                                        else
                                        {
                                            squadManager.RequestSquadUpdate(1.0f);
                                        }
                                    }
                                }

                            }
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
