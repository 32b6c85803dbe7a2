using System;
using Ixtarex.Engine;

namespace Game
{
    partial class LookAtAnimator : CameraAnimation
    {
        private GameObject targetObject;

        private float transitionProgress;
        private float transitionDuration;

        private bool transitionToTargetStarted;
        private bool transitionFromTargetStarted;

        private Quaternion transitionStartRotation;
        private Quaternion transitionFinalRotation;

        private CameraComponent camera;

        private Action Done;

        public LookAtAnimator(CameraComponent cam)
        {
            camera = cam;
        }

        public override void PreUpdate(Time dt)
        {
            base.PreUpdate(dt);
                      
            // Progress gains dt divided by the duration per call, so it passes 1 after the given
            // duration of accumulated time; then Done fires and the to-target turn stops.
            if (transitionToTargetStarted)
            {
                transitionProgress += dt / transitionDuration;
                if (transitionProgress > 1.0f)
                {
                    transitionProgress = 1.0f;
                    transitionToTargetStarted = false;
                    // Done is cleared before it runs, so each callback runs once.
                    Action callback = Done;
                    Done = null;
                    if (callback != null) callback();
                }

                // Start and end rotations are recomputed every call from the camera's current
                // rotation and the target's current position and up vector.
                transitionStartRotation = camera.GameObject.LocalRotation;
                transitionFinalRotation = Quaternion.LookAt(targetObject.WorldPosition - camera.GameObject.WorldPosition, targetObject.WorldRotation * Vector3.Up);
            }

            if (transitionFromTargetStarted)
            {
                transitionProgress += dt / transitionDuration;
                if (transitionProgress > 1.0f)
                {
                    transitionProgress = 1.0f;
                    transitionFromTargetStarted = false;
                    // Done is cleared before it runs, so each callback runs once.
                    Action callback = Done;
                    Done = null;
                    if (callback != null) callback();
                }
                camera.GameObject.LocalRotation = Quaternion.Slerp(transitionFinalRotation, transitionFinalRotation, transitionProgress);
            }
        }

        public override void Update(Time dt)
        {
            base.Update(dt);
                      
            if (transitionToTargetStarted)
            {
                // Update only applies the rotation; PreUpdate must run first to advance progress
                // and compute the rotations.
                camera.GameObject.LocalRotation = Quaternion.Slerp(transitionStartRotation, transitionFinalRotation, transitionProgress);
            }
            if (transitionFromTargetStarted)
            {
                camera.GameObject.LocalRotation = Quaternion.Slerp(transitionFinalRotation, transitionFinalRotation, transitionProgress);
            }
        }

        /// <summary>
        /// The point the camera turns to: the look-at target's position, or the camera's own
        /// position when it has none. This animator turns the camera itself (Update), so it adds
        /// no rotation around that point.
        /// </summary>
        public Vector3 GetTargetPosition(float fov, out Quaternion rotation)
        {
            rotation = Quaternion.Identity;
            return targetObject != null ? targetObject.WorldPosition : camera.GameObject.WorldPosition;
        }

        public void StartTransitionTo(GameObject target, float duration, Action done)
        {
            this.targetObject = target;

            // Callbacks of starts that have not completed yet run with this one's completion.
            Done += done;

            transitionDuration = duration;
            transitionProgress = 0.0f;
            transitionToTargetStarted = true;
        }

        public void StartTransitionFrom(float duration, Action done)
        {
            transitionFinalRotation = camera.GameObject.LocalRotation;
            Done += done;
            transitionDuration = duration;
            transitionProgress = 0.0f;
            transitionToTargetStarted = false;
            transitionFromTargetStarted = true;
        }

        /// <summary>
        /// Stops both turns without calling Done or restoring the rotation.
        /// </summary>
        public void ResetLookAt()
        {
            transitionToTargetStarted = false;
            transitionFromTargetStarted = false;
        }
    }
}
