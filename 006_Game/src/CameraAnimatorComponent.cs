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
        protected override void OnCreate()
        {
            FindCamera();
        }

        public override void OnStop()
        {
            RemoveAll();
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
