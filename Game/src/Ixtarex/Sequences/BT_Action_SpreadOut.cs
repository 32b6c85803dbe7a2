/*
 * Drives a character's steering state each Run. Run reads spawner spots from the blackboard and
 * resets the target speed near them, pulls the character back onto the nav mesh when it stands
 * outside it, and ramps the target speed toward the character's MoveSpeed. While that target
 * exceeds the steering state's real speed, it turns the character by a random angle off its
 * average push force and writes speed scales into CharacterSteeringState. Init must run first to
 * resolve the grid, the nav mesh and the level's GameplayComponent.
 */
using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Game;
using Math = System.Math;
using WorldUtils = Game;

namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("SpreadOut", "Behaviour Tree/Actions/Movement")]
    class BT_Action_SpreadOut : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public float MaxSpeed { set { maxSpeed = value; } }
        /// <summary>
        /// Acceleration per second: each Run changes a speed by Accel × DeltaTime, so 0.1 × 0.5
        /// gives 0.05.
        /// </summary>
        [BlockPropertyAttribute]
        public float Accel { set { accel = value; } }
        [BlockPropertyAttribute]
        public float MaxDecel { set { maxDecel = value; } }
        [BlockPropertyAttribute]
        public float AngularSpeedForMaxDecel { set { angularSpeedForMaxDecel = value; } }

        Game.CharacterComponent character;
        Game.BlackBoardComponent BB;

        NavMeshComponent nav;
        GridComponent grid;
        AreaPermissionComponent areaPermission;
        GameplayComponent gameplayCmp;
        /// <summary>
        /// Target speed, kept between Runs; realSpeed in the steering state ramps toward it.
        /// </summary>
        private float currentSpeed;
        private static GameRandom random = new GameRandom();

        /// <summary>
        /// The character's input, steering and speed control, which the action drives.
        /// </summary>
        Game.CharacterInputComponent charInput { get { return character.Input; } }
        CharacterSteeringState charSteeringState { get { return character.SteeringState; } }
        CharacterSpeedControl speedControl { get { return character.SpeedControl; } }

        /// <summary>
        /// Where the character means to go: its move input, X to the right, Y up or down the map.
        /// </summary>
        Vector3 speedControlIntention { get { return new Vector3(character.MoveInput.X, character.MoveInput.Y, 0.0f); } }

        float accel;
        float maxSpeed;
        float maxDecel;
        float angularSpeedForMaxDecel;

        public BT_Action_SpreadOut()
            : base()
        {
            currentSpeed = 0.0f;
            accel = 0.1f;
            maxSpeed = 3.0f;
            maxDecel = 0.3f;
            angularSpeedForMaxDecel = 1.5f;
        }

        public override void Init(IScriptContext context)
        {
            character = context.requestOptionalGameObjectComponent<Game.CharacterComponent>();
            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();

            // Without its own, the character walks its level's grid and nav mesh.
            grid = context.requestOptionalGameObjectComponent<Game.GridComponent>() ?? character.grid;
            // Falls back to the global nav mesh when the owner has none.
            nav = context.requestOptionalGameObjectComponent<NavMeshComponent>() ?? NavMeshComponent.GlobalNavMesh;

            // The level's GameplayComponent must exist at Init. Its random source is used when the
            // character has no RandomGeneratorComponent.
            gameplayCmp = ((GameObject)context.GetScriptOwner().GetGameObject()).World.Root.GetComponent<GameplayComponent>(true);
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            const float DIR_SPREAD_AMOUNT = 1.0f;
            const float SLOWDOWN_EPS = 0.10f;
            const float SPREAD_RANGE_MIN = 2.0f;

            NavMesh.ExtentInfo extentInfo = grid.ExtentInfo;
            MapExtent mapExtent = extentInfo.FullMapExtent;
            if (character.Faction?.Type == FactionType.Ally) mapExtent = extentInfo.PlayerMapExtent;
            else if (character.Faction?.Type == FactionType.Enemy) mapExtent = extentInfo.EnemyMapExtent;

            // The spawner spots come from the blackboard found for the character's object, not
            // from the BB field.
            BlackBoardComponent cbb = BlackBoardComponent.GetBBFor(character.GameObject);

            // The zone under the character picks the key family: CC_Spot_ plus the spawner number
            // in the player zone, CC_SpotE_ elsewhere; spawners without a stored point are
            // skipped.
            MapExtent fromAnExtent = NavMesh.GetMapExtentZone(extentInfo, character.GameObject.WorldPosition);
            Game.ILevelBuilder levelBuilder = LevelBuilderManager.GetLevelBuilderComponentForRuntime();

            if (levelBuilder != null)
            {
                string bbKey;
                foreach (int s in levelBuilder.GetSpawners())
                {
                    if (fromAnExtent.mapZone == MapZone.PlayerZone)
                        bbKey = "CC_Spot_" + s.ToString();
                    else bbKey = "CC_SpotE_" + s.ToString();

                    Vector3? key = cbb.GetVector3(bbKey);
                    if (key == null)
                        continue;

                    // dist is measured from the character's edge. Under 0.1, currentSpeed becomes
                    // 3 - 2 / min(dist, 2): a dist of 0.05 gives -37, which keeps the character
                    // standing while the ramp climbs back, and an overlap of -0.5 gives 7. A later
                    // spawner in the list overrides an earlier one.
                    float dist = Vector3.Distance(character.GameObject.WorldPosition, (Vector3)key) - character.GetRadius();
                    if (dist < SLOWDOWN_EPS)
                    {
                        currentSpeed = ((-SPREAD_RANGE_MIN) / (Math.Min(dist, SPREAD_RANGE_MIN))) + 3.0f;
                    }
                }
            }

            // Characters standing outside the nav mesh are pulled back. X is clamped to their
            // team's zone, then a ray is cast from there toward the real position.
            if (!nav.PointInsideNavMesh(character.GameObject.WorldPosition))
            {
                // THIS PART KEEPS ANY HEROES FROM STAYING OUTSIDE THE MOVEMENTZONE
                Vector3 clampedWorldSpacePos = new Vector3(character.GameObject.WorldPosition.X, character.GameObject.WorldPosition.Y, character.GameObject.WorldPosition.Z);

                // Only allies and enemies are clamped on X to their zone's range; other factions
                // keep their X.
                switch (character.Faction?.Type)
                {
                    case FactionType.Ally:
                        clampedWorldSpacePos.X = Math.Min(WorldUtils.WorldExtent.PLAYER_ZONE_MAX_X, character.GameObject.WorldPosition.X);
                        clampedWorldSpacePos.X = Math.Max(WorldUtils.WorldExtent.PLAYER_ZONE_MIN_X, clampedWorldSpacePos.X);
                        break;

                    case FactionType.Enemy:
                        clampedWorldSpacePos.X = Math.Min(WorldUtils.WorldExtent.ENEMY_ZONE_MAX_X, character.GameObject.WorldPosition.X);
                        clampedWorldSpacePos.X = Math.Max(WorldUtils.WorldExtent.ENEMY_ZONE_MIN_X, clampedWorldSpacePos.X);
                        break;
                }

                Ray ray = new Ray(clampedWorldSpacePos,
                                    Vector3.Normalize(character.GameObject.WorldPosition - clampedWorldSpacePos));


                Vector3 castHitPos;
                // Only the ray's origin, the clamped point, is projected, and the result replaces
                // the character's position directly.
                castHitPos = NavMeshComponent.ProjectPointOnNavMesh(nav, ray.Origin);
                character.GameObject.WorldPosition = castHitPos;
            }


            //Update Speed

            float maxSpeed = character.MoveSpeed;
            // Ramps toward MoveSpeed without overshoot: from 0, with Accel 0.1 and DeltaTime 1,
            // the target is 0.1 after one Run.
            if (currentSpeed < maxSpeed)
            {
                currentSpeed = Math.Min(currentSpeed + accel * context.DeltaTime, maxSpeed);
            }
            else if (currentSpeed > maxSpeed)
            {
                currentSpeed = Math.Max(currentSpeed - accel * context.DeltaTime, maxSpeed);
            }
            else if (currentSpeed > 0.0f)
            {
                //SPEED IS OK - SHOULD CHECK CONTROL (IN CASE THE CONTROL WENT BELOW 0

                if (charSteeringState.currentForwardSpeed <= 0.0f)
                {
                    // When the target speed is already reached and positive, a steering forward
                    // speed at or below 0 is lifted to 0.01.
                    charSteeringState.currentForwardSpeed = 0.01f;
                }
            }


            //Update rotation specifics
            charSteeringState.realForwardSpeed = 0.0f;
            // The directional real speeds are zeroed on every Run.
            charSteeringState.realBackSpeed = 0.0f;
            charSteeringState.realLeftSpeed = 0.0f;
            charSteeringState.realRightSpeed = 0.0f;

            // When the target is not above the real speed, the character takes the standing pose
            // and the real speed drops to the target at once, without a ramp.
            if (currentSpeed <= charSteeringState.realSpeed)
            {
                charSteeringState.standingScale = 1.0f;
                charSteeringState.fwdScale = 0.0f;
                charSteeringState.sideScale = 0.0f;
                charSteeringState.realSpeed = currentSpeed;
            }
            else
            {
                Vector3 wantedDir, currentDir;

                wantedDir = speedControlIntention;

                charInput.Writer.Forward = 1.0f;

                currentDir = character.GameObject.WorldRotation * Vector3.Front;

                const float randCenter = 0.5f;
                const float randInterval = 0.2f;


                RandomGeneratorComponent randomGeneratorCmp = character.GameObject.GetComponent<RandomGeneratorComponent>();
                if (randomGeneratorCmp == null)
                {
                    // The factor lies in [0.3, 0.696], since Next(0, 100) gives 0 to 99; a draw of
                    // 50 gives 0.3 + 0.5 × 0.4 = 0.5. The character's own generator is used when
                    // it has one.
                    charSteeringState.randomFactorForSpread = (randCenter - randInterval) + (gameplayCmp.globalRandom.Next(0, 100) / 100.0f) * 2.0f * randInterval;
                }
                else
                {
                    charSteeringState.randomFactorForSpread = (randCenter - randInterval) + (randomGeneratorCmp.random.Next(0, 100) / 100.0f) * 2.0f * randInterval;
                }

                // Angle from +X to the move input in X/Y.
                charSteeringState.wantedAngle = Vector3.CalculateAngle(new Vector3(1, 0, 0), new Vector3(wantedDir.X, wantedDir.Y, 0.0f));

                float speedDif = currentSpeed - charSteeringState.realSpeed;

                Vector3 pushForces = new Vector3(speedControl.averagePushForcesRightUpDown.X, speedControl.averagePushForcesRightUpDown.Y, 0.0f);
                Vector3 pushForcesForward = pushForces.Normalized;

                charSteeringState.pushForcesForward = pushForcesForward;


                // Rotates the unit push direction by factor × π/2, so a factor of 0.5 gives π/4,
                // or 45 degrees.
                Vector3 middleDir = pushForcesForward.Rotated(charSteeringState.randomFactorForSpread * DIR_SPREAD_AMOUNT * (float)Math.PI * 0.5f);


                charSteeringState.wantedRotation = AnimationSpeedControl.changeSpeedAccordingToMovementPlane(currentDir, middleDir);
                character.GameObject.WorldRotation = charSteeringState.wantedRotation;

                // The real speed rises by Accel × DeltaTime per Run, capped at MoveSpeed.
                if (speedDif > 0.0f)
                {
                    charSteeringState.realSpeed = Math.Min(charSteeringState.realSpeed + accel * context.DeltaTime, maxSpeed);
                }
                else if (speedDif < 0.0f)
                {
                    charSteeringState.realSpeed = Math.Max(charSteeringState.realSpeed - accel * context.DeltaTime, 0.0f);
                }

                // The scales keep their previous values while the steering state is decelerating.
                if (charSteeringState.isDecelerating == false)
                {
                    const float middleDirSpeedFactor = 0.5f;

                    float speedScaleFwd = currentSpeed;
                    float speedScaleFwdL = speedScaleFwd * 2.0f;
                    float speedScaleBack = speedScaleFwd * 3.0f;

                    // Below 0.5 the forward scale shrinks and the side and back scales grow. At
                    // 0.3, mod is 0.35, so forward is 0.65 of the speed, the forward-side speed is
                    // 4.3 times that and the back speed 6 times that; at exactly 0.5 the defaults
                    // of 2 and 3 times remain.
                    if (charSteeringState.randomFactorForSpread < 0.5f)
                    {
                        float mod = 0.35f * ((0.5f - charSteeringState.randomFactorForSpread) / randInterval);
                        speedScaleFwd *= (1.0f - mod);
                        speedScaleFwdL = speedScaleFwd * (3.0f + (2.0f + 2.0f * charSteeringState.randomFactorForSpread) * middleDirSpeedFactor * DIR_SPREAD_AMOUNT);
                        speedScaleBack = speedScaleFwd * 3.0f * (1.0f + (0.5f - charSteeringState.randomFactorForSpread) / randInterval);
                    }
                    else
                    {
                        if (charSteeringState.randomFactorForSpread > 0.5f)
                        {
                            speedScaleFwdL = speedScaleFwd * 2.0f;
                            speedScaleBack = speedScaleFwd * 3.0f;
                        }
                    }

                    // The scales are relative to currentSpeed: at factor 0.3, fwdScale is 0.65,
                    // sideScale is (2.795 - 0.65) × 0.5, about 1.07, and backScale is 3.9.
                    charSteeringState.fwdScale = speedScaleFwd / currentSpeed;
                    charSteeringState.sideScale = ((speedScaleFwdL / currentSpeed) - charSteeringState.fwdScale) * 0.5f;

                    charSteeringState.motionModelSpeed = speedScaleFwdL;
                    charSteeringState.backScale = speedScaleBack / currentSpeed;
                }
            }


            result.HandleResult();
        }
    }
}
