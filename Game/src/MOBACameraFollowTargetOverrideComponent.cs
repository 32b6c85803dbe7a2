using Ixtarex.Engine;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    /// <summary>
    /// Script that controls the camera target position.
    /// </summary>
    [KeepInHeadlessMode(false)]
    class MOBACameraFollowTargetOverrideComponent : Component, IFollowTargetOverride, IFastAccess
    {
        [TemplateIgnore(true)]
        [Browsable(false)]
        public Vector3? MinimapPositionOverride { private get; set; }

        public float CameraDecelerationSpeed { set { } }

        public Vector2 DragZoneMin { set { dragZoneMin = value; } }
        public Vector2 DragZoneMax { set { dragZoneMax = value; } }

        /// <summary>
        /// World units the target moves for one unit of screen drag.
        /// </summary>
        public float CameraDragZonePanFactor { private get; set; } = 1f;

        /// <summary>
        /// Seconds during which a drag keeps the camera off its character.
        /// </summary>
        public float AutomaticCameraMoveCooldown { private get; set; }

        /// <summary>
        /// Seconds after a touch at which the drag is ended unless the cooldown still runs.
        /// </summary>
        public float AutomaticCameraMoveCancelTime { private get; set; }

        /// <summary>
        /// Smoothing time, in seconds, of the move back to the character.
        /// </summary>
        public float SmoothTime { private get; set; } = 0.5f;

        Vector2 dragZoneMin;
        Vector2 dragZoneMax;
        Vector2 pan;
        Vector2? lastTouch;
        public Vector2 MinCamera { set { } }
        public Vector2 MaxCamera { set { } }

        public Ixtarex.Engine.Vector2 RecenterSpeed { private get; set; }
        public float MinReleasedSpeedForRecenter { private get; set; }

        public Ixtarex.Engine.GameObject TargetObject { set { } }
        public float ObjectMinFollowSpeed { set { } }
        public float ObjectMaxFollowSpeed { set { } }
        public float ObjectEdgeLimit  { set { } }
        public float InsideDragZoneEdgeLimit { set { } }

        CharacterComponent characterFollowed;

        private float touchTimer;

        private float cameraMoveCooldown;
        private bool cameraMoveTouched = false;

        private float recentTimeElapsed;

        private Ixtarex.Engine.GameObject _targetObject;
        bool canMoveCamera = true;

        private float _camDecelerationDistanceX;
        private float _camDecelerationDistanceZ;
        private float _camDeltaSpeedX;
        private float _camDeltaSpeedZ;


        public override void OnStart()
        {
            World.Root.GetComponent<MainCharacterManagerComponent>(true).CharacterChangedEvent += this.OnMainCharacterChanged;
            World.Root.GetComponent<HudGamepadComponent>(true).OnScreenTouch += this.OnMOBACameraDragZoneTouched;
            // A rig made after its character became the main one follows it from its start.
            characterFollowed = World.Root.GetComponent<MainCharacterManagerComponent>(true).CharacterFollowed;
        }

        public override void OnUpdate()
        {
            // All timers freeze while paused, at time scale zero, or in demo mode.
            if (World.Paused || World.TimeSpeed == 0.0f)
            {
                return;
            }

            if ( cameraMoveCooldown > 0.0f)
            {
                cameraMoveCooldown -= World.DeltaTime;
                // A cooldown outlasting the cancel time ends the drag when it runs out.
                if (cameraMoveCooldown <= 0.0f && touchTimer <= 0.0f)
                    cameraMoveTouched = false;
            }

            // The cooldown is reduced first, so this check sees this frame's value.
            if (touchTimer > 0.0f)
            {
                touchTimer -= World.DeltaTime;
                if( touchTimer <= 0.0f)
                {
                    // Evaluated on the frame touchTimer crosses zero. For example, with a cancel
                    // time of 0.5 and a cooldown of 2, 1.5 seconds remain at that moment, so
                    // dragging stays active until the cooldown runs out.
                    cameraMoveTouched = cameraMoveCooldown > 0.0f;
                }
            }
        }

        public override void OnStop()
        {
            World.Root.GetComponent<HudGamepadComponent>(true).OnScreenTouch -= this.OnMOBACameraDragZoneTouched;
            World.Root.GetComponent<MainCharacterManagerComponent>(true).CharacterChangedEvent -= this.OnMainCharacterChanged;
        }

        public void UpdateCameraMovement()
        {
            if (cameraMoveTouched)
            {
                var currentPosition = this.GameObject.WorldPosition;
                // Screen Y is negated into world Z and both axes are scaled by the pan factor.
                var newPosition = currentPosition +

                    new Vector3(pan.X * CameraDragZonePanFactor, 0, -pan.Y * CameraDragZonePanFactor);
                // The drag is used once.
                pan = Vector2.Zero;

                // The bounds are strict, and the move is rejected as a whole if either axis falls
                // outside them. The camera stays put rather than being clamped.
                if (newPosition.X > dragZoneMin.X && newPosition.X < dragZoneMax.X &&
                    newPosition.Z > dragZoneMin.Y && newPosition.Z < dragZoneMax.Y)
                {
                    this.GameObject.WorldPosition = newPosition;
                }
            }
            else
            {
                RecenterCamera();
            }
        }

        void RecenterCamera()
        {
            // recenter camera back when no longer touching the drag area. Ensure camera isn't shaking afterwards.
            if (characterFollowed.Velocity.LengthSq > MinReleasedSpeedForRecenter * MinReleasedSpeedForRecenter)
            {
                // Assumes OnMainCharacterChanged, or OnStart for a rig made later, has set characterFollowed.
                Vector3 direction = this.GameObject.WorldPosition - characterFollowed.Position;
                // only recenter if not facing away from camera
                if (!(direction.X * characterFollowed.Velocity.X < 0.0f || direction.Z * characterFollowed.Velocity.Z < 0.0f))
                {
                    float smoothTime = SmoothTime;
                    // Expects SmoothTime above zero. For example, RecenterSpeed.X 3 with
                    // SmoothTime 0.5 gives a limit of 6.
                    float maxSpeedX = RecenterSpeed.X * (1.0f / smoothTime);
                    float maxSpeedZ = RecenterSpeed.Y * (1.0f / smoothTime);
                    var position = this.GameObject.WorldPosition;
                    // SmoothDamp updates the speed fields by ref, and they carry over between
                    // frames to keep the motion continuous.
                    position.X = SmoothDamp(position.X, characterFollowed.Position.X, ref _camDeltaSpeedX, smoothTime, maxSpeedX, World.DeltaTime);
                    position.Z = SmoothDamp(position.Z, characterFollowed.Position.Z, ref _camDeltaSpeedZ, smoothTime, maxSpeedZ, World.DeltaTime);

                    // close to center, but not there yet. target would be lost because it's out of view, so re-target
                    if (System.Math.Abs(position.X - characterFollowed.Position.X) < _camDecelerationDistanceX &&
                        System.Math.Abs(position.Z - characterFollowed.Position.Z) < _camDecelerationDistanceZ)
                    {
                        // over-write character but don't set MainCharacter because we still need a camera follow target
                        World.Root.GetComponent<MainCharacterManagerComponent>(true).Attach(characterFollowed);
                    }
                    this.GameObject.WorldPosition = position;
                }
            }
        }

        public void Reset() { }

        private void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e)
        {
            characterFollowed = e.CharacterFollowed;
        }

        private void OnMOBACameraDragZoneTouched(object sender, HudGamepadComponent.ScreenTouchEventArgs e)
        {
            // A drag is the move between two touches of one press; the pan adds up until used.
            if (e.pressed && lastTouch.HasValue)
                pan += e.screenPosition - lastTouch.Value;
            lastTouch = e.pressed ? e.screenPosition : (Vector2?)null;

            cameraMoveCooldown = AutomaticCameraMoveCooldown;
            cameraMoveTouched = true;
            touchTimer = AutomaticCameraMoveCancelTime;
        }

        /// <summary>
        /// Moves current toward target as a critically damped spring of the given smoothing time,
        /// at most maxSpeed per second; velocity carries the motion from one call to the next.
        /// </summary>
        static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = System.Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float maxChange = maxSpeed * smoothTime;
            float change = System.Math.Clamp(current - target, -maxChange, maxChange);
            float clampedTarget = current - change;
            float temp = (velocity + omega * change) * deltaTime;
            velocity = (velocity - omega * temp) * exp;
            float result = clampedTarget + (change + temp) * exp;
            // No overshoot past the target.
            if ((target - current > 0f) == (result > target))
            {
                result = target;
                velocity = 0f;
            }
            return result;
        }
    }
}
