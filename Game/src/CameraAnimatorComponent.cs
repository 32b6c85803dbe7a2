using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;

namespace Game
{
    /// <summary>
    /// Camera Animator component provides contrstructs and functionality for camera animations.
    /// The component must have a Camera in it's hierarchy.
    /// </summary>
    [Component("Camera/Camera Animator")]
    [KeepInHeadlessMode(false)]
    class CameraAnimatorComponent : Component
    {
        private GameObject cameraGameObject;
        private CameraComponent camera;

        public CameraComponent Camera { [AspectMethod(typeof(CameraAnimatorAspect))] get { return camera; } }
        public Angle BaseFov { get; [AspectMethod(typeof(CameraAnimatorAspect))] private set; }

        private readonly List<CameraAnimation> animations = new List<CameraAnimation>();

        private Vector3 shakeReferencePosition;
        private Quaternion shakeReferenceRotation = Quaternion.Identity;

        /// <summary>
        /// Sum of the running position shakes, added to the camera's pose by its owner.
        /// </summary>
        public Vector3 TranslationalOffset
        {
            get
            {
                var offset = Vector3.Zero;
                foreach (var shake in animations.OfType<CameraShake>())
                    offset += shake.Offset;
                return offset;
            }
        }

        /// <summary>
        /// The running rotation shakes: yaw-pitch shakes turn about the up and right axes, roll
        /// shakes about the front axis.
        /// </summary>
        public Quaternion RotationalOffset
        {
            get
            {
                var rotation = Quaternion.Identity;
                foreach (var shake in animations.OfType<CameraYawPitchShake>())
                    rotation = rotation * Quaternion.FromAngleAxis(shake.Value, Vector3.Up) * Quaternion.FromAngleAxis(shake.Value, Vector3.Right);
                foreach (var shake in animations.OfType<CameraRollShake>())
                    rotation = rotation * Quaternion.FromAngleAxis(shake.Value, Vector3.Front);
                return rotation;
            }
        }

        /// <summary>
        /// The camera's pose without shake; a shake with falloff measures its distance from it.
        /// </summary>
        public void SetCamShakeReference(Vector3 position, Quaternion rotation)
        {
            shakeReferencePosition = position;
            shakeReferenceRotation = rotation;
        }

        public void Shake(Vector3 amplitude, Vector3 frequency, float duration, bool randomizeAmplitude)
        {
            AddAnimation(new CameraShake { Amplitude = amplitude, Frequency = frequency, Duration = duration, RandomizeAmplitude = randomizeAmplitude, LocalRotation = shakeReferenceRotation });
        }

        /// <summary>
        /// amplitude and frequency hold yaw-pitch in X and roll in Z.
        /// </summary>
        public void ShakeRotation(Vector3 amplitude, Vector3 frequency, float duration, bool randomizeAmplitude)
        {
            AddAnimation(new CameraYawPitchShake { Amplitude = amplitude.X, Frequency = frequency.X, Duration = duration, RandomizeAmplitude = randomizeAmplitude });
            AddAnimation(new CameraRollShake { Amplitude = amplitude.Z, Frequency = frequency.Z, Duration = duration, RandomizeAmplitude = randomizeAmplitude });
        }

        /// <summary>
        /// A shake whose amplitude goes from minAmplitude at minAmplitudeDistance to maxAmplitude
        /// at maxAmplitudeDistance, by the distance from origin to the camera's reference pose.
        /// </summary>
        public void ShakeWithFalloff(Vector3 origin, Vector3 minAmplitude, float minAmplitudeDistance, Vector3 maxAmplitude, float maxAmplitudeDistance, Vector3 frequency, float duration, bool randomizeAmplitude)
        {
            float distance = (shakeReferencePosition - origin).Length;
            float t = maxAmplitudeDistance == minAmplitudeDistance ? 1.0f : System.Math.Clamp((distance - minAmplitudeDistance) / (maxAmplitudeDistance - minAmplitudeDistance), 0.0f, 1.0f);
            Shake(Vector3.Lerp(minAmplitude, maxAmplitude, t), frequency, duration, randomizeAmplitude);
        }
        protected override void OnCreate()
        {
            FindCamera();
        }

        public override void OnStop()
        {
            RemoveAll();
        }

        /// <summary>
        /// The first phase of a step, run by the camera that owns this animator before the
        /// animations' Update in OnPostUpdate.
        /// </summary>
        public void Update(Time dt)
        {
            foreach (var animation in animations.ToArray())
            {
                animation.PreUpdate(dt);
            }
        }

        public override void OnPostUpdate()
        {
            // Iterates a copy so an animation may add or remove animations during its Update. Only
            // Update is called from here.
            foreach (var animation in animations.ToArray())
            {
                animation.Update(World.RealDeltaTime);
            }
        }

        [AspectMethod(typeof(CameraAnimatorAspect))]
        public void AddAnimation(CameraAnimation animation)
        {
            // Adding an instance already in the list is ignored, so Start runs once per add.
            if (!animations.Contains(animation))
            {
                animations.Add(animation);
                animation.Start();
            }
        }

        [AspectMethod(typeof(CameraAnimatorAspect))]
        public void RemoveAnimation(CameraAnimation animation)
        {
            // Stop runs before removal; an instance not in the list is ignored.
            if (animations.Contains(animation))
            {
                animation.Stop();
                animations.Remove(animation);
            }
        }

        [AspectMethod(typeof(CameraAnimatorAspect))]
        public void RemoveAll()
        {
            foreach (var animation in animations.ToArray())
            {
                RemoveAnimation(animation);
            }
        }

        [AspectMethod(typeof(CameraAnimatorAspect))]
        public void Reset()
        {
            // No copy is taken here, so Stop must not add or remove animations.
            foreach (var animation in animations)
            {
                animation.Stop();
            }
            animations.Clear();

            // Requires a camera to have been found; restores the field of view captured in
            // FindCamera.
            Camera.FOV = BaseFov;
            if (!Camera.GameObject.WorldPosition.IsZero || Camera.GameObject.LocalRotation != Quaternion.Identity)
            {
                Camera.GameObject.LocalPosition = new Vector3();
                Camera.GameObject.LocalRotation = Quaternion.Identity;
            }
        }

        // Not using the GetComponentInChildren, because we want to ignoe component groups
        private void FindCamera()
        {
            cameraGameObject = GameObject.SelfAndChildren().FirstOrDefault(o => o.GetComponent<CameraComponent>() != null);
            if (cameraGameObject != null)
            {
                camera = cameraGameObject.GetComponent<CameraComponent>();
                // Captured once at creation; Reset always returns to this value.
                BaseFov = camera.FOV;
            }
        }
    }
}
