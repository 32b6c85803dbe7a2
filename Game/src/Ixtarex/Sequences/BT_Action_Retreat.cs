/*
 * Runs a retreat-and-heal cycle, kept in the blackboard flags IsRetreating, IsHealing and
 * ReachedSavePoint plus its own currentlyRetreating field. When not retreating, it starts a
 * retreat only if RetreatFromTower is set, health is below half and the nearest save point is out
 * of reach; otherwise it clears the flags and fails. While retreating, it waits to come near a
 * save point or the base, then switches to healing. Healing is checked first on every Run: it
 * fails each step until health is full and the character is not running from a fight, then marks
 * the save point reached and succeeds. Init must run first, and it also resets the flags.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("Retreat", "Behaviour Tree/Actions/Combat")]
    class BT_Action_Retreat : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public bool RetreatToTower { set { retreatToTower = value; } }
        bool retreatToTower;
        [BlockPropertyAttribute]
        public bool RetreatToBase { set { retreatToBase = value; } }
        bool retreatToBase;
        [BlockPropertyAttribute]
        public bool RetreatFromTower { set { retreatFromTower = value; } }
        bool retreatFromTower;
        /// <summary>
        /// Per-block state: set to true only when a retreat starts, and cleared when the retreat
        /// turns into healing.
        /// </summary>
        bool currentlyRetreating = false;
        bool isHealing = false;

        // IBlackBoard_Assosciated variables
        Game.HealthComponent health;
        Game.CharacterComponent character;
        NavQueryComponent navQ;
        NavMeshComponent navMesh;
        Game.AreaPermissionComponent areaPermission;
        Game.BlackBoardComponent BB;

        public BT_Action_Retreat()
            : base()
        {
            retreatToTower = false;
            retreatToBase = false;
            retreatFromTower = false;
        }

        /// <summary>
        /// The base a retreat ends at: the character's spawn point on its blackboard; where it
        /// stands when it has none.
        /// </summary>
        Vector3 BasePosition()
        {
            return BB.SpawnPoint != null ? BB.SpawnPoint.WorldPosition : character.Position;
        }

        public override void Init(IScriptContext context)
        {
            character = context.requestOptionalGameObjectComponent<Game.CharacterComponent>();
            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();
            // Read once at Init; character must exist here, since it is dereferenced without a
            // check.
            areaPermission = character.AreaPermission;
            health = context.requestOptionalGameObjectComponent<Game.HealthComponent>();
            if (health == null)
            {
                Ixtarex.Log.Error("BT_Action_Retreat: Requires HealthComponent to exist! " + character.GameObject);
            }

            // Starts every owner outside a retreat.
            BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
            BB.Set(Game.BlackBoardComponent.Keys.IsHealing, false);
            BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);

            navQ = ((GameObject)context.GetScriptOwner().GetGameObject()).GetComponent<NavQueryComponent>();
            if (navQ == null)
            {
                DebugLogger.LogError("BT_Action_Retreat: Requires NavQueryComponent to exist!");
            }

            // Falls back to the global nav mesh when the owner has none.
            navMesh = ((GameObject)context.GetScriptOwner().GetGameObject()).GetComponent<NavMeshComponent>() ?? NavMeshComponent.GlobalNavMesh;
            if (navMesh == null)
            {
                DebugLogger.LogError("BT_Action_Retreat: Requires NavMeshComponent to exist!");
            }
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            isHealing = BB.GetBool(Game.BlackBoardComponent.Keys.IsHealing);

            // IsHealing is read from the blackboard on each Run, so another block that sets it
            // also puts this one in the healing state.
            if (isHealing)
            {
                if ((health.AtMax == true) && (BB.GetBool(Game.BlackBoardComponent.Keys.IsRunFromFight) == false))
                {
                    BB.Set(Game.BlackBoardComponent.Keys.IsHealing, false);
                    BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
                    BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, true);
                    result.HandleResult(true, null, null);
                    return;
                }
                else
                {
                    result.HandleResult(false, null, null);
                    return;
                }
            }

            if (currentlyRetreating)
            {
                // RetreatToTower takes precedence over RetreatToBase when both are set.
                if (retreatToTower)
                {
                    Game.CharacterComponent savePoint = character.GetCloserSavePoint();
                    if (savePoint == null)
                    {
                        // The flags are cleared, but currentlyRetreating stays true, so the next
                        // Run looks for a save point again.
                        DebugLogger.LogError("BT_Action_Retreat No Save point - no retreat and no heal!");
                        result.HandleResult();

                        BB.Set(Game.BlackBoardComponent.Keys.IsHealing, false);
                        BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
                        BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);
                    }
                    else
                    {
                        // Arrival means within two radii: radius 2 gives 16, so within 4 units.
                        if (Vector3.DistanceSq(character.Position, savePoint.Position) <= (savePoint.GetRadius() * savePoint.GetRadius() * 4.0f))
                        {
                            result.HandleResult();

                            currentlyRetreating = false;
                            BB.Set(Game.BlackBoardComponent.Keys.IsHealing, true);
                            BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
                            BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);
                        }
                        else
                        {
                            BB.Set(Game.BlackBoardComponent.Keys.IsHealing, false);
                            BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, true);
                            BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);
                            result.HandleResult(false, null, null);
                        }
                    }
                }
                else
                {
                    if (retreatToBase)
                    {
                        if (navQ != null)
                        {
                            // Both zones use the same test: arrival is a squared distance below 5,
                            // about 2.24 units. With no spawn point, BasePosition is the
                            // character's own position, so this succeeds on the first retreating
                            // step.
                            if (areaPermission.MovementZone == MapZone.PlayerZone)
                            {
                                if (Vector3.DistanceSq(character.Position, BasePosition()) < 5.0f)
                                {
                                    currentlyRetreating = false;
                                    BB.Set(Game.BlackBoardComponent.Keys.IsHealing, true);
                                    BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
                                    BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);
                                    result.HandleResult(true, null, null);
                                }
                                else
                                {
                                    BB.Set(Game.BlackBoardComponent.Keys.IsHealing, false);
                                    BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, true);
                                    BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);
                                    result.HandleResult(false, null, null);
                                }
                            }
                            else
                            {

                                if (Vector3.DistanceSq(character.Position, BasePosition()) < 5.0f)
                                {
                                    currentlyRetreating = false;
                                    BB.Set(Game.BlackBoardComponent.Keys.IsHealing, true);
                                    BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
                                    BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);
                                    result.HandleResult(true, null, null);
                                }
                                else
                                {
                                    BB.Set(Game.BlackBoardComponent.Keys.IsHealing, false);
                                    BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, true);
                                    BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);
                                    result.HandleResult(false, null, null);
                                }
                            }
                        }
                        else
                        {
                            // Without a nav query there is no travel: the block switches straight
                            // to healing and succeeds.
                            currentlyRetreating = false;
                            BB.Set(Game.BlackBoardComponent.Keys.IsHealing, true);
                            BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
                            BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);
                            result.HandleResult(true, null, null);
                        }
                    }
                    else
                    {
                        // With neither RetreatToTower nor RetreatToBase set, the character heals
                        // where it stands.
                        currentlyRetreating = false;
                        BB.Set(Game.BlackBoardComponent.Keys.IsHealing, true);
                        BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
                        BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);
                        result.HandleResult(true, null, null);
                    }
                }
            }
            else
            {
                // A health ratio of 0.4 qualifies; exactly 0.5 does not.
                bool MustRetreat = (health.HealthRatio < 0.5f);

                if (retreatFromTower)
                {
                    if (MustRetreat)
                    {
                        Game.CharacterComponent savePoint = character.GetCloserSavePoint();
                        if (savePoint != null)
                        {
                            // Starts only beyond √2 radii, so a character already at a save point
                            // does not start a retreat: radius 2 gives 8, about 2.83 units.
                            if (Vector3.DistanceSq(character.Position, savePoint.Position) > (savePoint.GetRadius() * savePoint.GetRadius() * 2.0f))
                            {
                                currentlyRetreating = true;

                                BB.Set(Game.BlackBoardComponent.Keys.IsHealing, false);
                                BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, true);
                                BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);

                                result.HandleResult(true, null, null);
                                return;
                            }
                        }
                    }
                }

                // Every case that does not start a retreat clears all three flags and fails.
                BB.Set(Game.BlackBoardComponent.Keys.IsHealing, false);
                BB.Set(Game.BlackBoardComponent.Keys.IsRetreating, false);
                BB.Set(Game.BlackBoardComponent.Keys.ReachedSavePoint, false);
                result.HandleResult(false, null, null);
                return;
            }
        }
    }
}
