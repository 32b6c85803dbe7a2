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

        public Vector2 DragZoneMin { set { } }
        public Vector2 DragZoneMax { set { } }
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
            WorldEventForwarder.Subscribe<MainCharacterChangedEventArgs>(this, this.OnMainCharacterChanged);
            MOBACameraDragZoneReceiver.Instance.ScreenTouchEvent += this.OnMOBACameraDragZoneTouched;
        }

        public override void OnUpdate()
        {
            // All timers freeze while paused, at time scale zero, or in demo mode.
            if (App.IsPaused || World.TimeSpeed == 0.0f || App.Multiplayer.IsPlayerInDemoMode)
            {
                return;
            }

            if ( cameraMoveCooldown > 0.0f)
            {
                cameraMoveCooldown -= World.DeltaTime;
            }

            // The cooldown is reduced first, so this check sees this frame's value.
            if (touchTimer > 0.0f)
            {
                touchTimer -= World.DeltaTime;
                if( touchTimer <= 0.0f)
                {
                    // Re-evaluated only on the frame touchTimer crosses zero. For example, with a
                    // cancel time of 0.5 and a cooldown of 2, 1.5 seconds remain at that moment,
                    // so dragging stays active.
                    cameraMoveTouched = cameraMoveCooldown > 0.0f;
                }
            }
        }

        public override void OnStop()
        {
            MOBACameraDragZoneReceiver.Instance.ScreenTouchEvent -= this.OnMOBACameraDragZoneTouched;
            WorldEventForwarder.Unsubscribe(this);
        }

        public void UpdateCameraMovement()
        {
            if (cameraMoveTouched)
            {
                var currentPosition = this.GameObject.WorldPosition;
                // Screen Y is negated into world Z and both axes are scaled by the pan factor.
                var newPosition = currentPosition +

                    new Vector3(HUDCamera.Instance.Pan.X * db.Params.MOBA.CameraDragZonePanFactor, 0, -HUDCamera.Instance.Pan.Y * db.Params.MOBA.CameraDragZonePanFactor);

                // The bounds are strict, and the move is rejected as a whole if either axis falls
                // outside them. The camera stays put rather than being clamped.
                if (newPosition.X > db.Params.MOBA.DragZoneMinValues.X && newPosition.X < db.Params.MOBA.DragZoneMaxValues.X &&
                    newPosition.Z > db.Params.MOBA.DragZoneMinValues.Y && newPosition.Z < db.Params.MOBA.DragZoneMaxValues.Y)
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
            if (ObjectCameraComponent.Instance.SmoothTargetSpeed.LengthSq > MinReleasedSpeedForRecenter * MinReleasedSpeedForRecenter)
            {
                // Assumes OnMainCharacterChanged has already set characterFollowed.
                Vector3 direction = this.GameObject.WorldPosition - characterFollowed.Position;
                // only recenter if not facing away from camera
                if (!(direction.X * ObjectCameraComponent.Instance.SmoothTargetSpeed.X < 0.0f || direction.Z * ObjectCameraComponent.Instance.SmoothTargetSpeed.Z < 0.0f))
                {
                    float smoothTime = ObjectCameraComponent.Instance.SmoothTime;
                    // Expects SmoothTime above zero. For example, RecenterSpeed.X 3 with
                    // SmoothTime 0.5 gives a limit of 6.
                    float maxSpeedX = RecenterSpeed.X * (1.0f / smoothTime);
                    float maxSpeedZ = RecenterSpeed.Y * (1.0f / smoothTime);
                    var position = this.GameObject.WorldPosition;
                    // SmoothDamp updates the speed fields by ref, and they carry over between
                    // frames to keep the motion continuous.
                    position.X = Mathf.SmoothDamp(position.X, characterFollowed.Position.X, ref _camDeltaSpeedX, smoothTime, maxSpeedX, World.DeltaTime);
                    position.Z = Mathf.SmoothDamp(position.Z, characterFollowed.Position.Z, ref _camDeltaSpeedZ, smoothTime, maxSpeedZ, World.DeltaTime);

                    // close to center, but not there yet. target would be lost because it's out of view, so re-target
                    if (System.Math.Abs(position.X - characterFollowed.Position.X) < _camDecelerationDistanceX &&
                        System.Math.Abs(position.Z - characterFollowed.Position.Z) < _camDecelerationDistanceZ)
                    {
                        // over-write character but don't set MainCharacter because we still need a camera follow target
                        WorldUtilities.GetCurrentPlayerController().CurrentCharacter = characterFollowed;
                    }
                    this.GameObject.WorldPosition = position;
                }
            }
        }

        public void Reset() { }

        private void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e)
        {
            characterFollowed = e.PlayerController.CurrentCharacter;
        }

        private void OnMOBACameraDragZoneTouched(object sender, HudGamepadComponent.ScreenTouchEventArgs e)
        {
            cameraMoveCooldown = db.Params.MOBA.AutomaticCameraMoveCooldown;
            cameraMoveTouched = true;
            touchTimer = db.Params.MOBA.AutomaticCameraMoveCancelTime;
        }
    }
}
