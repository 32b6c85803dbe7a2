/*
 * Steers a character toward a point stored on its blackboard by writing Forward and Turn into its
 * CharacterInputComponent, one step per Run. Run reads the point under the MoveTo key. It succeeds
 * and zeroes the input once the character is within CloseDistance of that point, or once the point
 * lies within FinalDestinationCloseDistance of an optional final destination. Otherwise it snaps
 * the heading to the dominant axis, faces the character left or right and reports false for the
 * step. Components come from Init inside a tree, or from StandaloneInit, after which CanUpdate and
 * Update drive the block directly. A later stage computes a speed-scaled direction, bending it
 * around towers when tower avoidance applies.
 */
using Game;
using System;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Math = System.Math;

namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("MoveTo", "Behaviour Tree/Actions/Movement")]
    class BT_Action_MoveTo : BT_ActionBlock
    {
        /// <summary>
        /// Blackboard key of the Vector3 to walk to; Run fails at once while this key is unset or
        /// holds no Vector3. The properties here are write-only and only feed the fields beside
        /// them.
        /// </summary>
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys MoveTo { set { moveToKey = value; } }
        Game.BlackBoardComponent.Keys moveToKey = Game.BlackBoardComponent.Keys.None;
        /// <summary>
        /// Optional key; when it holds a Vector3, Run succeeds as soon as the current target is
        /// within FinalDestinationCloseDistance of it, measured on X and Z.
        /// </summary>
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys FinalDestination { set { finalDestinationKey = value; } }
        Game.BlackBoardComponent.Keys finalDestinationKey = Game.BlackBoardComponent.Keys.None;

        [BlockPropertyAttribute]
        public float Speed { set { moveSpeed = value; } }
        float moveSpeed;
        [BlockPropertyAttribute]
        public float MinSpeed { set { minSpeed = value; } }
        float minSpeed;

        /// <summary>
        /// Arrival radius on the X/Y distance to the target; at the default 0 only an exact hit
        /// counts, so the character stops only when target and position coincide in X and Y.
        /// </summary>
        [BlockPropertyAttribute]
        public float CloseDistance { set { closeDistance = value; } }
        float closeDistance;
        [BlockPropertyAttribute]
        public float FinalDestinationCloseDistance { set { finalDestinationCloseDistance = value; } }
        float finalDestinationCloseDistance;
        [BlockPropertyAttribute]
        public float DistanceMaxForSameDestination { set { distanceMaxForSameDestination = value; } }
        float distanceMaxForSameDestination;
        /// <summary>
        /// Added to each tower's collider radius during avoidance, and used as the divisor of
        /// FinalDestinationCloseDistance when scaling speed; with the default 0 that ratio follows
        /// float rules, giving infinity, or NaN when both are 0.
        /// </summary>
        [BlockPropertyAttribute]
        public float Decel { set { decel = value; } }
        float decel;
        [BlockPropertyAttribute]
        public bool AvoidTowers { set { avoidTowers = value; } }
        bool avoidTowers;
        [BlockPropertyAttribute]
        public bool StopAutoAttack { set { stopAutoAttack = value; } }
        bool stopAutoAttack;
        bool forceDefaultSpeed;

        /// <summary>
        /// Filled by Init or InitComponents; Run reads BB before any null check, so one of them
        /// must have found a blackboard before the first Run.
        /// </summary>
        Game.BlackBoardComponent BB;
        Game.CharacterComponent character;
        Game.CharacterInputComponent charInput;
        Game.GridComponent grid;

        /// <summary>
        /// Used on both success paths so the character does not keep driving after arriving.
        /// </summary>
        private void stopCharacter()
        {
            charInput.Writer.Forward = 0.0f;
            charInput.Writer.Turn = 0.0f;
        }

        /// <summary>
        /// Resets every field to the same defaults the initializers give; a block that is never
        /// configured has a 0 close distance and a 0 speed.
        /// </summary>
        public BT_Action_MoveTo()
            : base()
        {
            moveToKey = Game.BlackBoardComponent.Keys.None;
            finalDestinationKey = Game.BlackBoardComponent.Keys.None;
            moveSpeed = 0.0f;
            minSpeed = 0.0f;
            closeDistance = 0.0f;
            finalDestinationCloseDistance = 0.0f;
            distanceMaxForSameDestination = 0.0f;
            decel = 0.0f;
            avoidTowers = false;
            stopAutoAttack = false;
            forceDefaultSpeed = false;
        }

        /// <summary>
        /// Only a missing grid is logged; the blackboard, character and input may stay null, and
        /// Run checks only the input.
        /// </summary>
        public override void Init(IScriptContext context)
        {
            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();

            character = context.requestOptionalGameObjectComponent<Game.CharacterComponent>();
            charInput = context.requestOptionalGameObjectComponent<Game.CharacterInputComponent>();

            grid = context.requestOptionalGameObjectComponent<Game.GridComponent>();
            if (grid == null)
            {
                DebugLogger.LogError("BT_MoveTo: Requires GridComponent to exist!");
            }
        }

        /// <summary>
        /// Lets code outside a behaviour tree reuse the block: the keys and minSpeed come from the
        /// caller, components are read straight from gameObject, and the distances are fixed, with
        /// 0.2 as the same-destination gap. Speed, tower avoidance and StopAutoAttack keep their
        /// constructor values of 0 and false.
        /// </summary>
        public void StandaloneInit(GameObject gameObject, Game.BlackBoardComponent.Keys moveTo, Game.BlackBoardComponent.Keys finalDestination, float minSpeed)
        {
            moveToKey = moveTo;
            finalDestinationKey = finalDestination;
            this.minSpeed = minSpeed;
            InitComponents(gameObject);
            closeDistance = 0.0f;
            finalDestinationCloseDistance = 0.0f;
            distanceMaxForSameDestination = 0.2f;
            decel = 0.0f;
        }

        /// <summary>
        /// A standalone MoveTo (StandaloneInit) still has a destination on the blackboard.
        /// </summary>
        public bool CanUpdate()
        {
            return BB != null && charInput != null && BB.IsSet(moveToKey);
        }

        /// <summary>
        /// One step of a standalone MoveTo, outside a tree (context may be null): once the step
        /// succeeds (arrived) or fails (no target), the destination is dropped, so CanUpdate ends.
        /// </summary>
        public void Update(IScriptContext context)
        {
            // Run gets a null connection here; the destination is removed only when the step ended
            // in Success or Failure.
            var result = new RunResult();
            Run(null, context, result);
            if (result.FlowResult == RunResult.Success || result.FlowResult == RunResult.Failure)
                BB.RemoveKnowledge(moveToKey);
        }

        /// <summary>
        /// A CharacterInputComponent is created when none exists.
        /// </summary>
        private void InitComponents(GameObject gameObject)
        {
            // Unlike Init, reads components straight from the object and adds an input component
            // when none exists.
            BB = (gameObject.GetComponent<Game.BlackBoardComponent>());
            character = (gameObject.GetComponent<Game.CharacterComponent>());

            charInput = gameObject.GetComponent<Game.CharacterInputComponent>();
            if (charInput == null)
            {
                charInput = gameObject.AddComponent<Game.CharacterInputComponent>();
            }

            grid = gameObject.GetComponent<Game.GridComponent>();
            if (grid == null)
            {
                DebugLogger.LogError("BT_MoveTo: Requires GridComponent to exist!");
            }
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Order of checks: the key must be set, an input component must exist and the value
            // must read as a Vector3; each failure reports false without touching the input.
            if (!BB.IsSet(moveToKey))
            {
                result.HandleResult(false, null, null);
                return;
            }

            if (charInput == null)
            {
                result.HandleResult(false, null, null);
                return;
            }

            Vector3? currentTarget = BB.GetVector3(moveToKey);
            if (currentTarget.HasValue == false)
            {
                result.HandleResult(false, null, null);
                return;
            }

            // The final destination is optional; without it this early exit is skipped and the
            // move continues.
            Vector3? finalDestination = BB.GetVector3(finalDestinationKey);
            if (finalDestination.HasValue == true)
            {
                if (Vector2.Distance(finalDestination.Value.Sizzle.XZ, currentTarget.Value.Sizzle.XZ) <= finalDestinationCloseDistance)
                {
                    result.HandleResult(true, null, null);
                    stopCharacter();
                    return;
                }
            }

            // Z is dropped, so distance is measured in X/Y: character (0,0,5) and target (3,4,0)
            // give (3,4,0) and a distance of 5.
            Vector3 vectorToTarget = currentTarget.Value - character.Position;
            vectorToTarget.Z = 0.0f;

            Vector3 vectorTarget = new Vector3();

            float distance = vectorToTarget.Length;
            if (distance <= closeDistance)
            {
                //stop it.
                stopCharacter();
                result.HandleResult(true, null, null);
            }
            else
            {
                //set it moving!
                if (stopAutoAttack == true)
                {
                    // Each moving step sets the character's auto-attack stop flag; nothing here
                    // clears it.
                    if (character == null)
                    {
                        DebugLogger.LogError("BT_MoveTo: No CharacterComponent!");
                    }
                    else
                    {
                        character.experiment_StopAutoAttack = true;
                    }
                }

                // Snaps the heading to the dominant axis: (3,4) becomes (0,1), (-5,2) becomes
                // (-1,0), and a tie such as (2,2) goes to the Y branch and becomes (0,1).
                vectorTarget = vectorToTarget;
                if (Math.Abs(vectorTarget.X) > Math.Abs(vectorTarget.Y))
                {
                    if (vectorTarget.X > 0.0f)
                    {
                        vectorTarget.X = 1.0f;
                        vectorTarget.Y = 0.0f;
                    }
                    else
                    {
                        vectorTarget.X = -1.0f;
                        vectorTarget.Y = 0.0f;
                    }
                }
                else
                {
                    if (vectorTarget.Y > 0.0f)
                    {
                        vectorTarget.Y = 1.0f;
                        vectorTarget.X = 0.0f;
                    }
                    else
                    {
                        vectorTarget.Y = -1.0f;
                        vectorTarget.X = 0.0f;
                    }
                }

                // The character only ever faces -X or +X; a pure Y heading (X = 0) faces +X.
                if (vectorTarget.X < 0)
                {
                    character.GameObject.WorldRotation = Quaternion.LookAt(new Vector3(-1, 0, 0));
                }
                else
                {
                    character.GameObject.WorldRotation = Quaternion.LookAt(new Vector3(1, 0, 0));
                }

                // Forward is always full and Turn is the snapped X, so Turn is -1, 0 or 1.
                charInput.Writer.Forward = 1.0f;
                charInput.Writer.Turn = vectorTarget.X;

                // With forceDefaultSpeed false, this branch runs unless tower avoidance is on and
                // a final destination exists; that pair takes the else branch.
                if (((forceDefaultSpeed == false) && (avoidTowers == false)) || (finalDestination.HasValue == false))
                {
                    if (character != null)
                    {
                        if (grid == null)
                        {
                            DebugLogger.LogError("BT_MoveTo: No grid component!");
                        }
                        else
                        {
                            // The scale is character.MoveSpeed over the chosen reference speed: a
                            // MoveSpeed of 2 against a Speed of 4 halves vectorTarget, and a
                            // reference of 0 or less leaves it unscaled.
                            NavMesh.ExtentInfo extentInfo = grid.ExtentInfo;
                            float maxSpeed = NavMesh.GetExtentDefaultSpeed(extentInfo);

                            if (forceDefaultSpeed == false)
                            {
                                maxSpeed = moveSpeed;
                            }
                            else
                            {
                                maxSpeed = NavMesh.GetExtentMaxSpeed(extentInfo);
                                // Overwrites decel for every later step too, not just this one.
                                decel = finalDestinationCloseDistance;
                            }

                            if (maxSpeed > 0.0f)
                            {
                                float scale = character.MoveSpeed / maxSpeed;

                                vectorTarget.X *= scale;
                                vectorTarget.Y *= scale;
                            }
                        }

                    }
                    else
                    {
                        DebugLogger.LogError("BT_MoveTo: No character!");
                    }
                }
                else
                {
                    if (grid != null)
                    {
                        if (finalDestination.HasValue == false)
                        {
                            DebugLogger.LogError("BT_MoveTo: No FinalDestination!");
                        }
                        else
                        {
                            Game.AreaPermissionComponent areaPermission = character.AreaPermission;
                            if (areaPermission == null)
                            {
                                DebugLogger.LogError("BT_MoveTo: No AreaPermission!");
                            }
                            else
                            {
                                MapZone movementZone = areaPermission.MovementZone;
                                NavMesh.ExtentInfo extentInfo;

                                if (avoidTowers == false)
                                {
                                    extentInfo = grid.ExtentInfo;
                                    float distSqr = Vector3.DistanceSq(currentTarget.Value, finalDestination.Value);

                                    // Only gaps above zero and within
                                    // DistanceMaxForSameDestination qualify. The new minSpeed
                                    // stays for later steps: Speed 4,
                                    // FinalDestinationCloseDistance 0.5 and a gap of 0.5 give 4 ×
                                    // 0.5 / 0.5 = 4.
                                    if ((distSqr <= (distanceMaxForSameDestination * distanceMaxForSameDestination)) && (distSqr > 0.0f))
                                    {
                                        minSpeed = moveSpeed * (finalDestinationCloseDistance / (float)System.Math.Sqrt((float)distSqr));
                                    }
                                }
                                else
                                {
                                    extentInfo = grid.ExtentInfo;
                                    MapExtent mapExtent;

                                    // Player and enemy zones use their own extent; any other zone
                                    // uses the full map.
                                    if (movementZone == MapZone.PlayerZone)
                                    {
                                        mapExtent = extentInfo.PlayerMapExtent;
                                    }
                                    else
                                    {
                                        if (movementZone == MapZone.EnemyZone)
                                        {
                                            mapExtent = extentInfo.EnemyMapExtent;
                                        }
                                        else
                                        {
                                            mapExtent = extentInfo.FullMapExtent;
                                        }
                                    }

                                    if (mapExtent.avoidTowers != null)
                                    {
                                        // Starts from the direction from the current target to the
                                        // final destination in X/Y. For each tower whose circle of
                                        // radius colliderRadius + decel the ray meets, the
                                        // direction is replaced by a detour. The ray itself is not
                                        // updated, so each hit recomputes from its own hit point
                                        // and the last tower hit in the list decides.
                                        Vector3 vectorToFinal = finalDestination.Value - currentTarget.Value;
                                        vectorToFinal.Z = 0.0f;

                                        Ray rayToFinal = new Ray(currentTarget.Value, vectorToFinal.Normalized);

                                        Vector3 towerHit;
                                        for (int i = 0; i != mapExtent.avoidTowers.Count; ++i)
                                        {
                                            float collRadius = mapExtent.avoidTowers[i].colliderRadius + decel;
                                            if (Geometry.Intersects(rayToFinal, mapExtent.avoidTowers[i].spawnPos, collRadius * collRadius, out towerHit) == true)
                                            {
                                                vectorToFinal = towerHit - currentTarget.Value;
                                                vectorToFinal.Z = 0.0f;
                                                vectorToFinal.Normalize();
                                                vectorToFinal.X *= 1.35f;
                                                vectorToFinal.Y *= 1.35f;


                                                Vector3 rotVector = vectorToFinal;
                                                rotVector.Z = 0;
                                                rotVector.Normalize();

                                                // The detour is the direction to the hit point,
                                                // stretched by 1.35, plus a sideways push of
                                                // collRadius along (-y, x), then normalized: heading
                                                // (1,0) and collRadius 2 give (1.35,0) + (0,2) =
                                                // (1.35,2), about (0.56,0.83).
                                                Vector3 perpVector = new Vector3(-rotVector.Y, rotVector.X, 0.0f);
                                                perpVector.Z = 0;
                                                perpVector.Normalize();

                                                perpVector.X *= collRadius;
                                                perpVector.Y *= collRadius;

                                                vectorToFinal += perpVector;

                                                vectorToFinal.Normalize();
                                            }
                                        }

                                            if (forceDefaultSpeed == false)
                                            {
                                            // The reference speed is Speed ×
                                            // FinalDestinationCloseDistance / decel, floored at
                                            // minSpeed: Speed 4, a close distance of 1 and decel 2
                                            // give 2. With minSpeed 3 it becomes 3, and a
                                            // character MoveSpeed of 6 then scales the direction
                                            // by 2.
                                            float maxSpeed = moveSpeed;
                                            maxSpeed *= (finalDestinationCloseDistance / decel);


                                            if (maxSpeed < minSpeed)
                                            {
                                                maxSpeed = minSpeed;
                                            }

                                            if (maxSpeed > 0.0f)
                                            {
                                                float scale = character.MoveSpeed / maxSpeed;

                                                vectorTarget.X = (vectorToFinal.X * scale);
                                                vectorTarget.Y = (vectorToFinal.Y * scale);
                                            }
                                        }
                                        else
                                        {
                                            // Allies floor the extent's max speed at the player
                                            // default and others at the general default; minSpeed
                                            // then applies as in the other branch.
                                            float maxSpeed = NavMesh.GetExtentMaxSpeed(extentInfo);
                                            float defaultSpeed = 0.0f;

                                            if (character.Faction != null && character.Faction.Type == FactionType.Ally)
                                            {
                                                defaultSpeed = NavMesh.GetExtentDefaultSpeedPlayers(extentInfo);
                                            }
                                            else
                                            {
                                                defaultSpeed = NavMesh.GetExtentDefaultSpeed(extentInfo);
                                            }

                                            maxSpeed *= (finalDestinationCloseDistance / decel);

                                            if (maxSpeed < defaultSpeed)
                                            {
                                                maxSpeed = defaultSpeed;
                                            }

                                            if (maxSpeed < minSpeed)
                                            {
                                                maxSpeed = minSpeed;
                                            }

                                            if (maxSpeed > 0.0f)
                                            {
                                                float scale = character.MoveSpeed / maxSpeed;

                                                vectorTarget.X = (vectorToFinal.X * scale);
                                                vectorTarget.Y = (vectorToFinal.Y * scale);
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        DebugLogger.LogError("BT_MoveTo: No grid!");
                    }
                }

                // Any step that is still moving reports false, so the caller has to run the block
                // again until one of the success paths is reached.
                result.HandleResult(false, null, null);
            }
        }
    }
}
